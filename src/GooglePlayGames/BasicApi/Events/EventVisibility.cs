namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The visibility status of an event.
    /// </summary>
    public enum EventVisibility {
        /// <summary>
        /// The visibility of the event has been explicitly set to hidden.
        /// </summary>
        Hidden = 1,


        /// <summary>
        /// The visibility of the event has been explicitly set to revealed.
        /// </summary>
        Revealed = 2
    }
}

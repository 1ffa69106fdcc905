namespace GooglePlayGames.BasicApi.Events
{
    using GooglePlayGames.BasicApi;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Internal interface to the Events client. This should not be used directly, instead use the classes in GooglePlayGames.BasicApi
    /// which will handle marshaling the calls through the appropriate framework.
    /// </summary>
    public interface IEventsClient {

        /// <summary>
        /// Results arrive through the callback together with a ResponseStatus. source chooses
        /// between cache and network reads.
        /// </summary>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches one event by id, using the same callback pattern as FetchAllEvents.
        /// </summary>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);

    }
}

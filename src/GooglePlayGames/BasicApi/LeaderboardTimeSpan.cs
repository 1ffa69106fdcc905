namespace GooglePlayGames.BasicApi
{

    /// <summary>
    /// The different time frames that a leaderboard supports.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeaderboardTimeSpan) is no named span.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}

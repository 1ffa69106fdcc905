namespace GooglePlayGames.BasicApi
{

    /// <summary>
    /// The different leaderboard collections that can be retrieved when
    /// querying leaderboard data.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Both enums here start at 1, so a zero default matches no member.
        /// </summary>
        Public = 1,
        Social = 2
    }

    public enum LeaderboardStart {
        TopScores = 1,
        PlayerCentered = 2
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Whether or not to read the cache or go to the network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is 0 and so the default. Explicit values pin the numbers.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }
}

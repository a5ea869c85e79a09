namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source to use when fetching achievements, quests, events, leaderboards, or player stats.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Default data source. Read from cache. Return cached version if it exists, else load from server.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read from network only. Return an error if the client can't connect to the server.
        /// </summary>
        ReadNetworkOnly
    }
}

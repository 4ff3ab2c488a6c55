namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies the source from which data should be retrieved.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Specifies that data should be read from the cache if present, otherwise
        /// it should be fetched from the network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Specifies that data should be fetched from the network and should not
        /// be read from the cache.
        /// </summary>
        ReadNetworkOnly
    }
}

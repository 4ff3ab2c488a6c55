namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The collection to use when loading scores.  Players might choose to have
    /// their scores only open to friends, in which case the Social collection
    /// should be used.  All players should be shown the Public collection, and
    /// a reasonable subset (possibly all including friends without scores) of
    /// friends should be shown the Social collection for any score requests.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Indicates the public collection.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Indicates the social collection.
        /// </summary>
        Social = 2
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The time span for which scores are loaded.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Only scores from the last day are considered.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Only scores from the last week are considered.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All scores are considered.
        /// </summary>
        AllTime = 3
    }
}

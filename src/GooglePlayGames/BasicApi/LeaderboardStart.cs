namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Describes where to center the score loading.  When the leaderboard
    /// index is specified in PlayerScoreListOptions, this should always be
    /// <code>PlayerCentered</code>.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Score loading should be centered at the top rated players.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Score loading should be centered at the player's score within the
        /// leaderboard.
        /// </summary>
        PlayerCentered = 2
    }
}

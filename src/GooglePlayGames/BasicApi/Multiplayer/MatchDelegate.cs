namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate called when dealing with matches.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}

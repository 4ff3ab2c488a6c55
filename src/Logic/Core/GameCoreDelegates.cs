namespace Logic.Core
{
    /// <summary>
    /// Raised once a save file has been written for the first time.
    /// </summary>
    public delegate void OnSaveGameCreated();

    /// <summary>
    /// Raised when the game has started, after the save was loaded or fresh data was set up.
    /// </summary>
    public delegate void OnGameStarted(bool isFreshInstall);
}

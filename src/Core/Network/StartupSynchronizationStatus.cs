namespace Core.Network
{
    // Typical actions that should be used for this type are
    // Retry
    // Continue
    // WaitForever (show message that server is not responding and wait forever)
    // Quit (fatal error, should restart the game)
    public enum StartupSynchronizationStatus
    {
        /// <summary>
        /// Every value except OK is a failure paired with one of the caller actions listed above.
        /// </summary>
        OK,
        InitializationFailedContinue,
        InitializationFailedRetry,
        InitializationFailedQuit,
        InitializationFailedWaitForever
    }
}

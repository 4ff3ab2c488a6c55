namespace Core.Network.Core
{
    // This event is sent once we complete server synchronization procedure at game start
    public delegate void OnBootComplete(GenericNetworkStatus status);

    /// <summary>
    /// Result of a server call that carries nothing but success or failure.
    /// </summary>
    public enum GenericNetworkStatus
    {
        OK,
        Failed
    }
}

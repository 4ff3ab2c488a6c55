namespace Core.Network.Core
{
    // This event is sent once we complete server synchronization procedure at game start
    public delegate void OnBootComplete(GenericNetworkStatus status);
}

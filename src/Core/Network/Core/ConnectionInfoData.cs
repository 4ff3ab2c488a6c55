namespace Core.Network.Core
{
    // This event is used to return connection status to the UI to inform user about it
    public delegate void OnNetworkStatusUpdated(GenericNetworkStatus status);
}

namespace Core.Network.Core
{
    /// <summary>
    /// Sending the friends list reports only a status to the handler.
    /// </summary>
    public delegate void OnSendFriendsComplete(SendFriendsStatus status);
}

namespace Core.Network.Core
{
    /// <summary>
    /// Sending the friends list reports its status and the outcome of linking the network account.
    /// </summary>
    public delegate void OnSendFriendsComplete(SendFriendsStatus status, LinkSocialNetworkStatus linkStatus, LinkSocialNetworkAction linkAction);

    /// <summary>
    /// Conflict: the network account belongs to another player on the server. AnotherIDUsed: this
    /// player is already linked to another account of the same network.
    /// </summary>
    public enum SendFriendsStatus
    {
        OK,
        Conflict,
        AnotherIDUsed,
        Failed
    }
}

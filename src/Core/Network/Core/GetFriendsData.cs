namespace Core.Network.Core
{
    /// <summary>
    /// Core.SocialAPI declares a different OnGetFriendsComplete, so qualify the namespace when both
    /// are imported.
    /// </summary>
    public delegate void OnGetFriendsComplete(GetFriendsStatus status, NetworkInfo[] networks, FriendInfo[] friends);

    /// <summary>
    /// NotInitialized means no fetch has been made yet; NotExists means the server holds no
    /// record of this player.
    /// </summary>
    public enum GetFriendsStatus
    {
        NotInitialized,
        OK,
        NotExists,
        Failed
    }
}

namespace Core.Network.Core
{
    /// <summary>
    /// Core.SocialAPI declares a different OnGetFriendsComplete, so qualify the namespace when both
    /// are imported.
    /// </summary>
    public delegate void OnGetFriendsComplete(GetFriendsStatus status, NetworkInfo[] networks, FriendInfo[] friends);
}

namespace Core.Network.Core
{
    /// <summary>
    /// Linking a social network hands back nothing but its status.
    /// </summary>
    public delegate void OnLinkSocialNetworkComplete(LinkSocialNetworkStatus status);
}

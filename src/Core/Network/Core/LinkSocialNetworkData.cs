namespace Core.Network.Core
{
    /// <summary>
    /// Linking a social network hands back nothing but its status.
    /// </summary>
    public delegate void OnLinkSocialNetworkComplete(LinkSocialNetworkStatus status);

    /// <summary>
    /// NotLinked: no link was made (none was needed, or none was allowed).
    /// </summary>
    public enum LinkSocialNetworkStatus
    {
        OK,
        NotLinked,
        Failed
    }

    /// <summary>
    /// What linking did: Created gives this player a new link to the network account; Updated
    /// moves this client to the player that already holds the account.
    /// </summary>
    public enum LinkSocialNetworkAction
    {
        None,
        Created,
        Updated
    }
}

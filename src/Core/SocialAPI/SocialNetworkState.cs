/*
 * Login state of a social network, including when it is unavailable.
 */
namespace Core.SocialAPI
{
    public enum SocialNetworkState
    {
        Unavailable,
        LoggedOut,
        LoggedIn
    }
}

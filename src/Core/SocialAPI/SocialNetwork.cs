/*
 * Supported social networks, each pinned to an explicit integer value.
 */
namespace Core.SocialAPI
{
    public enum SocialNetwork
    {
        GooglePlay = 0,
        Facebook = 1,
        GameCenter = 2
    }
}

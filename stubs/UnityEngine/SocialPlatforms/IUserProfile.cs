// Stands in for the Unity engine (UnityEngine.SocialPlatforms): a user of a social platform.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        UserState state { get; }
        Texture2D image { get; }
    }
}

// Stands in for the Unity engine (UnityEngine.SocialPlatforms): the signed-in user of a social platform and their friends.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        IUserProfile[] friends { get; }
    }
}

// Stands in for the Unity engine (UnityEngine.SocialPlatforms): the period a leaderboard covers.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }
}

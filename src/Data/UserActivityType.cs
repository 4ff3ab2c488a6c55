/*
 * User activity kinds; the only value is RewardedVideo.
 */
namespace Data
{
    public enum UserActivityType
    {
        RewardedVideo
    }
}

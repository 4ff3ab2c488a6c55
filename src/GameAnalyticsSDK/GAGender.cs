/*
 * Gender values with Undefined as zero, so an unset field reads as undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male = 1,
        female = 2
    }
}

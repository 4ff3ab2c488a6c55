/*
 * Progression event status: start, complete or fail, with zero as Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }
}

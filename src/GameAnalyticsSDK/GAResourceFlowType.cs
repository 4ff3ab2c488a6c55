/*
 * Resource flow direction: Source for gains, Sink for spending, and zero for undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }
}

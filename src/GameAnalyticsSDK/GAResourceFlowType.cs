/*
 * Resource flow direction, with Undefined at zero, Source at 1 and Sink at 2.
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

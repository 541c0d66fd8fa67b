/*
 * Gender values, with Undefined as zero, then male and female.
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

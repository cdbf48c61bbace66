/*
 * Three tab identifiers with explicit codes; Welcome is zero and the default.
 */
namespace TalroDor
{
    public enum VSTab
    {
        Welcome = 0,
        LeaderboardSettings = 1,
        RateSettings = 2,
    }
}

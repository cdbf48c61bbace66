/// <summary>
/// Outcome codes with explicit values; SUCCESS is zero and thus the default.
/// </summary>
public enum PerfectSuccessType
{
    SUCCESS = 0,
    IDLE = 1,
    FAIL = 2,
    PERFECT_ON_CIRCLE = 3,
}

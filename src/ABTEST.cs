/// <summary>
/// Lists the ABTEST values with explicit integer codes; NONE is zero and so the default.
/// </summary>
public enum ABTEST
{
    NONE = 0,
    TouchControl_V3 = 1,
}

/// <summary>
/// Six blend styles with explicit integer codes from 0 to 5.
/// </summary>
public enum BlendStyle
{
    Multiply = 0,
    Screen = 1,
    Overlay = 2,
    Difference = 3,
    Average = 4,
    Negation = 5,
}

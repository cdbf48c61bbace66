namespace TalroDor.Boing
{
    /// <summary>
    /// Marks what the ball can land on.
    /// </summary>
    public interface IPlatform
    {
    }
}

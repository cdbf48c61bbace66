/// <summary>
/// Internal contract with one parameterless method that returns a bool.
/// </summary>
interface ICollision
{
    bool DOOnTriggerEnter();
}

/// <summary>
/// The store's products.
/// </summary>
public static class Purchaser
{
    public const string kProductIDNonConsumable = "no_ads";
}

/// <summary>
/// The shop's tabs.
/// </summary>
public enum ShopState
{
    Road,
    ColorScheme,
    Hero,
    Currency
}

/// <summary>
/// What a shop item is paid with: sparks in the game, or money through the store.
/// </summary>
public enum CostType
{
    Sparks,
    Money
}

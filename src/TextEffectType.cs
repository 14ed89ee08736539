/// <summary>
/// Which holder a pop-up text uses.
/// </summary>
public enum TextEffectType
{
    Normal,
    Small
}

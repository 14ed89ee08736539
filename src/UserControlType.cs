/// <summary>
/// How the player steers: a tap on either half of the screen, or a swipe.
/// </summary>
public enum UserControlType
{
    Tap,
    Swipe
}

/// <summary>
/// A SocialUser subclass that adds no members or overrides of its own.
/// </summary>
public class CustomUser : SocialUser {
}

/// <summary>
/// Holds a fixed, read-only version string for other code to read.
/// </summary>
public static class CurrentBundleVersion
{
    public static readonly string version = "1.2";
}

/// <summary>
/// A leaderboard row: player id, display name, stat value and position.
/// </summary>
public class LeaderboardUserData
{
    public string playFabId = string.Empty;
    public string displayName = string.Empty;
    public int statValue;
    public int position;
}

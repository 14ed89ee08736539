/// <summary>
/// A racer's result in the last race; Unknown until DetermineWinner decides it.
/// </summary>
public enum MatchStatus
{
    Unknown,
    Win,
    Lose
}

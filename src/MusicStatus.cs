/// <summary>
/// Which music WwiseController last started.
/// </summary>
public enum MusicStatus
{
    Menu,
    SinglePlayer,
    MultiPlayer
}

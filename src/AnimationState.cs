/// <summary>
/// The UI animator's states; UIController writes the value as the AnimState integer, so the
/// animator's transitions use this numbering.
/// </summary>
public enum AnimationState
{
    Welcome,
    WelcomePause,
    GameSinglePlayer,
    GameSinglePlayerTutorial,
    DefeatSinglePlayer,
    DefeatSinglePlayerHighscore,
    Tutorial,
    Shop,
    Options,
    About,
    RateApp,
    Auth,
    Loading,
    Lobby,
    LobbySearchingOpponent,
    LobbyCountdown,
    GameMultiPlayer,
    WaitingResult,
    LobbyResultVictory,
    LobbyResultVictoryData,
    LobbyResultDefeat,
    LobbyResultDefeatData,
    Leaderboard
}

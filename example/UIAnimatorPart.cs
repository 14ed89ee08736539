/*
 * Imitates the UI animator's panel switching. At each frame end, it reads the AnimState integer.
 * Only when that value differs from the last one applied does it activate the panels and
 * sub-groups the state shows and deactivate every other panel in its fixed list. The constructor
 * hooks Engine.FrameEnd, and Engine.SceneReset unhooks both handlers, so one instance serves one
 * scene. Player reads Panels to report what is shown.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI animator controller's part: which panels (and which of their groups) each AnimationState
/// shows. UIController writes the state as the AnimState integer; it is applied at the end of the
/// frame in which it changed, and the animator plays nothing else.
/// </summary>
public class UIAnimatorPart
{
    readonly UIController ui;
    /// <summary>
    /// The fixed list of fourteen panels; only these are ever hidden, and its order is the order
    /// Look reports and the order OnEnable calls fire.
    /// </summary>
    readonly GameObject[] panels;
    /// <summary>
    /// Starts at -1, so the first frame end applies whatever state is read, unless that state is
    /// itself -1.
    /// </summary>
    int appliedState = -1;

    public UIAnimatorPart(UIController ui)
    {
        this.ui = ui;
        panels = new[]
        {
            ui.welcomePanel.gameObject, ui.gamePanel.gameObject, ui.defeatPanel.gameObject, ui.tutorialPanel.gameObject,
            ui.shopPanel.gameObject, ui.authPanel.gameObject, ui.lobbyPanel.gameObject, ui.loadingPanel.gameObject,
            ui.countdownPanel.gameObject, ui.multiplayerResultPanel.gameObject, ui.aboutPanel.gameObject,
            ui.optionsPanel.gameObject, ui.rateAppPanel.gameObject, ui.leaderboardPanel.gameObject
        };
        // The static events hold this instance; without Detach, it would keep applying states
        // after a scene reset.
        Engine.FrameEnd += Apply;
        Engine.SceneReset += Detach;
    }

    public IEnumerable<GameObject> Panels
    {
        get { return panels; }
    }

    void Detach()
    {
        Engine.FrameEnd -= Apply;
        // Detach removes itself too, so it runs only once per instance.
        Engine.SceneReset -= Detach;
    }

    void Apply()
    {
        int state = ui.animator.GetInteger(UIController.AnimStateKey);
        // A state changed and restored within one frame reads as unchanged, so nothing is
        // reapplied and sub-groups toggled since stay as they are.
        if (state == appliedState)
        {
            return;
        }
        appliedState = state;
        Show((AnimationState)state);
    }

    void Show(AnimationState state)
    {
        // States not listed in the switch leave this set empty, which hides every panel.
        HashSet<GameObject> shown = new HashSet<GameObject>();
        switch (state)
        {
            case AnimationState.Welcome:
            case AnimationState.WelcomePause:
                shown.Add(ui.welcomePanel.gameObject);
                // Group toggles a direct child by name: Welcome shows MainButtons, WelcomePause
                // shows PauseButtons.
                Group(ui.welcomePanel, "MainButtons", state == AnimationState.Welcome);
                Group(ui.welcomePanel, "PauseButtons", state == AnimationState.WelcomePause);
                break;
            case AnimationState.GameSinglePlayer:
            case AnimationState.GameSinglePlayerTutorial:
            case AnimationState.GameMultiPlayer:
                shown.Add(ui.gamePanel.gameObject);
                // Single-player and tutorial states show the single group; multiplayer shows the
                // multi group; all three states turn on the pause button.
                ui.gamePanel.SingleUIGroup.SetActive(state != AnimationState.GameMultiPlayer);
                ui.gamePanel.MultiGameUIGroup.SetActive(state == AnimationState.GameMultiPlayer);
                ui.gamePanel.pauseButton.gameObject.SetActive(true);
                break;
            case AnimationState.WaitingResult:
                // The game panel stays under a loading overlay, and its groups are left as the
                // last game state set them.
                shown.Add(ui.gamePanel.gameObject);
                shown.Add(ui.loadingPanel.gameObject);
                break;
            case AnimationState.DefeatSinglePlayer:
            case AnimationState.DefeatSinglePlayerHighscore:
                shown.Add(ui.defeatPanel.gameObject);
                // The highscore text shows only in the highscore variant.
                ui.defeatPanel.newHightScoreText.gameObject.SetActive(state == AnimationState.DefeatSinglePlayerHighscore);
                break;
            case AnimationState.Lobby:
            case AnimationState.LobbySearchingOpponent:
            case AnimationState.LobbyCountdown:
                shown.Add(ui.lobbyPanel.gameObject);
                // LobbyCountdown overlays the countdown panel on the lobby.
                if (state == AnimationState.LobbyCountdown)
                {
                    shown.Add(ui.countdownPanel.gameObject);
                }
                // Lobby shows both button groups; searching shows cancel and loading; countdown
                // turns all four off.
                ui.lobbyPanel.groupButton1.SetActive(state == AnimationState.Lobby);
                ui.lobbyPanel.groupButton2.SetActive(state == AnimationState.Lobby);
                ui.lobbyPanel.buttonCancel.SetActive(state == AnimationState.LobbySearchingOpponent);
                ui.lobbyPanel.loading.gameObject.SetActive(state == AnimationState.LobbySearchingOpponent);
                break;
            case AnimationState.LobbyResultVictory:
            case AnimationState.LobbyResultVictoryData:
            case AnimationState.LobbyResultDefeat:
            case AnimationState.LobbyResultDefeatData:
                shown.Add(ui.multiplayerResultPanel.gameObject);
                // The Data variants show the same title as their plain states.
                bool victory = state == AnimationState.LobbyResultVictory || state == AnimationState.LobbyResultVictoryData;
                Group(ui.multiplayerResultPanel, "VictoryTitle", victory);
                Group(ui.multiplayerResultPanel, "DefeatTitle", !victory);
                break;
            case AnimationState.Tutorial: shown.Add(ui.tutorialPanel.gameObject); break;
            case AnimationState.Shop: shown.Add(ui.shopPanel.gameObject); break;
            case AnimationState.Options: shown.Add(ui.optionsPanel.gameObject); break;
            case AnimationState.About: shown.Add(ui.aboutPanel.gameObject); break;
            case AnimationState.RateApp: shown.Add(ui.rateAppPanel.gameObject); break;
            case AnimationState.Auth: shown.Add(ui.authPanel.gameObject); break;
            case AnimationState.Loading: shown.Add(ui.loadingPanel.gameObject); break;
            case AnimationState.Leaderboard: shown.Add(ui.leaderboardPanel.gameObject); break;
        }

        // Hidden first, so a panel that stays gets no OnDisable/OnEnable.
        foreach (GameObject panel in panels)
        {
            if (!shown.Contains(panel)) panel.SetActive(false);
        }
        // Enables in list order, so for WaitingResult the game panel's OnEnable runs before the
        // loading panel's.
        foreach (GameObject panel in panels)
        {
            if (shown.Contains(panel)) panel.SetActive(true);
        }
    }

    static void Group(Component panel, string name, bool active)
    {
        // Transform.Find matches direct children by name; a missing name gives null and then a
        // NullReferenceException on .gameObject.
        panel.transform.Find(name).gameObject.SetActive(active);
    }
}

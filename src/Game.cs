/*
 * Sets up the app and routes its top-level flow. Awake publishes the static Instance and
 * configures frame rate, input, crash reporting and the sound bank. Start initializes the
 * controller singletons, resets the scene, shows the welcome panel and subscribes handlers to UI
 * and gameplay events, which OnDestroy removes again. The button handlers combine scene resets,
 * energy checks through EnergyController, panel changes and Photon connect or disconnect calls,
 * and gameplay status changes pause the heroes outside play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Game : MonoBehaviour
{   
    /// <summary>
    /// Assigned in Awake; until then it holds null, so other scripts must not read it earlier.
    /// </summary>
    public static Game Instance;

    public MainCamera mainCamera;
    public Camera uiCamera;
    public Comets comets;
    public Heroes heroes;
	public HeroesOpponent heroesOpponent;
	public Objects objects;
    public Road road;

	void Awake()
	{
		Instance = this;

        // vSyncCount is set to zero because Unity ignores targetFrameRate while vSync is on.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        Input.multiTouchEnabled = false;

		UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", CurrentBundleVersion.version, SystemInfo.deviceUniqueIdentifier);
		

		uint iBankID;

		// Loads the bank during Awake, so it is in place before Start calls
		// WwiseController.PlayStartGameMusic.
		AkSoundEngine.LoadBank("starfly_main.bnk",AkSoundEngine.AK_DEFAULT_POOL_ID, out iBankID);
	}

	public void Start()
    {
        DOTween.Init();
		LocalizationController.Instance.Init();
        GameplayController.Instance.Init();
        UIController.Instance.Init();
        EnergyController.Instance.Init();
        SocialController.Instance.Init ();
        AdsController.Instance.Init();
		AdMobController.Instance.Init();
        TextEffectsController.Instance.Init();
		RateAppController.Instance.Init();
		WwiseController.Instance.Init();
		LeaderboardController.Instance.Init();
		EveryplayController.Instance.Init();
		FontCacheController.Instance.Init();

        // ResetGame comes after every Init above because it calls UIController.Instance.Reset and
        // GameplayController.Instance.Reset.
        ResetGame();
        UIController.Instance.HideAllPanels();
		UIController.Instance.ShowWelcomePanel();

		AppData.Instance.firstLaunchDateTime = AppData.Instance.firstLaunchDateTime;

        // Each subscription here has a matching removal in OnDestroy, so add or remove them in
        // pairs.
        UIController.Instance.OnTapSinglePlayerButtonEvent += OnTapSinglePlayerButton;
        UIController.Instance.OnTapDefeatRestartButtonEvent += OnTapDefeatRestartButton;
        UIController.Instance.OnTapStartMatchButtonEvent += OnTapStartMatchButton;
        UIController.Instance.OnTapLobbyCancelButtonEvent += OnTapLobbyCancelButton;
        UIController.Instance.OnTapExitButtonEvent += OnTapExitButton;
        UIController.Instance.OnTapDefeatBackButtonEvent += OnTapDefeatBackButton;
        UIController.Instance.countdownPanel.OnPanelMostDark += OnCountdownMostDark;
        UIController.Instance.OnTapLobbyBackButtonEvent += OnTapLobbyBackButton;
		UIController.Instance.OnTapMPResultCloseButtonEvent += OnTapMPResultCloseButton;
        GameplayController.Instance.GameplayStatusChanged += OnGameplayStatusChanged;	     
		
		WwiseController.Instance.PlayStartGameMusic();
		LocalizationController.Instance.ResetLanguage();

		GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Retention").SetEventAction("Enter Game"));
	}

    /// <summary>
    /// Unsubscribes from the singleton controllers so their events keep no references to this
    /// destroyed Game.
    /// </summary>
    void OnDestroy()
    {
        UIController.Instance.OnTapSinglePlayerButtonEvent -= OnTapSinglePlayerButton;
        UIController.Instance.OnTapDefeatRestartButtonEvent -= OnTapDefeatRestartButton;
        UIController.Instance.OnTapStartMatchButtonEvent -= OnTapStartMatchButton;
        UIController.Instance.OnTapLobbyCancelButtonEvent -= OnTapLobbyCancelButton;
        UIController.Instance.OnTapExitButtonEvent -= OnTapExitButton;
        UIController.Instance.OnTapDefeatBackButtonEvent -= OnTapDefeatBackButton;
        UIController.Instance.countdownPanel.OnPanelMostDark -= OnCountdownMostDark;
        UIController.Instance.OnTapLobbyBackButtonEvent -= OnTapLobbyBackButton;
		UIController.Instance.OnTapMPResultCloseButtonEvent -= OnTapMPResultCloseButton;
        GameplayController.Instance.GameplayStatusChanged -= OnGameplayStatusChanged;
    }

	void OnApplicationQuit() 
	{
	    SocialController.Instance.PhotonDisconnect();
	}
	
	/// <summary>
	/// Full reset used for single-player runs and for returning to menus. road.Reset runs before
	/// ShowObjectsRange reads road.transform.childCount, GenerateHash receives
	/// AppData.Instance.enableTutorial, and the UI and gameplay controllers are reset last.
	/// </summary>
	public void ResetGame()
	{
        MaterialsData materialsData = MaterialsData.Instance;
		mainCamera.Reset ();
        heroes.Reset();
		heroesOpponent.Reset ();
        road.Reset();
        objects.Reset();
		objects.GenerateHash(AppData.Instance.enableTutorial);
        objects.ShowObjectsRange(5, road.transform.childCount);
		comets.Reset ();
        materialsData.Reset();

		UIController.Instance.Reset();
        GameplayController.Instance.Reset();
    }

    /// <summary>
    /// Same sequence as ResetGame minus two steps. It keeps the object hash built by
    /// GenerateHash(false, true) in OnTapStartMatchButton instead of generating a new one, and it
    /// leaves the UIController state untouched.
    /// </summary>
    public void ResetMultiplayerGame() {
        MaterialsData materialsData = MaterialsData.Instance;
        mainCamera.Reset();
        heroes.Reset();
		heroesOpponent.Reset ();
        road.Reset();
        objects.Reset();
        objects.ShowObjectsRange(5, road.transform.childCount);
        comets.Reset();
        materialsData.Reset();

        GameplayController.Instance.Reset();
    }

    private void OnTapSinglePlayerButton(GameObject go) {
        TryStartSinglePlayerGame();
    }

    /// <summary>
    /// Resets before checking energy, so when energy is short the shop opens over a freshly reset
    /// scene.
    /// </summary>
    private void OnTapDefeatRestartButton(GameObject go)
    {
        ResetGame();
        TryStartSinglePlayerGame();
    }

    /// <summary>
    /// EnergyController decides whether a run may start. If it may, GameStart(false) runs as a
    /// coroutine on this object; otherwise the shop is shown.
    /// </summary>
    private void TryStartSinglePlayerGame() {
        if (EnergyController.Instance.TryStartSinglePlayer()) {
            StartCoroutine(GameplayController.Instance.GameStart(false));
        } else {
            UIController.Instance.ShowShop();
        }
    }

    /// <summary>
    /// On success the order is: clear the ready flag, enter the search state, build the multiplayer
    /// object hash, then connect to Photon. On failure, isBackFromLobby is set before the shop
    /// opens.
    /// </summary>
    private void OnTapStartMatchButton(GameObject go) {
        if (EnergyController.Instance.TryStartMultiPlayer()) {
            // Cleared when a search starts, so an opponent's ready signal that comes early in the
            // countdown is kept until the countdown ends.
            AppData.Instance.isOpponentReady = false;
            GameplayController.Instance.TrySearchingOpponentMPGame();
			objects.GenerateHash (false, true);
            SocialController.Instance.PhotonConnect();
        } else {
            AppData.Instance.isBackFromLobby = true;
            UIController.Instance.ShowShop();
        }
    }

    /// <summary>
    /// Reverses OnTapStartMatchButton: returns to the preparation state, gives back the energy and
    /// disconnects from Photon.
    /// </summary>
    private void OnTapLobbyCancelButton(GameObject go)
    {
        GameplayController.Instance.TryPrepareMPGame();
        EnergyController.Instance.ReturnEnergyForCancelMP();
        SocialController.Instance.PhotonDisconnect();
    }

    /// <summary>
    /// Stops the Everyplay recording before resetting and returning to the welcome panel.
    /// </summary>
    private void OnTapExitButton(GameObject go)
    {
        EveryplayController.Instance.StopRecording();
        ResetGame();
        UIController.Instance.ShowWelcomePanel();
    }

    /// <summary>
    /// Both branches reset the game; RateAppController only decides whether the rate-app dialog or
    /// the welcome panel appears next.
    /// </summary>
    public void OnTapDefeatBackButton(GameObject go)
    {
        if (RateAppController.Instance.CanShowRateAppDialog()) {
            ResetGame();
            UIController.Instance.ShowRateApp();
        } else {
            ResetGame();
            UIController.Instance.ShowWelcomePanel();
        }
    }

    private void OnTapLobbyBackButton(GameObject go)
    {
        ResetGame();
        UIController.Instance.ShowWelcomePanel();
    }

    private void OnGameplayStatusChanged(GameplayStatus gameStatus) {
        // Play means either SinglePlayerPlay or MultiPlayerPlay; every other status pauses the
        // heroes.
        bool play = (gameStatus == GameplayStatus.SinglePlayerPlay || gameStatus == GameplayStatus.MultiPlayerPlay);
        heroes.Pause(!play);
        // ACCESS_ALL grants full input access during play; ACCESS_NONE blocks it in every other status.
        heroes.InputAccess = (play) ? Heroes.ACCESS_ALL : Heroes.ACCESS_NONE;
    }

    /// <summary>
    /// Runs the multiplayer reset in response to the countdown panel's OnPanelMostDark event.
    /// </summary>
    private void OnCountdownMostDark()
    {
        ResetMultiplayerGame();
    }

	/// <summary>
	/// Resets only the two hero sets and disconnects from Photon; the road, objects and UI stay as
	/// they are until a later reset.
	/// </summary>
	private void OnTapMPResultCloseButton(GameObject go) {
		heroes.Reset ();
		heroesOpponent.Reset ();
		SocialController.Instance.PhotonDisconnect ();
	}
}

/*
 * Routes taps on named UI buttons to typed events and drives the screen flow by setting one
 * integer parameter on a shared UI Animator. OnClick looks up the tapped GameObject's name in a
 * switch and raises the matching event. Start subscribes this class's own handlers to a subset of
 * those events, and to gameplay-status, login and countdown notifications. Those handlers either
 * set a new animator state directly or call helpers such as ShowWelcomePanel and ShowShop that
 * prepare a panel first. Shop item handlers buy or activate materials, and a material-colour
 * callback retints the shared UI materials to match the active road colour.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// Each tap event carries the tapped GameObject and is raised only from OnClick, after the
	/// catch-all OnTapButtonEvent. Several of them, such as single player, resume, sound, no-ads
	/// and pause, have no handler in this class, so a tap on those buttons does nothing unless
	/// another class subscribes.
	/// </summary>
	public event Action<GameObject> OnTapButtonEvent;
	public event Action<GameObject> OnTapSinglePlayerButtonEvent;
	public event Action<GameObject> OnTapMultiPlayerButtonEvent;
	public event Action<GameObject> OnTapResumeButtonEvent;
	public event Action<GameObject> OnTapExitButtonEvent;
	public event Action<GameObject> OnTapFreeEnergyButtonEvent;
	public event Action<GameObject> OnTapTutorialButtonEvent;
	public event Action<GameObject> OnTapSoundButtonEvent;
	public event Action<GameObject> OnTapNoADSButtonEvent;
	public event Action<GameObject> OnTapShopButtonEvent;
	public event Action<GameObject> OnTapAboutButtonEvent;
	public event Action<GameObject> OnTapOptionsButtonEvent;
	public event Action<GameObject> OnTapPauseButtonEvent;

	/// <summary>
	/// Defeat-screen events are raised by OnClick, but this class subscribes to none of them.
	/// </summary>
	public event Action<GameObject> OnTapDefeatDoubleSparksButtonEvent;
	public event Action<GameObject> OnTapDefeatRestartButtonEvent;
	public event Action<GameObject> OnTapDefeatBackButtonEvent;
	public event Action<GameObject> OnTapDefeatShareButtonEvent;
	public event Action<GameObject> OnTapDefeatEveryplayButtonEvent;

	/// <summary>
	/// The reset-tutorial event has no handler here. The tutorial back event leads to
	/// ShowWelcomePanel.
	/// </summary>
	public event Action<GameObject> OnTapResetTutorialButtonEvent;
	public event Action<GameObject> OnTapTutorialBackButtonEvent;

	/// <summary>
	/// Shop events include the tab buttons (road, colour scheme, currency, hero) and the
	/// refill-energy button, which have no handler here. The numbered item events read the tapped
	/// button's MaterialInfo before they buy or activate it.
	/// </summary>
	public event Action<GameObject> OnTapShopBackButtonEvent;
	public event Action<GameObject> OnTapRoadMenuItemButtonEvent;
	public event Action<GameObject> OnTapColorSchemeMenuItemButtonEvent;
	public event Action<GameObject> OnTapCurrencyMenuItemButtonEvent;
	public event Action<GameObject> OnTapHeroMenuItemButtonEvent;
	public event Action<GameObject> OnTapShopBuySparks400ButtonEvent;
	public event Action<GameObject> OnTapShopBuySparks800ButtonEvent;
	public event Action<GameObject> OnTapShopBuySparks2000ButtonEvent;
	public event Action<GameObject> OnTapShopBuySparks4000ButtonEvent;
	public event Action<GameObject> OnTapShopRemoveAdsButtonEvent;
	public event Action<GameObject> OnTapShopRestorePurchasesButtonEvent;
	public event Action<GameObject> OnTapShopIncMaxEnergyButtonEvent;
	public event Action<GameObject> OnTapShopRefillEnergyButtonEvent;
	public event Action<GameObject> OnTapShopRoadItemButton1Event;
	public event Action<GameObject> OnTapShopRoadItemButton2Event;
	public event Action<GameObject> OnTapShopColorSchemeItemButton1Event;
	public event Action<GameObject> OnTapShopColorSchemeItemButton2Event;
	public event Action<GameObject> OnTapShopHeroItemButton1Event;
	public event Action<GameObject> OnTapShopHeroItemButton2Event;

	/// <summary>
	/// Multiplayer, auth and lobby events. Start match, lobby back and lobby cancel are not handled
	/// in this class.
	/// </summary>
	public event Action<GameObject> OnTapConnectButtonEvent;
	public event Action<GameObject> OnTapAuthBackButtonEvent;
	public event Action<GameObject> OnTapStartMatchButtonEvent;
	public event Action<GameObject> OnTapLobbyBackButtonEvent;
	public event Action<GameObject> OnTapLobbyCancelButtonEvent;
	public event Action<GameObject> OnTapAuthLogoutButtonEvent;
	public event Action<GameObject> OnTapLeaderboardButtonEvent;

	/// <summary>
	/// Events for the multiplayer result screen: share posts a link through the user object, and
	/// close returns to the lobby.
	/// </summary>
	public event Action<GameObject> OnTapMPResultShareButtonEvent;
	public event Action<GameObject> OnTapMPResultCloseButtonEvent;

	/// <summary>
	/// Events for the About screen: back returns to the welcome screen, and the other three open
	/// external pages with Application.OpenURL.
	/// </summary>
	public event Action<GameObject> OnTapAboutBackButtonEvent;
	public event Action<GameObject> OnTapAboutWebSiteButtonEvent;
	public event Action<GameObject> OnTapAboutFacebookButtonEvent;
	public event Action<GameObject> OnTapAboutTwitterButtonEvent;

	/// <summary>
	/// Control-scheme events write the chosen UserControlType into AppData. The language events
	/// that follow have no handler in this class.
	/// </summary>
	public event Action<GameObject> OnTapOptionsTapControlButtonEvent;
	public event Action<GameObject> OnTapOptionsSwipeControlButtonEvent;

	public event Action<GameObject> OnTapOptionsEnglishButtonEvent;
	public event Action<GameObject> OnTapOptionsRussianButtonEvent;
	public event Action<GameObject> OnTapOptionsItalianButtonEvent;
	public event Action<GameObject> OnTapOptionsBackButtonEvent;

	/// <summary>
	/// Both energy events open the shop on its currency tab. Only the multiplayer one also marks
	/// that the shop was reached from the lobby.
	/// </summary>
	public event Action<GameObject> OnTapEnergyButtonEvent;
	public event Action<GameObject> OnTapMultiPlayerEnergyButtonEvent;

	/// <summary>
	/// All three rate-app events lead to the same place, the welcome screen.
	/// </summary>
	public event Action<GameObject> OnTapRateAppButtonEvent;
	public event Action<GameObject> OnTapRateAppCancelButtonEvent;
	public event Action<GameObject> OnTapRateAppBackButtonEvent;

	/// <summary>
	/// The leaderboard back event goes through ShowLobbyPanel instead of setting an animator state.
	/// </summary>
	public event Action<GameObject> OnTapLeaderboardBackButtonEvent;

	/// <summary>
	/// Assigned in Awake. If more than one UIController exists, the one whose Awake runs last is
	/// the one stored here.
	/// </summary>
	public static UIController Instance;

	/// <summary>
	/// Name of the integer Animator parameter whose value selects the visible screen.
	/// SetAnimatorState writes an AnimationState cast to int under this key.
	/// </summary>
	public const string AnimStateKey = "AnimState";

	/// <summary>
	/// Every screen change in this class goes through this Animator, via SetAnimatorState.
	/// </summary>
	[Header("UIAnimator")]
	public Animator animator;

	/// <summary>
	/// Panel references, all of which HideAllPanels deactivates. Some also get data refreshed
	/// before their state is shown: welcome, defeat, lobby, shop, leaderboard and game.
	/// </summary>
	[Header("Panels")]
	public WelcomePanel welcomePanel;
	public GamePanel gamePanel;
	public DefeatPanel defeatPanel;
	public TutorialPanel tutorialPanel;
	public ShopPanel shopPanel;
	public AuthPanel authPanel;
	public LobbyPanel lobbyPanel;
	public LoadingPanel loadingPanel;
	public CountdownPanel countdownPanel;
	public MultiplayerResultPanel multiplayerResultPanel;
	public AboutPanel aboutPanel;
	public OptionsPanel optionsPanel;
	public RateAppPanel rateAppPanel;
	public LeaderboardPanel leaderboardPanel;

	/// <summary>
	/// Receives every buy and restore request from the shop handlers. The handlers call it directly
	/// and do not check whether it is null.
	/// </summary>
	[Header("Purchaser")]
	public Purchaser purchaser;

	/// <summary>
	/// Shared materials that OnMaterialColorsChanged retints. Because they are material assets
	/// rather than per-renderer copies, every UI element using one of them changes colour together.
	/// </summary>
	[Header("Materials")]
	public Material buttonTextGlowMaterial;
	public Material buttonTextMaterial;
	public Material bigButtonMaterial;
	public Material smallButtonMaterial;
	public Material titleMaterial;
	public Material titleBorderMaterial;

    private IEnumerator _startCountdownAfterTimeoutMethod;
	
	/// <summary>
	/// Subscribes to the material-colour event here rather than in Start. MaterialsData.Instance
	/// must therefore already exist when this Awake runs.
	/// </summary>
	private void Awake()
	{
        Instance = this;
		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
	}
	
	/// <summary>
	/// Start runs after every Awake in the scene, so controllers that set their Instance in Awake
	/// can be reached here. Only the events listed below get a handler from this class.
	/// </summary>
	private void Start()
	{		
		OnTapMultiPlayerButtonEvent += OnTapMultiPlayerButton;
		OnTapExitButtonEvent += OnTapExitButton;
		OnTapFreeEnergyButtonEvent += OnTapFreeEnergyButton;
		OnTapTutorialButtonEvent += OnTapTutorialButton;
		OnTapTutorialBackButtonEvent += OnTapTutorialBackButton;
		OnTapShopButtonEvent += OnTapShopButton;
		OnTapAboutButtonEvent += OnTapAboutButton;
		OnTapOptionsButtonEvent += OnTapOptionsButton;
		OnTapOptionsTapControlButtonEvent += OnTapOptionsTapControlButton;
		OnTapOptionsSwipeControlButtonEvent += OnTapOptionsSwipeControlButton;
		OnTapOptionsBackButtonEvent += OnTapOptionsBackButton;
		OnTapShopBackButtonEvent += OnTapShopBackButton;
		OnTapShopBuySparks400ButtonEvent += OnTapShopBuySparks400Button;
		OnTapShopBuySparks800ButtonEvent += OnTapShopBuySparks800Button;
		OnTapShopBuySparks2000ButtonEvent += OnTapShopBuySparks2000Button;
		OnTapShopBuySparks4000ButtonEvent += OnTapShopBuySparks4000Button;
		OnTapShopRemoveAdsButtonEvent += OnTapShopRemoveAdsButton;
		OnTapShopRestorePurchasesButtonEvent += OnTapShopRestorePurchasesButton;
		OnTapShopIncMaxEnergyButtonEvent += OnTapShopIncMaxEnergyButton;
		OnTapShopRoadItemButton1Event += OnTapShopRoadItemButton1;
		OnTapShopRoadItemButton2Event += OnTapShopRoadItemButton2;
		OnTapShopColorSchemeItemButton1Event += OnTapShopColorSchemeItemButton1;
		OnTapShopColorSchemeItemButton2Event += OnTapShopColorSchemeItemButton2;
		OnTapShopHeroItemButton1Event += OnTapShopHeroItemButton1;
		OnTapShopHeroItemButton2Event += OnTapShopHeroItemButton2;
		OnTapAuthBackButtonEvent += OnTapAuthBackButton;
		OnTapAboutBackButtonEvent += OnTapAboutBackButton;
		OnTapAboutWebSiteButtonEvent += OnTapAboutWebSiteButton;
		OnTapAboutFacebookButtonEvent += OnTapAboutFacebookButton;
		OnTapAboutTwitterButtonEvent += OnTapAboutTwitterButton;
		OnTapConnectButtonEvent += OnTapConnectButton;
		OnTapAuthLogoutButtonEvent += OnTapAuthLogoutButton;
		OnTapMPResultCloseButtonEvent += OnTapMPResultCloseButton;
		OnTapMPResultShareButtonEvent += OnTapMPResultShareButton;
		OnTapEnergyButtonEvent += OnTapEnergyButton;
		OnTapMultiPlayerEnergyButtonEvent += OnTapMultiPlayerEnergyButton;
		OnTapLeaderboardButtonEvent += OnTapLeaderboardButton;
		OnTapRateAppButtonEvent += OnTapRateAppButton;
		OnTapRateAppCancelButtonEvent += OnTapRateAppCancelButton;
		OnTapRateAppBackButtonEvent += OnTapRateAppBackButton;
		OnTapLeaderboardBackButtonEvent += OnTapLeaderboardBackButton;

		// These subscriptions let outside systems move the UI: gameplay status picks the screen,
		// and the login result decides between the lobby and auth screens.
		GameplayController.Instance.GameplayStatusChanged += OnGameplayStatusChanged;
		SocialController.Instance.LoginSuccessful += OnLoginSuccessful;
		SocialController.Instance.LoginFailed += OnLoginFailed;
		
		// The countdown panel reports its darkest moment. OnCountdownMostDark uses that point to
		// reveal the multiplayer HUD.
		countdownPanel.OnPanelMostDark += OnCountdownMostDark;
	}
	
	/// <summary>
	/// Mirrors Start and Awake, one removal per subscription. Without the removals on singletons
	/// such as GameplayController, SocialController and MaterialsData, those objects would keep
	/// calling handlers on a destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		OnTapMultiPlayerButtonEvent -= OnTapMultiPlayerButton;
		OnTapExitButtonEvent -= OnTapExitButton;
		OnTapFreeEnergyButtonEvent -= OnTapFreeEnergyButton;
		OnTapTutorialButtonEvent -= OnTapTutorialButton;
		OnTapTutorialBackButtonEvent -= OnTapTutorialBackButton;
		OnTapShopButtonEvent -= OnTapShopButton;
		OnTapAboutButtonEvent -= OnTapAboutButton;
		OnTapOptionsButtonEvent -= OnTapOptionsButton;
		OnTapOptionsTapControlButtonEvent -= OnTapOptionsTapControlButton;
		OnTapOptionsSwipeControlButtonEvent -= OnTapOptionsSwipeControlButton;
		OnTapOptionsBackButtonEvent -= OnTapOptionsBackButton;
		OnTapShopBackButtonEvent -= OnTapShopBackButton;
		OnTapShopBuySparks400ButtonEvent -= OnTapShopBuySparks400Button;
		OnTapShopBuySparks800ButtonEvent -= OnTapShopBuySparks800Button;
		OnTapShopBuySparks2000ButtonEvent -= OnTapShopBuySparks2000Button;
		OnTapShopBuySparks4000ButtonEvent -= OnTapShopBuySparks4000Button;
		OnTapShopRemoveAdsButtonEvent -= OnTapShopRemoveAdsButton;
		OnTapShopRestorePurchasesButtonEvent -= OnTapShopRestorePurchasesButton;
		OnTapShopIncMaxEnergyButtonEvent -= OnTapShopIncMaxEnergyButton;
		OnTapShopRoadItemButton1Event -= OnTapShopRoadItemButton1;
		OnTapShopRoadItemButton2Event -= OnTapShopRoadItemButton2;
		OnTapShopColorSchemeItemButton1Event -= OnTapShopColorSchemeItemButton1;
		OnTapShopColorSchemeItemButton2Event -= OnTapShopColorSchemeItemButton2;
		OnTapShopHeroItemButton1Event -= OnTapShopHeroItemButton1;
		OnTapShopHeroItemButton2Event -= OnTapShopHeroItemButton2;
		OnTapAuthBackButtonEvent -= OnTapAuthBackButton;
		OnTapAboutBackButtonEvent -= OnTapAboutBackButton;
		OnTapAboutWebSiteButtonEvent -= OnTapAboutWebSiteButton;
		OnTapAboutFacebookButtonEvent -= OnTapAboutFacebookButton;
		OnTapAboutTwitterButtonEvent -= OnTapAboutTwitterButton;
		OnTapConnectButtonEvent -= OnTapConnectButton;
		OnTapAuthLogoutButtonEvent -= OnTapAuthLogoutButton;
		OnTapMPResultCloseButtonEvent -= OnTapMPResultCloseButton;
		OnTapMPResultShareButtonEvent -= OnTapMPResultShareButton;
		OnTapEnergyButtonEvent -= OnTapEnergyButton;
		OnTapMultiPlayerEnergyButtonEvent -= OnTapMultiPlayerEnergyButton;
		OnTapLeaderboardButtonEvent -= OnTapLeaderboardButton;
		OnTapRateAppButtonEvent -= OnTapRateAppButton;
		OnTapRateAppCancelButtonEvent -= OnTapRateAppCancelButton;
		OnTapRateAppBackButtonEvent -= OnTapRateAppBackButton;
		OnTapLeaderboardBackButtonEvent -= OnTapLeaderboardBackButton;

		GameplayController.Instance.GameplayStatusChanged -= OnGameplayStatusChanged;
		SocialController.Instance.LoginSuccessful -= OnLoginSuccessful;
		SocialController.Instance.LoginFailed -= OnLoginFailed;
		
		countdownPanel.OnPanelMostDark -= OnCountdownMostDark;
		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
	}
	
	public void Init()
	{
		
	}
	
	/// <summary>
	/// Hides every panel, then turns off the multiplayer part of the game panel. It does not touch
	/// the animator parameter, so the next SetAnimatorState call decides what becomes visible.
	/// </summary>
	public void Reset()
	{
		HideAllPanels();
		
		gamePanel.SetVisibleMultiplayerUI(false);
	}
	
	// -------------------------- UI EVENTS -------------------------- //
	
	private void OnTapMultiPlayerButton(GameObject go)
	{
		// A user already marked as logged in still goes through Login, with the loading screen
		// shown meanwhile. The LoginSuccessful and LoginFailed callbacks then choose the lobby or
		// the auth screen.
		if(SocialController.Instance.user.isLogin)
		{
			SetAnimatorState(AnimationState.Loading);
			SocialController.Instance.Login();
		}
		else
		{
			SetAnimatorState(AnimationState.Auth);
		}
	}
	
	private void OnTapExitButton(GameObject go)
	{
		// Plays the exit sound on the Game object before returning to the welcome screen, which
		// also clears isBackFromLobby.
		AkSoundEngine.PostEvent("pause_exit", Game.Instance.gameObject);
        ShowWelcomePanel();
	}
	
	private void OnTapFreeEnergyButton(GameObject go)
	{
		// Asks the ads controller for a rewarded ad. Whatever reward follows is handled outside
		// this class.
		AdsController.Instance.ShowRewardedAd(true);
	}
	
	private void OnTapTutorialButton(GameObject go)
	{
		ShowTutorial();
	}
	
	private void OnTapTutorialBackButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapOptionsBackButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapShopButton(GameObject go)
	{
		ShowShop();
	}
	
	private void OnTapShopBackButton(GameObject go)
	{
		// isBackFromLobby is set only by the multiplayer energy button and cleared by
		// ShowWelcomePanel. It decides whether leaving the shop returns to the lobby or to the
		// welcome screen.
		if(AppData.Instance.isBackFromLobby)
		{
			ShowLobbyPanel();
		}
		else
		{
			ShowWelcomePanel();
		}
	}
	
	private void OnTapShopBuySparks400Button(GameObject go)
	{
		purchaser.Buy400Sparks();
	}
	
	private void OnTapShopBuySparks800Button(GameObject go)
	{
		purchaser.Buy800Sparks();
	}

	private void OnTapShopBuySparks2000Button(GameObject go)
	{
		purchaser.Buy2000Sparks();
	}

	private void OnTapShopBuySparks4000Button(GameObject go)
	{
		purchaser.Buy4000Sparks();
	}

	private void OnTapShopRemoveAdsButton(GameObject go)
	{
	}

	private void OnTapShopRestorePurchasesButton(GameObject go)
	{
		purchaser.RestorePurchases();
	}
		
	private void OnTapShopIncMaxEnergyButton(GameObject go)
	{
		purchaser.BuyIncMaxEnergy();
	}
	
	/// <summary>
	/// Reads the MaterialInfo on the tapped button's ShopMaterialItemButton. An unbought item
	/// starts the road slot 1 purchase, while a bought one becomes the active material. The other
	/// five item handlers differ only in the purchase call and the warning text.
	/// </summary>
	private void OnTapShopRoadItemButton1(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();

		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;
		
		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopRoadItemButton1");
		
		// Only the isBought flag is checked; a bought item is activated with no further condition.
		if(materialInfo.isBought == false)
		{
			purchaser.BuyRoadMaterial1();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}

	/// <summary>
	/// Same flow as the first road item, but an unbought item goes to the road slot 2 purchase.
	/// </summary>
	private void OnTapShopRoadItemButton2(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();

		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;

		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopRoadItemButton2");

		if(materialInfo.isBought == false)
		{
			purchaser.BuyRoadMaterial2();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}

	/// <summary>
	/// Same flow for colour schemes: an unbought item starts the slot 1 purchase, and a bought one
	/// is activated through MaterialsData.
	/// </summary>
	private void OnTapShopColorSchemeItemButton1(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();
		
		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;
		
		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopColorSchemeItemButton1");
		
		if(materialInfo.isBought == false)
		{
			purchaser.BuyColorSchemeMaterial1();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}

	/// <summary>
	/// Colour scheme slot 2, with the same buy-or-activate split on isBought.
	/// </summary>
	private void OnTapShopColorSchemeItemButton2(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();
		
		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;
		
		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopColorSchemeItemButton2");
		
		if(materialInfo.isBought == false)
		{
			purchaser.BuyColorSchemeMaterial2();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}
	
	/// <summary>
	/// Hero slot 1: an unbought item calls the hero slot 1 purchase, and a bought one becomes the
	/// active material.
	/// </summary>
	private void OnTapShopHeroItemButton1(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();
		
		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;
		
		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopHeroItemButton1");
		
		if(materialInfo.isBought == false)
		{
			purchaser.BuyHeroMaterial1();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}
	
	/// <summary>
	/// Hero slot 2, following the same pattern as the other item handlers.
	/// </summary>
	private void OnTapShopHeroItemButton2(GameObject go)
	{
		ShopMaterialItemButton shopMaterialItemButton = go.GetComponent<ShopMaterialItemButton>();
		
		MaterialInfo materialInfo = shopMaterialItemButton.materialInfo;
		
		if(materialInfo == null)
			Debug.LogWarning("Check material on OnTapShopHeroItemButton2");
		
		if(materialInfo.isBought == false)
		{
			purchaser.BuyHeroMaterial2();
		}
		else if(materialInfo.isBought == true)
		{
			MaterialsData.Instance.SetActiveMaterial(materialInfo);
		}
	}
	
	private void OnTapAboutButton(GameObject go)
	{
		ShowAbout();
	}
	
	private void OnTapOptionsButton(GameObject go)
	{
		ShowOptions();
	}
	
	private void OnTapOptionsTapControlButton(GameObject go)
	{
		// Only stores the choice. The change shows up wherever AppData.controlType is read during
		// play.
		AppData.Instance.controlType = UserControlType.Tap;
	}
	
	private void OnTapOptionsSwipeControlButton(GameObject go)
	{
		AppData.Instance.controlType = UserControlType.Swipe;
	}
	
	private void OnTapAboutBackButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapAuthBackButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	/// <summary>
	/// Shows the loading state first, so the screen stays there until SocialController raises
	/// LoginSuccessful or LoginFailed.
	/// </summary>
	private void OnTapConnectButton(GameObject go)
	{
		SetAnimatorState(AnimationState.Loading);
		SocialController.Instance.Login();
	}

	private void OnTapAuthLogoutButton(GameObject go)
	{
		// Logs out first and then shows the auth screen, so the auth panel appears with the user
		// already signed out.
		SocialController.Instance.user.Logout();
		SetAnimatorState(AnimationState.Auth);
	}

	private void OnTapAboutWebSiteButton(GameObject go)
	{
		// The target address is fixed in code rather than read from Consts like the two social
		// links below.
		Application.OpenURL("http://www.games.example/moregames/?c=STRFLY&os=and");
	}
	
	private void OnTapAboutFacebookButton(GameObject go)
	{
		Application.OpenURL(Consts.FacebookAppURL);
	}
	
	private void OnTapAboutTwitterButton(GameObject go)
	{
		Application.OpenURL(Consts.TwitterAppURL);
	}
	
	/// <summary>
	/// The share call goes through the current user object on SocialController.
	/// </summary>
	private void OnTapMPResultShareButton(GameObject go)
	{
		SocialController.Instance.user.ShareLink();
	}
	
	private void OnTapMPResultCloseButton(GameObject go)
	{
		// Returning from results goes through ShowLobbyPanel, which prepares a new multiplayer
		// game instead of only switching screens.
		ShowLobbyPanel();
	}
	
	private void OnTapEnergyButton(GameObject go)
	{
		// Opens the shop on its currency tab, then logs an analytics event with category "Energy
		// system" and action "Click plus button".
		ShowShop(isCurrencyTap: true);

		GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder()
		                                               .SetEventCategory("Energy system")
		                                               .SetEventAction("Click plus button"));
	}

	private void OnTapMultiPlayerEnergyButton(GameObject go)
	{
		// Sets the flag before opening the shop, so the shop's back button later returns to the
		// lobby rather than the welcome screen.
		AppData.Instance.isBackFromLobby = true;
		ShowShop(isCurrencyTap: true);
	}
	
	private void OnTapLeaderboardButton(GameObject go)
	{
		// Goes through ShowLeaderboard, which prepares the panel's data before the state switch.
		ShowLeaderboard();
	}
	
	private void OnTapRateAppButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapRateAppCancelButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapRateAppBackButton(GameObject go)
	{
		ShowWelcomePanel();
	}
	
	private void OnTapLeaderboardBackButton(GameObject go)
	{
		ShowLobbyPanel();
	}

	// -------------------------- EVENT LISTENERS -------------------------- //
	
	private void OnGameplayStatusChanged(GameplayStatus gameplayStatus)
	{
		if(gameplayStatus == GameplayStatus.SinglePlayerPause)
		{
			SetAnimatorState(AnimationState.WelcomePause);
			AdMobController.Instance.HideBanner();
		}
		else if(gameplayStatus ==  GameplayStatus.SinglePlayerPlay)
		{
			// The tutorial flag picks between two single-player game states, for example true
			// gives GameSinglePlayerTutorial. The banner is shown in both cases.
			if(AppData.Instance.enableTutorial)
				SetAnimatorState(AnimationState.GameSinglePlayerTutorial);
			else
				SetAnimatorState(AnimationState.GameSinglePlayer);
			
			AdMobController.Instance.ShowBanner();
		}
		else if(gameplayStatus ==  GameplayStatus.SinglePlayerOver)
		{
			AdMobController.Instance.HideBanner();
						
			// The defeat panel is refreshed before its state is set, so it appears with current
			// data. The high-score branch below does the same.
			defeatPanel.UpdateUI();
			SetAnimatorState(AnimationState.DefeatSinglePlayer);
		}
		else if(gameplayStatus ==  GameplayStatus.SinglePlayerOverHighScore)
		{
			AdMobController.Instance.HideBanner();
						
			defeatPanel.UpdateUI();
			SetAnimatorState(AnimationState.DefeatSinglePlayerHighscore);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerIdle)
		{
			SetAnimatorState(AnimationState.Lobby);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerSearchingOpponent)
		{
			SetAnimatorState(AnimationState.LobbySearchingOpponent);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerCountdown)
		{
			SetAnimatorState(AnimationState.LobbyCountdown);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerPlay)
		{
			SetAnimatorState(AnimationState.GameMultiPlayer);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerOverVictory)
		{
			SetAnimatorState(AnimationState.LobbyResultVictory);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerOverVictoryData)
		{
			SetAnimatorState(AnimationState.LobbyResultVictoryData);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerOverDefeat)
		{
			SetAnimatorState(AnimationState.LobbyResultDefeat);
		}
		else if(gameplayStatus == GameplayStatus.MultiPlayerOverDefeatData)
		{
			SetAnimatorState(AnimationState.LobbyResultDefeatData);
		}
		else
		{
			AdMobController.Instance.HideBanner();
		}
	}

	/// <summary>
	/// Login success goes through ShowLobbyPanel, which sets no animator state itself. The lobby
	/// screen comes from OnGameplayStatusChanged once the gameplay status changes.
	/// </summary>
	private void OnLoginSuccessful()
	{
		ShowLobbyPanel();
	}

	private void OnLoginFailed()
	{
		SetAnimatorState(AnimationState.Auth);
	}

	/// <summary>
	/// Every tint comes from the active road material's colour. Button text and title fill are
	/// reset to white so that only glows and the title border follow the theme.
	/// </summary>
	private void OnMaterialColorsChanged()
	{
		// changing text materials
		buttonTextGlowMaterial.SetColor("_TintColor", MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color);
		bigButtonMaterial.SetColor("_GlowColor", MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color);
		smallButtonMaterial.SetColor("_GlowColor", MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color);

		buttonTextMaterial.SetColor("_Color", Color.white);
	
		Color activeRoadColor = MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color;
		// The border is the road colour lightened by adding 0.3 to each RGB channel, with alpha
		// kept. For example, (0.2, 0.5, 0.9, 1) becomes (0.5, 0.8, 1.2, 1); Unity's Color does not
		// clamp, so 1.2 is passed to the material as is.
		Color borderTitleColor = new Color(activeRoadColor.r + 0.3f, activeRoadColor.g + 0.3f, activeRoadColor.b + 0.3f, activeRoadColor.a);

		titleBorderMaterial.SetColor("_Color", borderTitleColor);
		titleMaterial.SetColor("_Color", Color.white);
	}

	/// <summary>
	/// Shows and refreshes the multiplayer part of the game panel when the countdown panel raises
	/// OnPanelMostDark.
	/// </summary>
	public void OnCountdownMostDark()
	{
		gamePanel.SetVisibleMultiplayerUI(true);
		gamePanel.UpdateMultiplayerInfo();
	}

	// ---------------------------- SUPPORT METHODS ---------------------------- //
	
	public void HideAllPanels()
	{
		welcomePanel.gameObject.SetActive(false);
		gamePanel.gameObject.SetActive(false);
		defeatPanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);
		shopPanel.gameObject.SetActive(false);
		
		lobbyPanel.gameObject.SetActive(false);
		authPanel.gameObject.SetActive(false);
		loadingPanel.gameObject.SetActive(false);
		countdownPanel.gameObject.SetActive(false);
		multiplayerResultPanel.gameObject.SetActive(false);
		
		aboutPanel.gameObject.SetActive(false);
		optionsPanel.gameObject.SetActive(false);
		rateAppPanel.gameObject.SetActive(false);
		leaderboardPanel.gameObject.SetActive(false);
	}
	
	public void ShowWelcomePanel()
	{
		// Clearing the flag here ensures that any later trip to the shop returns to the welcome
		// screen unless the multiplayer energy button sets it again.
		AppData.Instance.isBackFromLobby = false;
		
		// Refreshes the welcome panel before its state is set, so it appears with current data.
		welcomePanel.UpdateUI();
		
		SetAnimatorState(AnimationState.Welcome);
	}

	public void ShowTutorial()
	{
		SetAnimatorState(AnimationState.Tutorial);
	}
	
	public void ShowOptions()
	{
		SetAnimatorState(AnimationState.Options);
	}

	public void ShowAbout()
	{
		SetAnimatorState(AnimationState.About);
	}
	
	/// <summary>
	/// Updates the user section of the lobby and asks GameplayController to prepare a multiplayer
	/// game. No animator state is set here, so the visible screen changes only through a later
	/// gameplay-status event.
	/// </summary>
	public void ShowLobbyPanel()
	{
		lobbyPanel.UpdateUserUI();
		
		GameplayController.Instance.TryPrepareMPGame();
	}

	public void ShowShop(bool isCurrencyTap = false)
	{
        // The flag picks the shop's opening tab: true gives Currency and false gives Road. The tab
        // is set before the animator switch, so the shop opens on the right tab.
        shopPanel.state = isCurrencyTap ? ShopState.Currency : ShopState.Road;
		SetAnimatorState(AnimationState.Shop);
	}
	
	public void ShowRateApp()
	{
		SetAnimatorState(AnimationState.RateApp);
	}
	
	public void ShowLeaderboard()
	{
		// The leaderboard is prepared before the state change, so the panel has its data when it
		// appears.
		leaderboardPanel.PrepareLeaderboard();
		SetAnimatorState(AnimationState.Leaderboard); 
	}
	
	/// <summary>
	/// Every screen change in this class ends here. The method clears the "Idle" bool, enables the
	/// Animator in case it was disabled, and then writes the state's integer value, for example
	/// AnimationState.Shop cast to int under the AnimState key.
	/// </summary>
	public void SetAnimatorState(AnimationState state)
	{
		animator.SetBool("Idle",false);
		animator.enabled = true;
		animator.SetInteger (UIController.AnimStateKey, (int)state);
	}

	// ---------------------------- DELEGATE AND LISTENERS ---------------------------- //
	
	public void OnClick (GameObject go) 
	{
		if(OnTapButtonEvent != null) OnTapButtonEvent(go);
	
		// Routing depends only on the object's name, and the match is exact and case-sensitive.
		// Renaming a button in the scene stops its specific event, leaving only the warning below.
		string name = go.name;
		
		if(string.IsNullOrEmpty(name))
			Debug.LogWarning("OnClick: Please check button name for object: " + go);

		// Each case raises exactly one event and then breaks. An empty name, or one not listed,
		// ends in the default warning; the empty-name check just above adds a warning of its own.
		switch(name)
		{
		case "SinglePlayerButton":
			if(OnTapSinglePlayerButtonEvent!=null) OnTapSinglePlayerButtonEvent(go);
			break;
		case "MultiPlayerButton":
			if(OnTapMultiPlayerButtonEvent!=null) OnTapMultiPlayerButtonEvent(go);
			break;
		case "TutorialButton":
			if(OnTapTutorialButtonEvent!=null) OnTapTutorialButtonEvent(go);
			break;
		case "ShopButton":
			if(OnTapShopButtonEvent!=null) OnTapShopButtonEvent(go);
			break;
		case "SoundButton":
			if(OnTapSoundButtonEvent!=null) OnTapSoundButtonEvent(go);
			break;
		case "NoADSButton":
			if(OnTapNoADSButtonEvent!=null) OnTapNoADSButtonEvent(go);
			break;
		case "AboutButton":
			if(OnTapAboutButtonEvent!=null) OnTapAboutButtonEvent(go);
			break;
		case "OptionsButton":
			if(OnTapOptionsButtonEvent!=null) OnTapOptionsButtonEvent(go);
			break;
		case "ResumeButton":
			if(OnTapResumeButtonEvent!=null) OnTapResumeButtonEvent(go);
			break;
		case "ExitButton":
			if(OnTapExitButtonEvent!=null) OnTapExitButtonEvent(go);
			break;
		case "FreeEnergyButton":
			if(OnTapFreeEnergyButtonEvent!=null) OnTapFreeEnergyButtonEvent(go);
			break;
			
			
		case "AboutBackButton":
			if(OnTapAboutBackButtonEvent!=null) OnTapAboutBackButtonEvent(go);
			break;
		case "AboutWebSiteButton":
			if(OnTapAboutWebSiteButtonEvent!=null) OnTapAboutWebSiteButtonEvent(go);
			break;
		case "AboutFacebookButton":
			if(OnTapAboutFacebookButtonEvent!=null) OnTapAboutFacebookButtonEvent(go);
			break;
		case "AboutTwitterButton":
			if(OnTapAboutTwitterButtonEvent!=null) OnTapAboutTwitterButtonEvent(go);
			break;
		
		case "OptionsBackButton":
			if(OnTapOptionsBackButtonEvent!=null) OnTapOptionsBackButtonEvent(go);
			break;
		case "OptionsTapControlButton":
			if(OnTapOptionsTapControlButtonEvent!=null) OnTapOptionsTapControlButtonEvent(go);
			break;
		case "OptionsSwipeControlButton":
			if(OnTapOptionsSwipeControlButtonEvent!=null) OnTapOptionsSwipeControlButtonEvent(go);
			break;
		case "OptionsEnglishButton":
			if(OnTapOptionsEnglishButtonEvent!=null) OnTapOptionsEnglishButtonEvent(go);
			break;
		case "OptionsRussianButton":
			if(OnTapOptionsRussianButtonEvent!=null) OnTapOptionsRussianButtonEvent(go);
			break;
		case "OptionsItalianButton":
			if(OnTapOptionsItalianButtonEvent!=null) OnTapOptionsItalianButtonEvent(go);
			break;
		
		case "PauseButton":
			if(OnTapPauseButtonEvent!=null) OnTapPauseButtonEvent(go);
			break;
			
		case "DefeatDoubleSparksButton":
			if(OnTapDefeatDoubleSparksButtonEvent!=null) OnTapDefeatDoubleSparksButtonEvent(go);
			break;
		case "DefeatRestartButton":
			if(OnTapDefeatRestartButtonEvent!=null) OnTapDefeatRestartButtonEvent(go);
			break;
		case "DefeatBackButton":
			if(OnTapDefeatBackButtonEvent!=null) OnTapDefeatBackButtonEvent(go);
			break;
		case "DefeatShareButton":
			if(OnTapDefeatShareButtonEvent!=null) OnTapDefeatShareButtonEvent(go);
			break;
		case "DefeatEveryplayButton":
			if(OnTapDefeatEveryplayButtonEvent!=null) OnTapDefeatEveryplayButtonEvent(go);
			break;
			
		case "TutorialBackButton":
			if(OnTapTutorialBackButtonEvent!=null) OnTapTutorialBackButtonEvent(go);
			break;
		case "ResetTutorialButton":
			if(OnTapResetTutorialButtonEvent!=null) OnTapResetTutorialButtonEvent(go);
			break;
		
		case "ShopBackButton":
			if(OnTapShopBackButtonEvent!=null) OnTapShopBackButtonEvent(go);
			break;
		case "RoadMenuItemButton":
			if(OnTapRoadMenuItemButtonEvent!=null) OnTapRoadMenuItemButtonEvent(go);
			break;
		case "ColorSchemeMenuItemButton":
			if(OnTapColorSchemeMenuItemButtonEvent!=null) OnTapColorSchemeMenuItemButtonEvent(go);
			break;
		case "CurrencyMenuItemButton":
			if(OnTapCurrencyMenuItemButtonEvent!=null) OnTapCurrencyMenuItemButtonEvent(go);
			break;
		case "HeroMenuItemButton":
			if(OnTapHeroMenuItemButtonEvent!=null) OnTapHeroMenuItemButtonEvent(go);
			break;
		case "ShopBuySparks400Button":
			if(OnTapShopBuySparks400ButtonEvent!=null) OnTapShopBuySparks400ButtonEvent(go);
			break;
		case "ShopBuySparks800Button":
			if(OnTapShopBuySparks800ButtonEvent!=null) OnTapShopBuySparks800ButtonEvent(go);
			break;
		case "ShopBuySparks2000Button":
			if(OnTapShopBuySparks2000ButtonEvent!=null) OnTapShopBuySparks2000ButtonEvent(go);
			break;
		case "ShopBuySparks4000Button":
			if(OnTapShopBuySparks4000ButtonEvent!=null) OnTapShopBuySparks4000ButtonEvent(go);
			break;
		case "ShopRemoveAdsButton":
			if(OnTapShopRemoveAdsButtonEvent!=null) OnTapShopRemoveAdsButtonEvent(go);
			break;
		case "ShopRestorePurchasesButton":
			if(OnTapShopRestorePurchasesButtonEvent!=null) OnTapShopRestorePurchasesButtonEvent(go);
			break;
		case "ShopRefillEnergyButton":
			if(OnTapShopRefillEnergyButtonEvent!=null) OnTapShopRefillEnergyButtonEvent(go);
			break;
		case "ShopIncMaxEnergyButton":
			if(OnTapShopIncMaxEnergyButtonEvent!=null) OnTapShopIncMaxEnergyButtonEvent(go);
			break;
		case "ShopRoadItemButton1":
			if(OnTapShopRoadItemButton1Event!=null) OnTapShopRoadItemButton1Event(go);
			break;
		case "ShopRoadItemButton2":
			if(OnTapShopRoadItemButton2Event!=null) OnTapShopRoadItemButton2Event(go);
			break;
		case "ShopColorSchemeItemButton1":
			if(OnTapShopColorSchemeItemButton1Event!=null) OnTapShopColorSchemeItemButton1Event(go);
			break;
		case "ShopColorSchemeItemButton2":
			if(OnTapShopColorSchemeItemButton2Event!=null) OnTapShopColorSchemeItemButton2Event(go);
			break;
		case "ShopHeroItemButton1":
			if(OnTapShopHeroItemButton1Event!=null) OnTapShopHeroItemButton1Event(go);
			break;
		case "ShopHeroItemButton2":
			if(OnTapShopHeroItemButton2Event!=null) OnTapShopHeroItemButton2Event(go);
			break;
			
		case "ConnectButton":
			if(OnTapConnectButtonEvent!=null) OnTapConnectButtonEvent(go);
			break;
		case "AuthBackButton":
			if(OnTapAuthBackButtonEvent!=null) OnTapAuthBackButtonEvent(go);
			break;
		case "StartMatchButton":
			if(OnTapStartMatchButtonEvent!=null) OnTapStartMatchButtonEvent(go);
			break;
		case "LobbyBackButton":
			if(OnTapLobbyBackButtonEvent!=null) OnTapLobbyBackButtonEvent(go);
			break;
		case "LobbyCancelButton":
			if(OnTapLobbyCancelButtonEvent!=null) OnTapLobbyCancelButtonEvent(go);
			break;
		case "AuthLogoutButton":
			if(OnTapAuthLogoutButtonEvent!=null) OnTapAuthLogoutButtonEvent(go);
			break;
		case "LeaderboardButton":
			if(OnTapLeaderboardButtonEvent!=null) OnTapLeaderboardButtonEvent(go);
			break;
		
		case "MPResultShareButton":
			if(OnTapMPResultShareButtonEvent!=null) OnTapMPResultShareButtonEvent(go);
			break;
		case "MPResultCloseButton":
			if(OnTapMPResultCloseButtonEvent!=null) OnTapMPResultCloseButtonEvent(go);
			break;

		case "EnergyButton":
			if(OnTapEnergyButtonEvent!=null) OnTapEnergyButtonEvent(go);
			break;
		case "MultiPlayerEnergyButton":
			if(OnTapMultiPlayerEnergyButtonEvent!=null) OnTapMultiPlayerEnergyButtonEvent(go);
			break;

		case "RateAppButton":
			if(OnTapRateAppButtonEvent!=null) OnTapRateAppButtonEvent(go);
			break;
		case "RateAppCancelButton":
			if(OnTapRateAppCancelButtonEvent!=null) OnTapRateAppCancelButtonEvent(go);
			break;
		case "RateAppBackButton":
			if(OnTapRateAppBackButtonEvent!=null) OnTapRateAppBackButtonEvent(go);
			break;
		
		case "LeaderboardBackButton":
			if(OnTapLeaderboardBackButtonEvent!=null) OnTapLeaderboardBackButtonEvent(go);
			break;
			
		// Reached for any button name without a case here. OnTapButtonEvent has already been
		// raised for that tap.
		default:
			Debug.LogWarning("Need add event for button: " + name);
			break;
		}
	}
}

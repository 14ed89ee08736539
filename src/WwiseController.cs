/*
 * Plays game sounds by posting Wwise events on Game.Instance's object in reply to hero, gameplay,
 * ad and UI events, and keeps the sound on/off choice in SPlayerPrefs. Start subscribes to all
 * those events and applies the stored mute state, and OnDestroy removes the same handlers. Ads
 * mute sound only while they show, and only when sound is on. Music starts when gameplay enters
 * single or multi-player play.
 */
using UnityEngine;

public class WwiseController : MonoBehaviour {
	const string soundEnabledKey = "soundEnabledKey";
	/// <summary>
	/// Set by a slow-down booster so that speed_down_out plays only after a matching speed_down_in.
	/// </summary>
	private bool _isSpeedBoosterDownStarted = false;

	/// <summary>
	/// Remembers which music is playing, so a change into the same play mode does not start it
	/// again.
	/// </summary>
	private MusicStatus _musicStatus;

	public static WwiseController Instance;

	/// <summary>
	/// Null until first read, then the stored choice, or true when none is stored.
	/// </summary>
	public bool? _soundEnabled;

	public bool soundEnabled {
		get {
			if (_soundEnabled == null) {
				
				// Stored as an int: 1 means on, any other value off.
				if (SPlayerPrefs.HasKey (soundEnabledKey)) {
					_soundEnabled = (SPlayerPrefs.GetInt (soundEnabledKey) == 1);
				} else {
					_soundEnabled = true;
				}
			}
			
			return (bool)_soundEnabled; 
		}
		set {
			// Each set posts the mute event and saves the choice at once, even when the value has
			// not changed.
			_soundEnabled = value;

			if (_soundEnabled == true) {
				AkSoundEngine.PostEvent("mute_off", Game.Instance.gameObject);
			} else {
				AkSoundEngine.PostEvent("mute_on", Game.Instance.gameObject);
			}
			
			SPlayerPrefs.SetInt (soundEnabledKey, _soundEnabled == true ? 1 : 0);
			SPlayerPrefs.Save ();
		}
	}

	void Awake () {
		Instance = this;
	}


	public void Init() {
	}

	void Start () {
		// Assumes the Game, GameplayController, AdMobController, AdsController and UIController
		// instances already exist when Start runs.
		Game.Instance.heroes.Dead += OnHeroDead;
		Game.Instance.heroes.DeadExhausted += OnDeadExhausted;
		Game.Instance.heroes.CollidedWithObstacle += OnCollidedWithObstacle;
		Game.Instance.heroes.CollidedWithStar += OnHeroCollideWithStar;
		Game.Instance.heroes.CollidedWithSpeedBooster += OnHeroCollideWithSpeedBooster;
		Game.Instance.heroes.SpeedBosterDownEnded += OnSpeedBosterDownEnded;

		Game.Instance.heroes.InputMovedLeft += OnInputMoved;
		Game.Instance.heroes.InputMovedRight += OnInputMoved;
		
		GameplayController.Instance.GameplayStatusChanged += OnGameplayStatusChanged;
		AdMobController.Instance.InterstitialAdShowed += OnAdShowed;
		AdMobController.Instance.RewardedAdShowed += OnAdShowed;
		AdsController.Instance.RewardedAdShowed += OnAdShowed;
		AdMobController.Instance.InterstitialAdHidden += OnAdHidden;
		AdMobController.Instance.RewardedAdHidden += OnAdHidden;
		AdsController.Instance.RewardedAdHidden += OnAdHidden;

		UIController.Instance.OnTapButtonEvent += OnTapButtonEvent;
		UIController.Instance.OnTapSoundButtonEvent += OnTapSoundButtonEvent;

		// Applies the stored state without the setter, so nothing is written back to prefs.
		if(soundEnabled) {
			AkSoundEngine.PostEvent ("mute_off", Game.Instance.gameObject);
		} else {
			AkSoundEngine.PostEvent ("mute_on", Game.Instance.gameObject);
		}
	}

	void OnDestroy() {
		Game.Instance.heroes.Dead -= OnHeroDead;
		Game.Instance.heroes.DeadExhausted -= OnDeadExhausted;
		Game.Instance.heroes.CollidedWithObstacle -= OnCollidedWithObstacle;
		Game.Instance.heroes.CollidedWithStar -= OnHeroCollideWithStar;
		Game.Instance.heroes.CollidedWithSpeedBooster -= OnHeroCollideWithSpeedBooster;
		Game.Instance.heroes.SpeedBosterDownEnded -= OnSpeedBosterDownEnded;

		Game.Instance.heroes.InputMovedLeft -= OnInputMoved;
		Game.Instance.heroes.InputMovedRight -= OnInputMoved;

		GameplayController.Instance.GameplayStatusChanged -= OnGameplayStatusChanged;
		AdMobController.Instance.InterstitialAdShowed -= OnAdShowed;
		AdMobController.Instance.RewardedAdShowed -= OnAdShowed;
		AdsController.Instance.RewardedAdShowed -= OnAdShowed;
		AdMobController.Instance.InterstitialAdHidden -= OnAdHidden;
		AdMobController.Instance.RewardedAdHidden -= OnAdHidden;
		AdsController.Instance.RewardedAdHidden -= OnAdHidden;

		UIController.Instance.OnTapButtonEvent -= OnTapButtonEvent;
		UIController.Instance.OnTapSoundButtonEvent -= OnTapSoundButtonEvent;
	}

	public void PlayStartGameMusic() {
		AkSoundEngine.PostEvent("game_start", Game.Instance.gameObject);
	}

	private void PlaySinglePlayerMusic() {
		AkSoundEngine.PostEvent("single_player_start", Game.Instance.gameObject);
	}

	private void PlayMultiPlayerMusic() {
		AkSoundEngine.PostEvent("multi_player_start", Game.Instance.gameObject);
	}

	void OnAdShowed() {
		// Muting only when sound is on means OnAdHidden's unmute never overrides a player's own
		// mute.
		if(soundEnabled) {
			AkSoundEngine.PostEvent ("mute_on", Game.Instance.gameObject);
		}
	}

	void OnAdHidden() {
		if(soundEnabled) {
			AkSoundEngine.PostEvent ("mute_off", Game.Instance.gameObject);
		}
	}

	void OnHeroDead() {
		AkSoundEngine.PostEvent ("impact", Game.Instance.gameObject);
	}

	void OnDeadExhausted() {
		AkSoundEngine.PostEvent ("exhausted", Game.Instance.gameObject);
	}

	void OnInputMoved() {
		AkSoundEngine.PostEvent ("movement", Game.Instance.gameObject);
	}

	void OnCollidedWithObstacle(object sender, CollideHeroesEventArgs<ObstacleObject> evt) {
		if (GameplayController.Instance.isMultiplayerGame) {
			AkSoundEngine.PostEvent ("impact_multi", Game.Instance.gameObject);
		}
	}

	void OnHeroCollideWithStar(object sender, CollideHeroesEventArgs<StarObject> evt) {
		AkSoundEngine.PostEvent ("spark_collect", Game.Instance.gameObject);
	}

	void OnHeroCollideWithSpeedBooster(object sender, CollideHeroesEventArgs<SpeedBoosterObject> evt) {
		// Unity's object bool check on each cast picks the event by booster subtype; any other
		// subtype plays nothing.
		if (evt.target as SpeedBoosterUpObject) {
			AkSoundEngine.PostEvent ("speed_up", Game.Instance.gameObject);
		} else if (evt.target as SpeedBoosterDownObject) {
			AkSoundEngine.PostEvent ("speed_down_in", Game.Instance.gameObject);
			_isSpeedBoosterDownStarted = true;
		}
	}

	void OnSpeedBosterDownEnded() {
		// An end with no earlier speed_down_in plays nothing.
		if (_isSpeedBoosterDownStarted) {
			_isSpeedBoosterDownStarted = false;
			AkSoundEngine.PostEvent("speed_down_out", Game.Instance.gameObject);
		}
	}

	void OnGameplayStatusChanged(GameplayStatus gameStatus) {
		// SinglePlayerPlay plays the music and records SinglePlayer. The same status again falls
		// to the last branch and records Menu, so a third SinglePlayerPlay plays the music again.
		if (gameStatus == GameplayStatus.SinglePlayerPlay && _musicStatus != MusicStatus.SinglePlayer) {
			_musicStatus = MusicStatus.SinglePlayer;
			PlaySinglePlayerMusic();
		} else if (gameStatus == GameplayStatus.MultiPlayerPlay && _musicStatus != MusicStatus.MultiPlayer) {
			_musicStatus = MusicStatus.MultiPlayer;
			PlayMultiPlayerMusic();
		} else {
			_musicStatus = MusicStatus.Menu;
		}
	}

	private void OnTapSoundButtonEvent(GameObject obj) {
		// Goes through the setter, so the mute event is posted and the choice saved.
		soundEnabled = !soundEnabled;
	}

	private void OnTapButtonEvent(GameObject obj) {
		// Buttons whose object name ends with BackButton get the negative sound, and every other
		// button gets the default click.
		if (obj.name.EndsWith("BackButton")) {
			AkSoundEngine.PostEvent ("negative_ui", Game.Instance.gameObject);
		} else {
			AkSoundEngine.PostEvent ("button_ui", Game.Instance.gameObject);
		}
	}
}

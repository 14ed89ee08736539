/*
 * Runs one race at a time in single-player or multiplayer mode and announces each phase through
 * the status property's change event. Update advances game time and, in multiplayer, applies
 * opponent position packages, detects finish crossings and sends periodic syncs, while LateUpdate
 * turns distance travelled into score. Hero collision and stop events, UI buttons and social-layer
 * callbacks drive the moves from searching to countdown, play, pause and the end states. Reset
 * clears distances, timers and pending packages for a new race, and GameOver runs its body once
 * per race.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Each multiplayer end state has a plain form, set by DetermineWinner, and a Data form, which
/// OnUserDataChanged sets when the opponent's user data arrives.
/// </summary>
public enum GameplayStatus
{
	Idle,
	SinglePlayerPlay,
	SinglePlayerPause,
	SinglePlayerOver,
	SinglePlayerOverHighScore,
	MultiPlayerIdle,
	MultiPlayerSearchingOpponent,
	MultiPlayerCountdown,
	MultiPlayerPlay,
	MultiPlayerPause,
	MultiPlayerOverVictory,
	MultiPlayerOverVictoryData,
	MultiPlayerOverDefeat,
	MultiPlayerOverDefeatData
}

public class GameplayController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other components can reach it from their own Start.
	/// </summary>
	public static GameplayController Instance;

	public event Action<GameplayStatus> GameplayStatusChanged;
	private GameplayStatus _status;
	public GameplayStatus status
	{
		get
		{
			return _status;
		}
		// Every assignment raises GameplayStatusChanged, even when the value is unchanged, so
		// listeners see each transition in order.
		private set
		{
			_status = value;
			GameplayStatusChanged (_status);
		}
	}

	/// <summary>
	/// Race length in 20-unit road segments. The finish line sits at finishScore * 20 - 10, which
	/// is 2990 with the default of 150, and multiplayer shows objects only up to this segment.
	/// </summary>
	private int _finishScore = 150;
	public int finishScore
	{
		get
		{
			return _finishScore;
		}
		set
		{
			_finishScore = value;
		}
	}

	/// <summary>
	/// Last road segment scored for the local hero; -1 lets the first segment count.
	/// </summary>
	private int _lastRoadIndex = -1;
	/// <summary>
	/// World distance that LateUpdate divides into 20-unit segments; Reset starts it past the road
	/// already laid out.
	/// </summary>
	private float _distance = 0;
	private bool _oldValue = false;

	public bool isMultiplayerGame = false;
	public bool isHighScore = false;

	/// <summary>
	/// Seconds since the race started. Update advances it, and Reset and GameStart (after its wait)
	/// set it back to zero; finish times and sync packages are compared against it.
	/// </summary>
	private float _gameTime;
	public float gameTime
	{
		get
		{
			return _gameTime;
		}
	}
	private int _lastRoadIndexOpponent = -1;
	private float _distanceOpponent = 0;

	/// <summary>
	/// Gates the periodic synchronize send. It is set after the countdown delay and cleared at
	/// multiplayer game over.
	/// </summary>
	private bool _isFlying = false;
	private bool _isGameOver = false;
	/// <summary>
	/// Records that the countdown finished, so OnHeroesOpponentReady can start the race.
	/// </summary>
	private bool _isCountdownEnded = false;

	private Heroes _heroes;
	private HeroesOpponent _heroesOpponent;

	private SocialController _socialController;

	/// <summary>
	/// Opponent packages that are not yet due, keyed by each package's own game time; a later
	/// package with the same time replaces the earlier one.
	/// </summary>
	private Dictionary<float, EventInfoPackage> _opponentPackages = new Dictionary<float, EventInfoPackage> ();
	/// <summary>
	/// Scratch list that Update refills each frame with the keys of due packages.
	/// </summary>
	private List<float> _usedEip = new List<float> ();

	private void Awake ()
	{
		Instance = this;
	}

	private void Start ()
	{
		_heroes = Game.Instance.heroes;
		_heroesOpponent = Game.Instance.heroesOpponent;
		_socialController = SocialController.Instance;

		// Each subscription here is undone in OnDestroy; DeadExhausted shares the OnHeroesDead
		// handler with Dead.
		UIController.Instance.OnTapResumeButtonEvent += OnTapResumeButton;
		UIController.Instance.OnTapPauseButtonEvent += OnTapPauseButton;

		UIController.Instance.countdownPanel.OnPanelAnimationEnd += OnCountdownAnimationEnd;

		_heroes.CollidedWithStar += OnHeroesCollidedWithStar;
		_heroes.CollidedWithSpeedBooster += OnHeroesCollidedWithSpeedBooster;
		_heroes.CollidedWithObstacle += OnHeroesCollidedWithObstacle;
		_heroes.CollidedWithFinishIndicator += OnHeroesCollidedWithFinishIndicator;

		_heroes.Dead += OnHeroesDead;
		_heroes.DeadExhausted += OnHeroesDead;
		_heroes.Stopped += OnHeroesStopped;

		_heroesOpponent.Stopped += OnHeroesOpponentStopped;

		_socialController.UserDataChanged += OnUserDataChanged;
	}

	private void OnDestroy ()
	{
		UIController.Instance.OnTapResumeButtonEvent -= OnTapResumeButton;
		UIController.Instance.OnTapPauseButtonEvent -= OnTapPauseButton;

		UIController.Instance.countdownPanel.OnPanelAnimationEnd -= OnCountdownAnimationEnd;

		_heroes.CollidedWithStar -= OnHeroesCollidedWithStar;
		_heroes.CollidedWithSpeedBooster -= OnHeroesCollidedWithSpeedBooster;
		_heroes.CollidedWithObstacle -= OnHeroesCollidedWithObstacle;
		_heroes.CollidedWithFinishIndicator -= OnHeroesCollidedWithFinishIndicator;

		_heroes.Dead -= OnHeroesDead;
		_heroes.DeadExhausted -= OnHeroesDead;
		_heroes.Stopped -= OnHeroesStopped;

		_heroesOpponent.Stopped -= OnHeroesOpponentStopped;

		_socialController.UserDataChanged -= OnUserDataChanged;
	}

	public void Init ()
	{
		status = GameplayStatus.Idle;
	}

	public void Reset ()
	{
		AppData.Instance.collectedSparkCount = 0;

		// Scoring starts past the segments already on the road. With 10 road children the distance
		// is 200, so the first counted segment is index 10, and that index goes to ShowObject.
		_distance = Game.Instance.road.transform.childCount * 20;
		_distanceOpponent = Game.Instance.road.transform.childCount * 20;
		_lastRoadIndex = -1;
		_lastRoadIndexOpponent = -1;

		isHighScore = false;
		_gameTime = 0;

		// Setting -1 keeps TrySendSynchronizeEvent idle until SendSyncronizeEvent, called on a
		// collision, records a real send time.
		_lastSynchronizeSentTime = -1;

		_opponentPackages.Clear ();
		_usedEip.Clear ();

		_isFlying = false;
		_isGameOver = false;
		_isCountdownEnded = false;

		// Hides any leftover text effect at once, with zero delay.
		StartCoroutine (TextEffectsController.Instance.HideEffect (0f));
	}

	private void Update ()
	{
		_gameTime += Time.deltaTime;
		if (isMultiplayerGame) {
			// Only the newest due package is applied, and all due ones are then removed. For
			// example, with packages at 1.0, 1.2 and 3.0 and a game time of 1.5, the 1.2 package
			// is applied, 1.0 and 1.2 are dropped, and 3.0 waits.
			if (_opponentPackages.Count > 0) {
				_usedEip.Clear ();
				foreach (KeyValuePair<float,EventInfoPackage> kvpEip in _opponentPackages) {
					if (gameTime >= kvpEip.Value.gameTime) {
						_usedEip.Add (kvpEip.Key);
					}
				}
				float max = -1f;
				foreach (float dueTime in _usedEip) {
					if (dueTime >= max) {
						max = dueTime;
					}
				}
				if (max != -1f) {
					ProcessEventInfoPackage (_opponentPackages [max]);
				}

				if (_usedEip.Count > 0) {
					foreach (float dueTime in _usedEip) {
						_opponentPackages.Remove (dueTime);
					}
				}
			}

			// Crossing this z is reported through OnCollided as a FinishIndicator collision; the
			// isFinished check skips a hero that has already finished.
			float finishLineZ = finishScore * 20 - 10;

			if (!_heroes.isFinished) {
				if (_heroes.thisTransform.position.z > finishLineZ) {
					_heroes.OnCollided (new CollideHeroesEventArgs<FinishIndicator> (_heroes, Game.Instance.road.finishTransform.GetComponent<FinishIndicator> ()));
				}
			}

			// For a Fake client, the opponent's finish crossing is checked here as well.
			if (_socialController.photonClientType == PhotonClientType.Fake && !_heroesOpponent.isFinished) {
				if (_heroesOpponent.thisTransform.position.z > finishLineZ) {
					_heroesOpponent.OnCollided (new CollideHeroesEventArgs<FinishIndicator> (_heroesOpponent, Game.Instance.road.finishTransform.GetComponent<FinishIndicator> ()));
				}
			}

			TrySendSynchronizeEvent ();
		}
	}

	private void LateUpdate ()
	{
		if (_heroes.isRun) {
			// One point of score is counted per 20 units of travel. The check only fires while the
			// offset inside a segment truncates to an even number, so a frame that lands on an odd
			// offset defers the point to the next even one. For example, _distance 243.5 gives offset
			// 3, which is odd and waits, while 244.1 gives offset 4 and segment 12, which counts.
			_distance += _heroes.shear;
			int segmentOffset = (int)(_distance % 20f);
			int currentRoadIndex = (int)(_distance / 20f);
			if ((segmentOffset % 2) == 0 && currentRoadIndex != _lastRoadIndex) {
				_lastRoadIndex = currentRoadIndex;
				_heroes.score++;

				// In single player, accelerating drains life once per scored segment rather than
				// once per frame.
				if (isMultiplayerGame == false && _heroes.isAccelerating) {
					_heroes.life -= Consts.scaleHeroDownValue;
				}

				if (isMultiplayerGame) {
					// Multiplayer shows no objects past the finish segment; single player keeps
					// filling the road.
					if (_lastRoadIndex <= finishScore) {
						Game.Instance.objects.ShowObject (_lastRoadIndex);
					}
				} else {
					Game.Instance.objects.ShowObject (_lastRoadIndex);
				}
			}
		}
		// Escape doubles as the Android back key. It quits from the welcome panel and pauses from
		// the game panel.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (UIController.Instance.welcomePanel.gameObject.activeSelf) {
				Application.Quit ();
			} else if (UIController.Instance.gamePanel.gameObject.activeSelf) {
				SetPause (true);
			}
		}
		// The opponent scores by the same even-offset segment rule on its own distance, with no
		// life cost and no object spawning.
		if (_heroesOpponent.isRun) {
			_distanceOpponent += _heroesOpponent.shear;
			int segmentOffset = (int)(_distanceOpponent % 20f);
			int currentRoadIndex = (int)(_distanceOpponent / 20f);
			if ((segmentOffset % 2) == 0 && currentRoadIndex != _lastRoadIndexOpponent) {
				_lastRoadIndexOpponent = currentRoadIndex;
				_heroesOpponent.score++;
			}
		}

		// The social controller's Photon update runs once per frame, and only while the client is
		// connected.
		if (_socialController.photonClient.IsConnected) {
			_socialController.PhotonClientUpdate ();
		}
	}

	/// <summary>
	/// Status changes before the first yield, so a second start request from the countdown or ready
	/// handler no longer finds MultiPlayerCountdown. Everything else waits waitInSeconds, which
	/// OnCountdownAnimationEnd sets to the ping time, and game time restarts only after that wait.
	/// </summary>
	public IEnumerator GameStart (bool isMultiplayer, float waitInSeconds = 0)
	{
		if(isMultiplayer == false) {
			status = GameplayStatus.SinglePlayerPlay;
		} else {
			status = GameplayStatus.MultiPlayerPlay;
		}

		yield return new WaitForSeconds (waitInSeconds);

		_gameTime = 0;

		_isGameOver = false;
		isMultiplayerGame = isMultiplayer;

		AppData.Instance.gamesPlayedCount++;

		_heroes.gameObject.SetActive (true);
		_heroes.isRun = true;

		if (isMultiplayer) {
			_heroesOpponent.gameObject.SetActive (true);
			_heroesOpponent.isRun = true;

			// Places the finish marker at the z that Update tests: 2990 for a finishScore of 150.
			Game.Instance.road.finishTransform.position = new Vector3(0, 0, finishScore * 20 - 10);
			Game.Instance.road.finishTransform.gameObject.SetActive (true);

			GAController.Instance.googleAnalytics.LogEvent (new EventHitBuilder ().SetEventCategory ("Multi Player").SetEventAction ("Start Game"));
		} else {
			// The best-score marker appears only once a best score exists.
			if (AppData.Instance.bestScore > 0) {
				Game.Instance.road.bestScoreTransform.gameObject.SetActive (true);
			}

			EveryplayController.Instance.StartRecording ();

			GAController.Instance.googleAnalytics.LogEvent (new EventHitBuilder ().SetEventCategory ("Single Player").SetEventAction ("Start Game").SetEventLabel ("#").SetEventValue (AppData.Instance.gamesPlayedCount));
		}

		AppData.Instance.startTime = Time.time;
	}

	/// <summary>
	/// Returns at once if it already ran this race, since both stop handlers and the disconnect
	/// handler can call it. The best score updates in both modes. Only single player banks
	/// collected sparks and picks a SinglePlayerOver status; in multiplayer, DetermineWinner sets
	/// the status.
	/// </summary>
	public void GameOver (bool isMultiplayer)
	{
		if (_isGameOver) {
			return;
		}

		_isGameOver = true;

		_heroes.isRun = false;
		_heroes.isDefeat = false;

		bool isNewBestScore = false;
		if (AppData.Instance.bestScore < _heroes.score) {
			isNewBestScore = true;

			AppData.Instance.bestScore = _heroes.score;
		}

		if (isMultiplayer) {
			_isFlying = false;

			DetermineWinner ();

			_heroesOpponent.gameObject.SetActive (false);
			_heroesOpponent.isRun = false;
			_heroesOpponent.isDefeat = false;

			// Reads the status DetermineWinner set just above, so the analytics value is 1 for a
			// win and 0 otherwise.
			long isWin = status == GameplayStatus.MultiPlayerOverVictory ? 1 : 0;
			GAController.Instance.googleAnalytics.LogEvent (new EventHitBuilder ().SetEventCategory ("Multi Player").SetEventAction ("End Game").SetEventLabel ("IsWin").SetEventValue (isWin));
		} else {
			AppData.Instance.sparkCount += AppData.Instance.collectedSparkCount;

			if (isNewBestScore) {
				isHighScore = true;

				status = GameplayStatus.SinglePlayerOverHighScore;
			} else {
				status = GameplayStatus.SinglePlayerOver;
			}

			EveryplayController.Instance.StopRecording ();

			GAController.Instance.googleAnalytics.LogEvent (new EventHitBuilder ().SetEventCategory ("Single Player").SetEventAction ("End Game").SetEventLabel ("Score").SetEventValue (_heroes.score));
		}

		AdMobController.Instance.TryShowInterstitialAd ();
	}

	/// <summary>
	/// Status switches between SinglePlayerPlay and SinglePlayerPause in either mode; only the
	/// recording step checks isMultiplayerGame.
	/// </summary>
	public void SetPause (bool isPause)
	{
		_heroes.isRun = !isPause;
		if (_heroes.isRun) {
			status = GameplayStatus.SinglePlayerPlay;

			AkSoundEngine.PostEvent ("pause_off", Game.Instance.gameObject);
		} else {
			status = GameplayStatus.SinglePlayerPause;

			AkSoundEngine.PostEvent ("pause_on", Game.Instance.gameObject);
		}

		if (isMultiplayerGame == false) {
			if (isPause) {
				EveryplayController.Instance.PauseRecording ();
			} else {
				EveryplayController.Instance.ResumeRecording ();
			}
		}
	}

	/// <summary>
	/// Stars always restore life; sparks are counted and shown only outside the tutorial.
	/// </summary>
	private void OnHeroesCollidedWithStar (object sender, CollideHeroesEventArgs<StarObject> evt)
	{
		_heroes.life += Consts.scaleHeroUpValue;

		if (AppData.Instance.enableTutorial == false) {
			AppData.Instance.collectedSparkCount++;
			TextEffectsController.Instance.ShowEffect (AppData.Instance.collectedSparkCount.ToString (), TextEffectType.Small);
		}
	}

	private void OnHeroesCollidedWithSpeedBooster (object sender, CollideHeroesEventArgs<SpeedBoosterObject> evt)
	{
		string collidedStringType = string.Empty;
		// The as cast gives null for other booster types, and Unity's object-to-bool conversion
		// turns that into false, so each branch handles only its own subtype.
		if (evt.target as SpeedBoosterUpObject) {
			collidedStringType = SpeedBoosterUp.ShortType ();

			AppData.Instance.collectedSparkCount++;

			string speedUpValue = LocalizationController.Instance.GetTextValue ("SPEED UP");
			TextEffectsController.Instance.ShowEffect (speedUpValue, TextEffectType.Normal);
		} else if (evt.target as SpeedBoosterDownObject) {
			collidedStringType = SpeedBoosterDown.ShortType ();

			AppData.Instance.collectedSparkCount++;

			string speedDownValue = LocalizationController.Instance.GetTextValue ("SPEED DOWN");
			TextEffectsController.Instance.ShowEffect (speedDownValue, TextEffectType.Normal);
		}

		// An empty type means neither subtype matched, so nothing is sent.
		if (collidedStringType != string.Empty && isMultiplayerGame) {
			SendSyncronizeEvent ();
		}
	}

	private void OnHeroesCollidedWithObstacle (object sender, CollideHeroesEventArgs<ObstacleObject> evt)
	{
		string effectText = LocalizationController.Instance.GetTextValue ("OUCH!");
		// Range(0, 100) yields 0 to 99: 76–99 picks UH, 51–75 AH, 26–50 OH, and 0–25 keeps OUCH.
		int randomNumber = UnityEngine.Random.Range (0, 100);
		if (randomNumber > 75) {
			effectText = LocalizationController.Instance.GetTextValue ("UH!");
		} else if (randomNumber > 50) {
			effectText = LocalizationController.Instance.GetTextValue ("AH!");
		} else if (randomNumber > 25) {
			effectText = LocalizationController.Instance.GetTextValue ("OH!");
		}
		TextEffectsController.Instance.ShowEffect (effectText, TextEffectType.Normal);

		// In multiplayer, each obstacle hit sends the hero's speed and z at once, outside the
		// periodic timer.
		if (isMultiplayerGame) {
			SendSyncronizeEvent ();
		}
	}
		
	/// <summary>
	/// Shared by Dead and DeadExhausted. It only cuts acceleration and input; ending the race is
	/// left to OnHeroesStopped.
	/// </summary>
	private void OnHeroesDead ()
	{
		_heroes.isAccelerating = false;
		_heroes.InputAccess = Heroes.ACCESS_NONE;
	}

	private void OnHeroesCollidedWithFinishIndicator (object sender, CollideHeroesEventArgs<FinishIndicator> evt)
	{
		OnHeroesFinished ();
	}

	/// <summary>
	/// Records the local finish time and decides the loser if the opponent has already finished. It
	/// always sends this finish time through the Photon client.
	/// </summary>
	private void OnHeroesFinished ()
	{
		_heroes.isFinished = true;
		_heroes.finishGameTime = gameTime;
		_heroes.InputAccess = Heroes.ACCESS_NONE;
		_heroes.isAccelerating = false;
		if (_heroesOpponent.isFinished) {
			AllHeroesFinished ();
		}
		_socialController.photonClient.SendEventHeroesIsFinished (_heroes.finishGameTime);
	}

	/// <summary>
	/// Mirrors OnHeroesFinished for the remote hero but sends nothing; whichever of the two
	/// finishes second calls AllHeroesFinished.
	/// </summary>
	public void OnHeroesOpponentFinished (float finishHeroesOpponentGameTime)
	{
		_heroesOpponent.isFinished = true;
		_heroesOpponent.finishGameTime = finishHeroesOpponentGameTime;
		_heroesOpponent.isAccelerating = false;
		if (_heroes.isFinished) {
			AllHeroesFinished ();
		}
	}

	/// <summary>
	/// The later finish time loses, and a tie marks the opponent. For example, 41.0 locally against
	/// 40.2 for the opponent sets the local hero's isDefeat.
	/// </summary>
	private void AllHeroesFinished ()
	{
		if (_heroes.finishGameTime > _heroesOpponent.finishGameTime) {
			_heroes.isDefeat = true;
		} else {
			_heroesOpponent.isDefeat = true;
		}
	}

	/// <summary>
	/// In multiplayer, a hero that stops short of the line counts as finished at the current game
	/// time. The race ends only once a defeat is marked, which needs both finish times; until then
	/// the UI shows the waiting state.
	/// </summary>
	private void OnHeroesStopped ()
	{
		if (isMultiplayerGame == false) {
			GameOver (false);
		} else {
			if (_heroes.isFinished == false) {
				_heroes.isFinished = true;
				_heroes.finishGameTime = gameTime;
				_heroes.InputAccess = Heroes.ACCESS_NONE;
				if (_heroesOpponent.isFinished) {
					AllHeroesFinished ();
				}

				_socialController.photonClient.SendEventHeroesIsFinished (gameTime);
			}

			if (_heroesOpponent.isDefeat || _heroes.isDefeat) {
				GameOver (true);
			} else {
				UIController.Instance.SetAnimatorState (AnimationState.WaitingResult);
			}
		}
	}

	/// <summary>
	/// Ends the race only once a defeat has been marked on either hero.
	/// </summary>
	public void OnHeroesOpponentStopped ()
	{
		if (_heroesOpponent.isDefeat || _heroes.isDefeat) {
			GameOver (true);
		}

	}

	public void TryPrepareMPGame ()
	{
		status = GameplayStatus.MultiPlayerIdle;
	}

	public void TrySearchingOpponentMPGame ()
	{
		status = GameplayStatus.MultiPlayerSearchingOpponent;
	}

	public void OnHeroesOpponentDisconnected ()
	{
		// Acts only while no defeat is marked. The local hero finishes now and the opponent gets a
		// finish time 100 s later, so DetermineWinner sees a difference of -100 and records a win.
		if (_heroesOpponent.isDefeat == false && _heroes.isDefeat == false) {
			_heroes.isFinished = true;
			_heroes.finishGameTime = gameTime;
			_heroes.isAccelerating = false;

			_heroesOpponent.thisTransform.position = Vector3.zero;
			_heroesOpponent.isDefeat = true;
			_heroesOpponent.finishGameTime = gameTime + 100f;

			GameOver (true);
		}
	}

	/// <summary>
	/// Runs from the countdown panel's event and again from RunReadyForOpponent. It clears both
	/// match statuses and sends readiness. The race starts here only if the opponent's ready signal
	/// came first; otherwise OnHeroesOpponentReady starts it.
	/// </summary>
	private void OnCountdownAnimationEnd ()
	{
		_isCountdownEnded = true;
		_socialController.user.matchStatus = MatchStatus.Unknown;
		_socialController.opponent.matchStatus = MatchStatus.Unknown;

		_socialController.photonClient.SendEventReadyToStart ();

		if (AppData.Instance.isOpponentReady && (status == GameplayStatus.MultiPlayerCountdown)) {
			StartCoroutine (GameStart (true, _socialController.photonClient.pingTime));
		}
	}

	/// <summary>
	/// Covers the order where the countdown ended before the opponent was ready; this path starts
	/// without the ping delay.
	/// </summary>
	public void OnHeroesOpponentReady ()
	{
		AppData.Instance.isOpponentReady = true;
		if (_isCountdownEnded && status == GameplayStatus.MultiPlayerCountdown) {
			StartCoroutine (GameStart (true));
		}
	}

	public void OnHeroesOpponentGameStop ()
	{
	}

	/// <summary>
	/// A negative difference means the local hero was faster, and an exact tie goes to the room
	/// creator; the opponent always gets the opposite result.
	/// </summary>
	private void DetermineWinner()
	{
		float timeDifference = _heroes.finishGameTime - _heroesOpponent.finishGameTime;
		_socialController.user.matchStatus = (timeDifference < 0f || (timeDifference == 0f && _socialController.photonClient.isCreator)) ? MatchStatus.Win : MatchStatus.Lose;
		_socialController.opponent.matchStatus = (_socialController.user.matchStatus == MatchStatus.Win) ? MatchStatus.Lose : MatchStatus.Win;

		if (_socialController.photonClient.isOpponentConnected) {
			_socialController.photonClient.SendEventStopGame ();
		}

		// OnUserDataChanged moves the end status to its Data form once the opponent's data
		// arrives.
		_socialController.TryGetUserData (null);
		_socialController.TryGetUserData (_socialController.opponent);

		if (_socialController.user.matchStatus == MatchStatus.Win) {
			status = GameplayStatus.MultiPlayerOverVictory;

			_socialController.TryUseRewards ();

			AkSoundEngine.PostEvent ("you_win", Game.Instance.gameObject);
		} else {
			status = GameplayStatus.MultiPlayerOverDefeat;

			// Rewards are used on every win, but on a loss only against a Fake client.
			if (_socialController.photonClientType == PhotonClientType.Fake) {
				_socialController.TryUseRewards ();
			}

			AkSoundEngine.PostEvent ("you_lose", Game.Instance.gameObject);
		}
	}

	private void OnTapResumeButton (GameObject obj)
	{
		SetPause (false);
	}

	private void OnTapPauseButton (GameObject obj)
	{
		SetPause (true);
	}

	/// <summary>
	/// While searching, the opponent's data means a match was found: status goes to countdown and
	/// two timers start, resetting the game at 3.5 s and ending the countdown at 5.5 s. After a
	/// race, the same data moves Victory or Defeat to its Data form and disconnects Photon; other
	/// statuses ignore it.
	/// </summary>
	private void OnUserDataChanged (SocialUser user)
	{
		if (status == GameplayStatus.MultiPlayerSearchingOpponent) {
			if (user.Equals (_socialController.opponent)) {
				status = GameplayStatus.MultiPlayerCountdown;

				StartCoroutine (RunResetMultiplayer ());
				StartCoroutine (RunReadyForOpponent ());
			}
		} else {
			if (user.Equals (_socialController.opponent)) {
				if (status == GameplayStatus.MultiPlayerOverVictory) {
					status = GameplayStatus.MultiPlayerOverVictoryData;

					_socialController.PhotonDisconnect ();
				} else if (status == GameplayStatus.MultiPlayerOverDefeat) {
					status = GameplayStatus.MultiPlayerOverDefeatData;

					_socialController.PhotonDisconnect ();
				}
			} 
		}
	}

	private IEnumerator RunResetMultiplayer ()
	{
		yield return new WaitForSeconds (3.5f);

		Game.Instance.ResetMultiplayerGame ();

		UIController.Instance.OnCountdownMostDark ();
	}

	private IEnumerator RunReadyForOpponent ()
	{
		yield return new WaitForSeconds (5.5f);

		OnCountdownAnimationEnd ();
		// Set after the countdown end, which enables the periodic synchronize sends.
		_isFlying = true;
	}

	private float _lastSynchronizeSentTime = -1f;

	private void TrySendSynchronizeEvent ()
	{
		// Sends only while flying, after at least one earlier send, never for a Fake client, and
		// only once more than PhotonPeriodOfSynchronization has passed since the last send.
		if ((_isFlying == true) && (_lastSynchronizeSentTime != -1f) && (_socialController.photonClientType != PhotonClientType.Fake) && ((_lastSynchronizeSentTime + Consts.PhotonPeriodOfSynchronization) < gameTime)) {

			SendSyncronizeEvent ();
		} 
	}

	private void SendSyncronizeEvent ()
	{
		// This stamp is the point TrySendSynchronizeEvent measures its period from, so each send
		// restarts the period.
		_lastSynchronizeSentTime = gameTime;
		_socialController.photonClient.SendEventSynchronize (_heroes.speed, _heroes._thisTransform.position.z, gameTime);
	}

	public void ProcessEventInfoPackage (EventInfoPackage eip)
	{
		// A due package is stepped forward from its send time to now in fixed 1/180 s steps of
		// constant-acceleration motion, with acceleration recomputed from the new speed each step.
		// The result replaces the opponent's z and speed. A lag of about 0.2 s gives roughly 36
		// steps, and any remainder under one step is dropped. A future package is stored for
		// Update to apply.
		if (_gameTime >= eip.gameTime) {
			float SG_LATE_UPDATE_INTERVAL = 1f / 180f;
			float _sqrSG_LATE_UPDATE_INTERVAL = SG_LATE_UPDATE_INTERVAL * SG_LATE_UPDATE_INTERVAL;
			int _iterationsCount = (int)((_gameTime - eip.gameTime) / SG_LATE_UPDATE_INTERVAL);

			float _speed = eip.speed;
			float _z = eip.z;
			float _zAcceleration = _heroes.CalcAccelerationBySpeed (_speed);

				for (int i = 0; i < _iterationsCount; i++) {
					_z += _speed * SG_LATE_UPDATE_INTERVAL + _zAcceleration * _sqrSG_LATE_UPDATE_INTERVAL / 2;
					_speed += _zAcceleration * SG_LATE_UPDATE_INTERVAL;
					_zAcceleration = _heroes.CalcAccelerationBySpeed (_speed);
				}
				Vector3 playerPosition = _heroesOpponent.thisTransform.position;

				playerPosition.z = _z;

				_heroesOpponent.thisTransform.position = playerPosition;

				_heroesOpponent.speed = _speed;

		} else {
			_opponentPackages.Remove (eip.gameTime);
			_opponentPackages.Add (eip.gameTime, eip);
		}
	}

}

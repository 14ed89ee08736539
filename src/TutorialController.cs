/*
 * Runs the first-play tutorial as a state machine driven by score. When single-player starts with
 * the tutorial enabled, it hides every hint and subscribes to the hero's move and score events.
 * Score milestones show a hint, usually pause the hero, and set _state to the input being awaited.
 * The matching move, or a press polled in Update, resumes play. At score 35 it unsubscribes; the
 * last press clears enableTutorial and restores full input after 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// These are the values of _state. NORMAL means no wait is pending.
    /// </summary>
    public const byte NORMAL = 0;
    public const byte WAIT_INPUT_LEFT = 1;
    public const byte WAIT_INPUT_RIGHT = 2;
    public const byte WAIT_COLLECT_SPARK = 3;
    public const byte WAIT_COLLECT_SPEED_UP = 4;
    public const byte WAIT_COLLECT_SPEED_DOWN = 5;
    public const byte WAIT_INPUT_TAP = 6;

    public Transform swipeLeftTransform;
    public Transform swipeRightTransform;
    public Transform tapLeftTransform;
    public Transform tapRightTransform;
    public Transform collectSparksTransform;
    public Transform collectSpeedUpTransform;
    public Transform collectSpeedDownTransform;
    public Transform justFlyTextTransform;

    /// <summary>
    /// The current wait. It is changed by Init, by the score milestones, and by the handlers that
    /// resume play.
    /// </summary>
    private byte _state;

    void Start()
    {
        AppData.Instance.TutorialEnabled += OnTutorialEnabled;
        UIController.Instance.OnTapSinglePlayerButtonEvent += OnTapSinglePlayerButtonEvent;
        UIController.Instance.OnTapResetTutorialButtonEvent += OnTapResetTutorialButtonEvent;
    }

    void OnDestroy()
    {
        AppData.Instance.TutorialEnabled -= OnTutorialEnabled;
        UIController.Instance.OnTapSinglePlayerButtonEvent -= OnTapSinglePlayerButtonEvent;
        UIController.Instance.OnTapResetTutorialButtonEvent -= OnTapResetTutorialButtonEvent;

        // These handlers are still attached if the object is destroyed mid-tutorial. Removing a
        // handler that is not attached has no effect on a C# event.
        Game.Instance.heroes.InputMovedLeft -= OnInputMoveLeft;
        Game.Instance.heroes.InputMovedRight -= OnInputMoveRight;
        Game.Instance.heroes.ScoreChanged -= OnScoreChanged;
    }

    #region Internal methods

    public void Init()
    {
        _state = NORMAL;
    }
    #endregion

    #region Listeners

    private void OnTutorialEnabled()
    {
        Game.Instance.ResetGame();
        UIController.Instance.Reset();
        UIController.Instance.ShowWelcomePanel();
        // InputAccess values used in this class: ACCESS_NONE between steps and during tap waits,
        // ACCESS_RIGHT while waiting for the right move, ACCESS_LEFT for the left move, and
        // ACCESS_ALL once the tutorial ends.
        Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
    }

    private void OnTapSinglePlayerButtonEvent(GameObject button)
    {
        // When the tutorial is off, the hints stay as they are and no tutorial handlers are
        // attached.
        if (AppData.Instance.enableTutorial)
        {
            swipeLeftTransform.gameObject.SetActive(false);
            swipeRightTransform.gameObject.SetActive(false);
            tapLeftTransform.gameObject.SetActive(false);
            tapRightTransform.gameObject.SetActive(false);
            collectSparksTransform.gameObject.SetActive(false);
            collectSpeedUpTransform.gameObject.SetActive(false);
            collectSpeedDownTransform.gameObject.SetActive(false);
            justFlyTextTransform.gameObject.SetActive(false);

            // A tutorial run left before its end is still subscribed, so the handlers are removed
            // before they are added again.
            Game.Instance.heroes.InputMovedLeft -= OnInputMoveLeft;
            Game.Instance.heroes.InputMovedRight -= OnInputMoveRight;
            Game.Instance.heroes.ScoreChanged -= OnScoreChanged;
            Game.Instance.heroes.InputMovedLeft += OnInputMoveLeft;
            Game.Instance.heroes.InputMovedRight += OnInputMoveRight;
            Game.Instance.heroes.ScoreChanged += OnScoreChanged;
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;


            AkSoundEngine.PostEvent("tutorial_start", Game.Instance.gameObject);
        }
    }

    private void OnTapResetTutorialButtonEvent(GameObject go)
    {
        AppData.Instance.enableTutorial = true;
    }

    private void OnInputMoveLeft()
    {
        // Moves made in any other state are ignored, so stray moves do not resume play or change
        // state.
        if (_state == TutorialController.WAIT_INPUT_LEFT)
        {
            Game.Instance.heroes.isRun = true;
            Game.Instance.heroes.Pause(false);
            tapLeftTransform.gameObject.SetActive(false);
            swipeLeftTransform.gameObject.SetActive(false);
            // Input is locked again after the expected move, until the next milestone opens it.
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.NORMAL;
        }
    }

    private void OnInputMoveRight()
    {
        if (_state == TutorialController.WAIT_INPUT_RIGHT)
        {
            Game.Instance.heroes.isRun = true;
            Game.Instance.heroes.Pause(false);
            swipeRightTransform.gameObject.SetActive(false);
            tapRightTransform.gameObject.SetActive(false);
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.NORMAL;
        }
    }

    private void OnScoreChanged()
    {
        int score = Game.Instance.heroes.score;
        // The score milestones are checked for exact values: 1, 5, 7, 10, 16, 22, 28 and 35. Any
        // other score does nothing.
        if (score == 1)
        {
            // At score 1 the hero keeps running while the hint shows. It is paused at 5 only if
            // the move has not come yet.
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_RIGHT;
            if (AppData.Instance.controlType == UserControlType.Tap)
            {
                tapRightTransform.gameObject.SetActive(true);
            }
            else
            {
                swipeRightTransform.gameObject.SetActive(true);
            }
            _state = TutorialController.WAIT_INPUT_RIGHT;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
        else if (score == 5)
        {
            // For example, if the right move comes at score 3, _state is NORMAL by score 5 and the
            // hero is not paused.
            if (_state == TutorialController.WAIT_INPUT_RIGHT)
            {
                Game.Instance.heroes.isRun = false;
                Game.Instance.heroes.Pause(true);
            }
        }
        else if (score == 7)
        {
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_LEFT;
            if (AppData.Instance.controlType == UserControlType.Tap)
            {
                tapLeftTransform.gameObject.SetActive(true);
            }
            else
            {
                swipeLeftTransform.gameObject.SetActive(true);
            }
            _state = TutorialController.WAIT_INPUT_LEFT;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
        else if (score == 10)
        {
            // This works like score 5, giving the player from score 7 to 10 to make the left move.
            if (_state == TutorialController.WAIT_INPUT_LEFT)
            {
                Game.Instance.heroes.isRun = false;
                Game.Instance.heroes.Pause(true);
            }
        }
        else if (score == 16)
        {
            // From here on, each milestone pauses the hero at once and waits for a press in
            // Update.
            collectSparksTransform.gameObject.SetActive(true);
            Game.Instance.heroes.isRun = false;
            Game.Instance.heroes.Pause(true);
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.WAIT_COLLECT_SPARK;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
        else if (score == 22)
        {
            collectSpeedUpTransform.gameObject.SetActive(true);
            Game.Instance.heroes.isRun = false;
            Game.Instance.heroes.Pause(true);
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.WAIT_COLLECT_SPEED_UP;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
        else if (score == 28)
        {
            collectSpeedDownTransform.gameObject.SetActive(true);
            Game.Instance.heroes.isRun = false;
            Game.Instance.heroes.Pause(true);
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.WAIT_COLLECT_SPEED_DOWN;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
        else if (score == 35)
        {
            justFlyTextTransform.gameObject.SetActive(true);
            Game.Instance.heroes.isRun = false;
            Game.Instance.heroes.Pause(true);
            Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
            _state = TutorialController.WAIT_INPUT_TAP;
            // Unsubscribing stops later score changes in normal play from hitting the milestones
            // again. OnTapSinglePlayerButtonEvent subscribes again on the next tutorial run.
            Game.Instance.heroes.InputMovedLeft -= OnInputMoveLeft;
            Game.Instance.heroes.InputMovedRight -= OnInputMoveRight;
            Game.Instance.heroes.ScoreChanged -= OnScoreChanged;

            AkSoundEngine.PostEvent("tutorial_freeze", Game.Instance.gameObject);
        }
    }

    void Update()
    {
        if (_state == TutorialController.WAIT_INPUT_TAP)
        {
            // This fires on a primary mouse press, which Unity also reports for the first touch by
            // default.
            if (Input.GetMouseButtonDown(0))
            {
                justFlyTextTransform.gameObject.SetActive(false);
                Game.Instance.heroes.isRun = true;
                Game.Instance.heroes.Pause(false);
                _state = TutorialController.NORMAL;
                // InputAccess stays ACCESS_NONE for 0.1 s before EnableHeroesAccess sets it to ACCESS_ALL.
                StartCoroutine(EnableHeroesAccess(0.1f));

                // With the flag cleared, later single-player taps skip tutorial setup until the
                // reset button sets it again.
                AppData.Instance.enableTutorial = false;
                UIController.Instance.SetAnimatorState(AnimationState.GameSinglePlayer);


                AkSoundEngine.PostEvent("single_player_start", Game.Instance.gameObject);
            }
        }
        else if (_state == TutorialController.WAIT_COLLECT_SPARK)
        {
            if (Input.GetMouseButtonDown(0))
            {
                collectSparksTransform.gameObject.SetActive(false);
                Game.Instance.heroes.isRun = true;
                Game.Instance.heroes.Pause(false);
                // Unlike the final step, resuming after a collect hint keeps input locked.
                Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
                _state = TutorialController.NORMAL;

                AkSoundEngine.PostEvent("tutorial_run", Game.Instance.gameObject);
            }
        }
        else if (_state == TutorialController.WAIT_COLLECT_SPEED_UP)
        {
            if (Input.GetMouseButtonDown(0))
            {
                collectSpeedUpTransform.gameObject.SetActive(false);
                Game.Instance.heroes.isRun = true;
                Game.Instance.heroes.Pause(false);
                Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
                _state = TutorialController.NORMAL;

                AkSoundEngine.PostEvent("tutorial_run", Game.Instance.gameObject);
            }
        }
        else if (_state == TutorialController.WAIT_COLLECT_SPEED_DOWN)
        {
            if (Input.GetMouseButtonDown(0))
            {
                collectSpeedDownTransform.gameObject.SetActive(false);
                Game.Instance.heroes.isRun = true;
                Game.Instance.heroes.Pause(false);
                Game.Instance.heroes.InputAccess = Heroes.ACCESS_NONE;
                _state = TutorialController.NORMAL;

                AkSoundEngine.PostEvent("tutorial_run", Game.Instance.gameObject);
            }
        }
    }

    /// <summary>
    /// Sets InputAccess to ACCESS_ALL, the value this class uses once the tutorial is over.
    /// </summary>
    private IEnumerator EnableHeroesAccess(float waitInSeconds = 0.01f)
    {
        // The caller has already resumed the hero, so input opens only after this delay.
        yield return new WaitForSeconds(waitInSeconds);
        Game.Instance.heroes.InputAccess = Heroes.ACCESS_ALL;
    }
    #endregion
}

/*
 * Drives single-player mode end to end through the GameTest harness: each test starts the game,
 * taps named buttons, steps the engine and checks the rendered text from Look(), the Log and
 * shared singletons. Tests write PlayerPrefs before calling Start() so the saved tutorial flag,
 * energy or control type take effect. Until moves play forward to a given score, so each steering
 * tap happens at a fixed point in the run and the later spark and booster checks depend on that
 * timing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayerTests : GameTest
{
    /// <summary>
    /// Steps the engine one frame at a time until the hero score reaches the target. It stops after
    /// 6000 steps so a run that never gets there cannot hang, and the caller's next assertion then
    /// fails.
    /// </summary>
    void Until(int score)
    {
        for (int i = 0; i < 6000 && game.heroes.score < score; i++) Engine.Step();
    }

    /// <summary>
    /// Saves the tutorial flag as 0, so the next Start() enters normal play instead of the
    /// GameSinglePlayerTutorial state.
    /// </summary>
    void SkipTutorial()
    {
        PlayerPrefs.SetInt("enableTutorialKey", 0);
        PlayerPrefs.Save();
    }

    [Fact]
    public void RunScoresCollectsBoostsCrashesAndKeepsTheBestScoreMarkedOnTheRoad()
    {
        SkipTutorial();
        Start();
        Tap("SinglePlayerButton");
        Heroes heroes = game.heroes;
        Assert.Equal(AnimationState.GameSinglePlayer, player.AnimState);
        // Entering a run is expected to cost one energy, leaving 9 of the 10 that the welcome
        // screen starts with.
        Assert.Equal(9, EnergyController.Instance.energy);
        // At least one obstacle must already be placed more than 50 units ahead of the heroes when
        // the run begins.
        Assert.Contains(game.objects.GetComponentsInChildren<ObstacleObject>(), o => o.transform.position.z > heroes.transform.position.z + 50);

        Until(7);
        // Touch(true) is a right-side tap; after one second the pair's roll is expected to be
        // between 40 and 50 degrees.
        player.Touch(true);
        player.Wait(1);
        Assert.InRange(heroes.transform.eulerAngles.z, 40f, 50f);
        Until(10);
        // Life is sampled at score 10 so the spark collected by score 12 can be shown to raise it.
        float life = heroes.life;
        Until(12);
        Assert.Equal(1, AppData.Instance.collectedSparkCount);
        Assert.True(heroes.life > life);
        Assert.EndsWith("PAUSE | 1", Look());

        // Each pair is a score at which to steer and the side to tap, so the heroes reach three
        // more sparks and the speed booster by score 78.
        foreach (var (score, right) in new[] { (37, false), (42, true), (50, true), (58, true) })
        {
            Until(score);
            player.Touch(right);
        }
        Until(78);
        Assert.Equal(4, AppData.Instance.collectedSparkCount);
        Assert.True(heroes.boosterSpeedUp > 0);
        Assert.True(game.mainCamera.boostersVignette.speedBoosterUp.gameObject.activeSelf);
        Assert.EndsWith("PAUSE | SPEED UP", Look());

        // Runs until the highscore defeat state, again capped at 6000 steps. The defeat screen
        // first shows zeros and reaches the real values within the next two seconds.
        for (int i = 0; i < 6000 && player.AnimState != AnimationState.DefeatSinglePlayerHighscore; i++) Engine.Step();
        int best = heroes.score;
        Assert.Contains("NEW HIGH SCORE! | SCORE | 0 | BEST SCORE | 0 | SPARKS | 0", Look());
        player.Wait(2);
        Assert.Contains($"NEW HIGH SCORE! | SCORE | {best} | BEST SCORE | {best} | SPARKS | 4 |", Look());
        Assert.True(Log.Contains("Sound event: impact"), Log);

        // Setting controlTypeKey to 1 before restarting switches steering to swipes; Swipe(false)
        // below must roll the pair the other way, to between 310 and 320 degrees.
        PlayerPrefs.SetInt("controlTypeKey", 1);
        PlayerPrefs.Save();
        Start();
        Assert.Contains($"BEST SCORE | {best} | SPARKS | 4 | 9/10", Look());
        // The best-score marker is hidden on the welcome screen and placed at best times 20 along
        // z once a run starts; a best of 80 would put it at z 1600.
        Assert.False(game.road.bestScoreTransform.gameObject.activeSelf);
        Tap("SinglePlayerButton");
        Assert.True(game.road.bestScoreTransform.gameObject.activeSelf);
        Assert.Equal(best * 20f, game.road.bestScoreTransform.position.z);
        player.Swipe(false);
        player.Wait(1);
        Assert.InRange(game.heroes.transform.eulerAngles.z, 310f, 320f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseFreezesTheRunResumeGoesOnAndExitEndsTheRound()
    {
        SkipTutorial();
        Start();
        Tap("SinglePlayerButton");
        // Thirty seconds of play is expected to end in a crash with a positive best score, which
        // the pause screen must then show.
        player.Wait(30);
        int best = AppData.Instance.bestScore;
        Assert.True(best > 0);
        Tap("DefeatRestartButton");
        player.Wait(1);

        Tap("PauseButton");
        Assert.Equal(AnimationState.WelcomePause, player.AnimState);
        Assert.Contains($"WelcomePanel: RESUME | EXIT | BEST SCORE | {best} |", Look());
        // The hero position is captured while paused; it must not change during a one-second wait
        // and must increase after resuming.
        float z = game.heroes.transform.position.z;
        player.Wait(1);
        Assert.Equal(z, game.heroes.transform.position.z);

        Tap("ResumeButton");
        Assert.Equal(AnimationState.GameSinglePlayer, player.AnimState);
        player.Wait(0.5f);
        Assert.True(game.heroes.transform.position.z > z);

        player.Key(KeyCode.Escape);
        Assert.Equal(AnimationState.WelcomePause, player.AnimState);
        Tap("ExitButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);
        Assert.Contains("WelcomePanel: PLAY | RACE", Look());
        Assert.False(game.heroes.gameObject.activeSelf);
        Assert.Equal(0, game.heroes.score);
        // Two runs were started, so energy drops from 10 to 8, and exiting through pause does not
        // give it back.
        Assert.Equal(8, EnergyController.Instance.energy);
        Assert.True(Log.Contains("Sound event: pause_exit"), Log);
    }

    [Fact]
    public void DefeatScreenDoublesSparksSharesRestartsAndGoesBack()
    {
        SkipTutorial();
        // Energy starts at 2, so the first run and one restart use it all and the final restart is
        // refused.
        PlayerPrefs.SetInt("energyKey", 2);
        PlayerPrefs.Save();
        Start();
        Tap("SinglePlayerButton");
        Until(7);
        player.Touch(true);
        player.Wait(30);
        Assert.Equal(AnimationState.DefeatSinglePlayerHighscore, player.AnimState);
        int score = game.heroes.score;
        // After the crash sparkCount is 2. Doubling after the video ad brings it to 4, while the
        // share message still reports the round's 2 sparks.
        Assert.Equal(2, AppData.Instance.sparkCount);

        Tap("DefeatDoubleSparksButton");
        player.Wait(1);
        Assert.Contains("Ad: video shown", Log);
        Assert.Contains("SPARKS | 4 |", Look());
        Assert.Equal(4, AppData.Instance.sparkCount);
        Tap("DefeatShareButton");
        Assert.Contains($"Everyplay: the sharing screen opens for the recorded video (score {score}, sparks 2)", Log);
        Tap("DefeatEveryplayButton");
        Assert.Contains("Everyplay: the video community screen opens", Log);

        Tap("DefeatRestartButton");
        Assert.Equal(AnimationState.GameSinglePlayer, player.AnimState);
        Assert.Equal(0, EnergyController.Instance.energy);
        // With energy at 0, a restart from this defeat screen must leave both the state and the
        // energy unchanged.
        player.Wait(60);
        AnimationState defeat = player.AnimState;
        Assert.Contains("DefeatPanel: GAME OVER", Look());
        Tap("DefeatRestartButton");
        Assert.Equal(defeat, player.AnimState);
        Assert.Equal(0, EnergyController.Instance.energy);

        Tap("DefeatBackButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);
        Assert.Contains($"BEST SCORE | {AppData.Instance.bestScore} | SPARKS | {AppData.Instance.sparkCount} | 0/10", Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TutorialLeadsThroughItsLayoutAndHintsThenSwitchesItselfOff()
    {
        // There is no SkipTutorial call here. After the first entry is left through pause and
        // exit, the next entry is expected to be in the tutorial state.
        Start();
        Tap("TutorialButton");
        Assert.Contains("TutorialPanel: HOW TO PLAY | Turn the pair", Look());
        Tap("TutorialBackButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);

        Tap("SinglePlayerButton");
        player.Key(KeyCode.Escape);
        Tap("ExitButton");
        Tap("SinglePlayerButton");
        Assert.Equal(AnimationState.GameSinglePlayerTutorial, player.AnimState);
        // The tutorial's object layout is checked by the prefix of its hash rather than object by
        // object.
        Assert.StartsWith(";;;;;o-6/1;;;;;o-6/0;;;;;;s-2/0;;;;;;u-1/0;;;;;;d-1/0;;;;;;;;;;", game.objects.hash);
        string[] hints =
        {
            "Tap the right side to turn right.", "Tap the left side to turn left.", "Fly into the spark to collect it. Tap to go on.",
            "The green booster speeds you up. Tap to go on.", "The red booster slows you down. Tap to go on.", "You are ready! Tap to fly."
        };
        // Each hint is expected after four seconds and is dismissed by a tap; only the hint that
        // mentions the right side is tapped on the right.
        foreach (string hint in hints)
        {
            player.Wait(4);
            Assert.EndsWith("PAUSE | " + hint, Look());
            player.Touch(hint.Contains("right"));
            Assert.DoesNotContain(hint, Look());
        }
        Assert.Equal(AnimationState.GameSinglePlayer, player.AnimState);
        // Counts the log lines that mention tutorial_freeze; seven are expected across the hint
        // sequence.
        Assert.Equal(7, Log.Split('\n').Count(line => line.Contains("tutorial_freeze")));

        Start();
        // Finishing the tutorial clears enableTutorial, and this survives a restart.
        // ResetTutorialButton sets it again, so the next run is a tutorial.
        Assert.False(AppData.Instance.enableTutorial);
        Tap("TutorialButton");
        Tap("ResetTutorialButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);
        Tap("SinglePlayerButton");
        Assert.Equal(AnimationState.GameSinglePlayerTutorial, player.AnimState);
    }
}

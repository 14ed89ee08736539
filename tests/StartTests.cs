/*
 * Checks that a fresh start shows the welcome screen with zero best score and sparks and full
 * 10/10 energy, logs the start sound, and leaves gameplay idle.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheWelcomeScreenWithBestScoreAndSparks()
    {
        Start();

        Assert.Equal(AnimationState.Welcome, player.AnimState);
        string look = Look();
        Assert.Contains("WelcomePanel: PLAY | RACE", look);
        Assert.Contains("BEST SCORE | 0 | SPARKS | 0 | 10/10", look);
        Assert.True(Log.Contains("Sound event: game_start"), Log);
        Assert.Equal(GameplayStatus.Idle, GameplayController.Instance.status);
        Assert.Empty(Engine.Exceptions);
    }
}

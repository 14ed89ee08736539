/*
 * Drives the game's meta features through the UI and checks the visible result and the log:
 * energy, the shop and store, options, the about panel, the rate prompt, sound and ads. Each test
 * seeds saved prefs with Seed or PlayerPrefs, calls Start to boot the game, then uses Tap,
 * player.Wait, player.Key and player.Touch to act. It checks what the screen shows with Look,
 * checks the log with Log, and reads game state through player, scene, game and singletons such as
 * AppData.Instance. Prefs are written and saved before Start, because the game reads them only at
 * boot. Calling Start a second time is how a test checks that a choice survived a restart.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MetaTests : GameTest
{
    /// <summary>
    /// Writes one integer pref and saves it at once, so the next Start reads the value.
    /// </summary>
    static void Seed(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    [Fact]
    public void EnergyIsSpentRefilledByTimeBoughtWithSparksAndGivenForAnAd()
    {
        Seed("sparkCountKey", 500);
        Seed("energyKey", 3);
        // Marks the last energy tick 755.5 seconds ago in round-trip ("R") format, so the game has
        // time-based refills to add at boot.
        PlayerPrefs.SetString("lastEnergyDateKey", DateTime.UtcNow.AddSeconds(-755.5).ToString("R"));
        PlayerPrefs.Save();
        Start();
        // Three seeded units plus two refills earned over the elapsed time make 5/10, and the
        // countdown shows the unfinished part of the next interval.
        Assert.Contains("5/10 | NEXT ENERGY IN: 03:5", Look());

        // The free-energy ad fills energy to the 10/10 cap once the video is logged as shown.
        Tap("FreeEnergyButton");
        player.Wait(1);
        Assert.Contains("Ad: video shown", Log);
        Assert.Contains("| 10/10 | + ENERGY", Look());

        // Starting a single-player run costs one unit, so leaving the run through pause and exit
        // shows 9/10 with a fresh countdown.
        Tap("SinglePlayerButton");
        player.Key(KeyCode.Escape);
        Tap("ExitButton");
        Assert.Contains("9/10 | NEXT ENERGY IN: 05:2", Look());

        Tap("EnergyButton");
        Assert.Contains("STORE | REFILL ENERGY | 20 SPARKS", Look());
        // A refill costs 20 sparks: 500 − 20 = 480, and energy returns to 10/10.
        Tap("ShopRefillEnergyButton");
        Tap("ShopBackButton");
        Assert.Contains("SPARKS | 480 | 10/10 | + ENERGY", Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShopSellsItemsForSparksAndThroughTheStoreAndTheWorldTakesTheirColours()
    {
        Seed("sparkCountKey", 300);
        Start();
        Tap("ShopButton");
        // With 300 sparks this road is too dear, and the shop says so instead of buying it.
        Tap("RoadMaterial_12");
        Assert.Contains("Not enough sparks.", Look());

        // The colour scheme and the hero together cost 250 of the 300 sparks, which leaves the 50
        // checked below.
        Tap("ColorSchemeMenuItemButton");
        Tap("ColorSchemeMaterial_2");
        Assert.Contains("You bought a new color scheme!", Look());
        Tap("HeroMenuItemButton");
        Tap("HeroMaterial_2");
        Assert.Contains("SPARKS | 50 |", Look());

        Tap("RoadMenuItemButton");
        // Store items cost money, and without NextPurchasePaid the stub purchase fails with the
        // generic error text.
        Tap("ShopRoadItemButton2");
        Assert.Contains("Something went wrong.", Look());
        // NextPurchasePaid makes the next store purchase succeed, so road 1 turns to IN USE and
        // the listed prices stay as they were.
        UnityPurchasing.NextPurchasePaid = true;
        Tap("ShopRoadItemButton1");
        Assert.Contains("ROADS | COLORS | HEROES | STORE | IN USE | $0.99 | OWNED | 20 |", Look());
        Tap("ShopBackButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);

        // The bought scheme's colour must show on the UI glow material and on the first road tile.
        // Obstacle tint and hero explosion tint are also checked against fixed values.
        Color scheme = new Color(0.2901961f, 0.105882354f, 0.8f);
        Assert.Equal(scheme, scene.ui.bigButtonMaterial.GetColor("_GlowColor"));
        Assert.Equal(scheme, scene.game.road.roadGroups[0].GetChild(0).GetComponent<Renderer>().material.color);
        Assert.Equal(new Color(0.827451f, 0f, 0f), scene.game.objects.obstacles[0].GetComponent<ObstacleObject>().material.GetColor("_TintColor"));
        Assert.Equal(new Color(0.023529412f, 0.91764706f, 0.8784314f, 0.54901963f), game.heroes.heroes[0].explosionMaterial.GetColor("_TintColor"));

        // A restart must still show the spark balance, the owned road and the owned hero, which
        // proves the purchases were saved.
        Start();
        Tap("ShopButton");
        Assert.Contains("SPARKS | 50 | ROADS | COLORS | HEROES | STORE | IN USE | $0.99 | OWNED | 20 |", Look());
        Tap("HeroMenuItemButton");
        Assert.Contains("STORE | $0.99 | $0.99 | OWNED | IN USE | 300 |", Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OptionsChooseSteeringAndLanguageAndKeepThem()
    {
        Start();
        Tap("OptionsButton");
        Tap("OptionsSwipeControlButton");
        Tap("OptionsItalianButton");
        Assert.Contains("OptionsPanel: OPZIONI", Look());
        Tap("OptionsRussianButton");
        Tap("OptionsBackButton");
        Assert.Contains("WelcomePanel: ИГРАТЬ | ГОНКА", Look());

        Start();
        Assert.Contains("WelcomePanel: ИГРАТЬ | ГОНКА", Look());
        Assert.Equal(UserControlType.Swipe, AppData.Instance.controlType);
        Tap("OptionsButton");
        Tap("OptionsTapControlButton");
        Tap("OptionsEnglishButton");
        Tap("OptionsBackButton");
        Assert.Contains("WelcomePanel: PLAY | RACE", Look());
        Assert.Equal(UserControlType.Tap, AppData.Instance.controlType);
    }

    [Fact]
    public void AboutShowsTheVersionAndOpensTheLinks()
    {
        Start();
        Tap("AboutButton");
        Assert.Contains("AboutPanel: ABOUT | VERSION | 1.2 |", Look());
        Tap("AboutWebSiteButton");
        Tap("AboutFacebookButton");
        Tap("AboutTwitterButton");
        Assert.Contains("Open URL: http://www.games.example/moregames/?", Log);
        Assert.Contains("Open URL: http://facebook.com/examplestudio", Log);
        Assert.Contains("Open URL: http://twitter.com/examplestudio", Log);
        Tap("AboutBackButton");
        Assert.Equal(AnimationState.Welcome, player.AnimState);
    }

    [Fact]
    public void RatingIsOfferedAfterFiveGamesAndThreeMinutesPutOffOrRatedOnce()
    {
        // Tutorial off and four games already played, so the next game is the fifth.
        Seed("enableTutorialKey", 0);
        Seed("gamesPlayedCountKey", 4);
        // First launch is set four minutes back, so the time condition for the rate prompt is
        // already met at boot.
        PlayerPrefs.SetString("firstLaunchKey", DateTime.UtcNow.AddMinutes(-4).ToString("R"));
        PlayerPrefs.Save();
        // Plays one run until defeat, taps back and returns the screen state reached, which is
        // either the rate prompt or the welcome screen.
        Func<AnimationState> playAndGoBack = () =>
        {
            Tap("SinglePlayerButton");
            player.Wait(20);
            Tap("DefeatBackButton");
            return player.AnimState;
        };

        Start();
        Assert.Equal(AnimationState.RateApp, playAndGoBack());
        Assert.Contains("RateAppPanel: Do you like the game? Please rate it! | RATE | LATER | NO, THANKS", Look());
        // Putting the prompt off with LATER means the very next game goes straight back to the
        // welcome screen.
        Tap("RateAppBackButton");
        Assert.Equal(AnimationState.Welcome, playAndGoBack());

        // Setting the remind date four minutes back makes the postponed prompt due again after the
        // restart.
        PlayerPrefs.SetString("rateAppRemindDateKey", DateTime.UtcNow.AddMinutes(-4).ToString("R"));
        PlayerPrefs.Save();
        Start();
        Assert.Equal(AnimationState.RateApp, playAndGoBack());
        // Rating opens the store page, and afterwards the prompt never comes back, as the
        // following game shows.
        Tap("RateAppButton");
        Assert.Contains("Open URL: http://play.google.com/store/apps/details?id=com.example.game", Log);
        Assert.Equal(AnimationState.Welcome, player.AnimState);
        Assert.Equal(AnimationState.Welcome, playAndGoBack());
    }

    [Fact]
    public void SoundFollowsPlayGoesQuietForAnAdAndTheSoundButtonIsKept()
    {
        Start();
        Tap("SinglePlayerButton");
        // Waits between touches during the run. Only the first Touch call passes true.
        float[] waits = { 2, 2, 3, 3, 3, 3 };
        for (int i = 0; i < waits.Length; i++)
        {
            player.Wait(waits[i]);
            player.Touch(i == 0);
        }
        player.Wait(40);
        // The sound events must have fired in this order over the run: UI click, spark pickup,
        // speed up, speed down, impact.
        Assert.Matches("(?s)button_ui.*spark_collect.*speed_up.*speed_down_in.*impact", Log);
        Tap("DefeatDoubleSparksButton");
        // The rewarded ad is wrapped by mute_on and mute_off with nothing logged in between.
        // Carriage returns are stripped so the check works on any line ending.
        Assert.Contains("Sound event: mute_on\nAd: video shown (rewardedVideo)\nSound event: mute_off", Log.Replace("\r", ""));
        Tap("DefeatBackButton");

        // Muted means the latest mute_on in the log comes after the latest mute_off.
        Func<bool> muted = () => Log.LastIndexOf("mute_on") > Log.LastIndexOf("mute_off");
        Func<float> music = () => MusicController.Instance.GetComponentInChildren<AudioSource>().volume;
        Assert.True(music() > 0.4f);
        Tap("SoundButton");
        Assert.True(muted());

        // After a restart the muted state is restored from prefs: the music volume stays near zero
        // until the sound button is tapped again.
        Start();
        player.Wait(5);
        Assert.True(muted());
        Assert.True(music() < 0.01f);
        Tap("SoundButton");
        player.Wait(5);
        Assert.False(muted());
        Assert.True(music() > 0.4f);
        Assert.True(SoundController.Instance.enableSounds);
    }

    [Fact]
    public void DefeatShareButtonSendsTheRunsScoreMessageWithAScreenshot()
    {
        Seed("enableTutorialKey", 0);
        Start();
        Tap("SinglePlayerButton");
        player.Wait(25);
        // Reads the run's score from the defeat screen so the share text can be checked against
        // that same number.
        string score = Regex.Match(Look(), @"\| SCORE \| (\d+) \|").Groups[1].Value;
        Tap("DefeatShareButton");
        player.Wait(0.1f);
        Assert.Contains("Everyplay: the sharing screen opens", Log);
        // The share message must carry that score, a download link and a screenshot.
        Assert.Matches("Share: \"I arrived to discover " + score + " miles .* Can you beat me\\? http://www.game-downloads.example/get/[^\"]*\" with a screenshot", Log);
    }

    [Fact]
    public void AdsShowABannerInPlayAnInterstitialAfterFiveGamesAndNoneOnceRemoved()
    {
        Seed("enableTutorialKey", 0);
        Start();
        Tap("SinglePlayerButton");
        Assert.Contains("Ad: banner shown at the bottom", Log);
        player.Wait(25);
        Assert.Contains("Ad: banner hidden", Log);
        // Games 2 to 5 are started with restart, and before each restart no interstitial may have
        // been shown yet.
        for (int game = 2; game <= 5; game++)
        {
            Assert.DoesNotContain("interstitial", Log);
            Tap("DefeatRestartButton");
            player.Wait(25);
        }
        // Exactly one interstitial appears, after the fifth game ends.
        Assert.Single(Regex.Matches(Log, "Ad: interstitial shown"));

        Tap("DefeatBackButton");
        Tap("ShopButton");
        Tap("CurrencyMenuItemButton");
        // A paid spark purchase from the store removes ads, so the count of shown banners must not
        // grow on the next run.
        UnityPurchasing.NextPurchasePaid = true;
        Tap("ShopBuySparks800Button");
        Tap("ShopBackButton");
        int banners = Regex.Matches(Log, "banner shown").Count;
        Tap("SinglePlayerButton");
        player.Wait(25);
        Assert.Equal(banners, Regex.Matches(Log, "banner shown").Count);
        Assert.Equal(AnimationState.DefeatSinglePlayer, player.AnimState);
    }
}

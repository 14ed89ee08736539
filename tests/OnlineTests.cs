/*
 * Supplies the online test base and the end-to-end online flows. SignIn chooses the stubbed
 * account through an environment variable, boots the game and connects, which leaves the player in
 * the lobby. BackendPath points at the JSON file in the test's data folder that serves as the
 * backend, so tests can read saved ratings and names from it. The tests cover sign-in and logout,
 * a full race against the fake opponent with its rating change, and the leaderboard built from two
 * accounts.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public abstract class OnlineTest : GameTest
{
    /// <summary>
    /// Sets the account before Start so the login stub picks it up. The one-second wait lets the
    /// sign-in chain reach the lobby.
    /// </summary>
    protected void SignIn(string account = "Ann Lee")
    {
        Environment.SetEnvironmentVariable("GAME_FB_USER", account);
        Start();
        Tap("MultiPlayerButton");
        Tap("ConnectButton");
        player.Wait(1);
    }

    protected string BackendPath
    {
        get { return Path.Combine(dataFolder, "backend.json"); }
    }
}

public class OnlineTests : OnlineTest
{
    [Fact]
    public void SignInOpensTheLobbyWithNameAndRatingOrReturnsToSignIn()
    {
        Start();
        Tap("MultiPlayerButton");
        Tap("ConnectButton");
        player.Wait(1);
        // With no account set, the connect attempt fails and the auth screen stays.
        Assert.Equal(AnimationState.Auth, player.AnimState);

        Environment.SetEnvironmentVariable("GAME_FB_USER", "Ann Lee");
        Tap("ConnectButton");
        Assert.Equal(AnimationState.Loading, player.AnimState);
        player.Wait(1);
        Assert.Contains("LobbyPanel: Ann L. | 1000 | VS", Look());
        // The new display name is saved in the backend with its "#" tag.
        Assert.Contains("\"DisplayName\": \"Ann Lee #", File.ReadAllText(BackendPath));

        // The session survives leaving the lobby: opening multiplayer again goes straight back to
        // the lobby.
        Tap("LobbyBackButton");
        Tap("MultiPlayerButton");
        player.Wait(1);
        Assert.Equal(AnimationState.Lobby, player.AnimState);

        // After logout, opening multiplayer shows the auth screen again.
        Tap("AuthLogoutButton");
        Assert.Equal(AnimationState.Auth, player.AnimState);
        Tap("AuthBackButton");
        Tap("MultiPlayerButton");
        Assert.Equal(AnimationState.Auth, player.AnimState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RaceAgainstTheFakeOpponentEndsWithTheRatingChangeCounted()
    {
        SignIn();
        Tap("StartMatchButton");
        Assert.Equal(AnimationState.LobbySearchingOpponent, player.AnimState);
        // Cancelling the search gives back the energy that starting it took, so the display shows
        // 10/10 again.
        Tap("LobbyCancelButton");
        player.Wait(0.5f);
        Assert.Contains("| 10/10 |", Look());

        Tap("StartMatchButton");
        player.Wait(2);
        string countdown = Look();
        Assert.Equal(AnimationState.LobbyCountdown, player.AnimState);
        // Both sides show rating 1000, and the player's energy has dropped to 9/10 for the match.
        Assert.Matches(@"Ann L\. \| 1000 \| VS \| \w+ [A-Z]\. \| 1000 \| 9/10", countdown);
        // Marking the opponent ready still leaves the countdown running until its time is up.
        GameplayController.Instance.OnHeroesOpponentReady();
        player.Wait(3);
        Assert.Equal(AnimationState.LobbyCountdown, player.AnimState);
        Assert.True(AppData.Instance.isOpponentReady);

        player.Wait(5);
        Assert.Equal(AnimationState.GameMultiPlayer, player.AnimState);
        Assert.Contains("Sound event: multi_player_start", Log);
        player.Wait(70);
        // An unplayed run ends in defeat: the player loses 25 (1000 → 975), the opponent gains 25,
        // and the new rating is written to the backend.
        Assert.Matches(@"DEFEAT \| RATING \| -25 \| Ann L\. \| 975 \| \w+ [A-Z]\. \| 1025 \|", Look());
        Assert.Contains("\"Rating\": 975", File.ReadAllText(BackendPath));

        Tap("MPResultShareButton");
        Assert.Contains("Facebook share link", Log);
        Tap("MPResultCloseButton");
        Assert.Contains("LobbyPanel: Ann L. | 975 | VS | ... ... | --- | START MATCH", Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeaderboardShowsPlayersOfTwoRunsWithTheirRatings()
    {
        SignIn();
        Tap("StartMatchButton");
        // A lost race leaves the first account at 975 before the second account signs in at 1000.
        player.Wait(80);
        Assert.Equal(AnimationState.LobbyResultDefeatData, player.AnimState);

        SignIn("Bob Stone");
        Tap("LeaderboardButton");
        Assert.Contains("LeaderboardPanel: LEADERBOARD | LOADING | BACK", Look());
        player.Wait(1);
        // Rows are ordered by rating, and each shows the first name and the last-name initial.
        Assert.Contains("LeaderboardPanel: LEADERBOARD | 1 | Bob | S. | 1000 | 2 | Ann | L. | 975 | BACK", Look());

        Tap("LeaderboardBackButton");
        Assert.Equal(AnimationState.Lobby, player.AnimState);
        Assert.Empty(Engine.Exceptions);
    }
}

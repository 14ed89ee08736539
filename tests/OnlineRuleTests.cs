/*
 * Checks the online rules in isolation: the login chain, user data kept in the local backend file,
 * opponent sync packages, race results, room joining and matchmaking, the fake opponent client,
 * the leaderboard and name handling. RoomClient stands in for the network client by recording
 * outgoing operations instead of sending them, so a test can feed events and responses straight
 * into OnEvent and OnOperationResponse. EditAccount and ReadOnlyData read and write the backend
 * JSON at BackendPath, and an edit takes effect at the next SignIn. Race and FinishHeroes move a
 * signed-in player into a multiplayer run and across its finish line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;
using PhotonPlayer = ExitGames.Client.Photon.LoadBalancing.Player;

public class OnlineRuleTests : OnlineTest
{
    /// <summary>Places itself in a room and keeps the operations it is asked to send.</summary>
    class RoomClient : PhotonBaseClient
    {
        /// <summary>
        /// Every raised event in call order, as (code, content), so tests can index the first echo
        /// and the ping that follows it.
        /// </summary>
        public readonly List<(byte code, object content)> sent = new List<(byte, object)>();
        public readonly List<string> filters = new List<string>();
        public RoomOptions created;

        /// <summary>
        /// Puts the client straight into a room without any network round trip.
        /// </summary>
        public void Enter(Room room) { CurrentRoom = room; }
        public override bool OpRaiseEvent(byte code, object content, bool reliable, RaiseEventOptions options) { sent.Add((code, content)); return true; }
        public override bool OpJoinRandomRoom(Hashtable expected, byte maxPlayers, MatchmakingMode mode, TypedLobby lobby, string filter) { filters.Add(filter); return true; }
        public override bool OpCreateRoom(string name, RoomOptions options, TypedLobby lobby) { created = options; return true; }
    }

    static EventData Raised(byte code, Hashtable content)
    {
        EventData data = new EventData { Code = code };
        // Join and Leave events are built with null content, so the custom-content parameter is
        // left out entirely.
        if (content != null) data.Parameters[ParameterCode.CustomEventContent] = content;
        return data;
    }

    static OperationResponse Response(byte code, short returnCode)
    {
        return new OperationResponse { OperationCode = code, ReturnCode = returnCode };
    }

    /// <summary>
    /// Loads the backend file, lets the caller change the first account in place, and writes the
    /// whole file back.
    /// </summary>
    void EditAccount(Action<JsonObject> change)
    {
        JsonNode root = JsonNode.Parse(File.ReadAllText(BackendPath));
        change(root["Accounts"][0].AsObject());
        File.WriteAllText(BackendPath, root.ToJsonString());
    }

    /// <summary>
    /// Returns one read-only value of the first account as a string. The backend stores ratings as
    /// strings such as "1300".
    /// </summary>
    string ReadOnlyData(string key)
    {
        return (string)JsonNode.Parse(File.ReadAllText(BackendPath))["Accounts"][0]["ReadOnlyData"][key];
    }

    /// <summary>
    /// Starts a match and waits long enough for the countdown to end and the multiplayer run to
    /// begin.
    /// </summary>
    void Race()
    {
        Tap("StartMatchButton");
        player.Wait(7);
        Assert.Equal(AnimationState.GameMultiPlayer, player.AnimState);
    }

    void FinishHeroes()
    {
        Vector3 position = game.heroes.transform.position;
        // Score counts one point per 20 units, so finishScore × 20 + 50 puts the heroes 50 units
        // past the finish. For a finishScore of 250 that is z = 5050.
        position.z = GameplayController.Instance.finishScore * 20 + 50;
        game.heroes.transform.position = position;
        Engine.Step();
        Assert.True(game.heroes.isFinished);
    }

    [Fact]
    public void LoginChainReachesTheBackendAndTheRealtimeTokenOrFails()
    {
        Start();
        SocialController social = SocialController.Instance;
        int failures = 0, successes = 0;
        social.LoginFailed += () => failures++;
        social.LoginSuccessful += () => successes++;

        // No user has signed in yet, so both the data fetch and Login report failure. Login fails
        // before the first wait returns.
        social.TryGetUserData();
        player.Wait(0.1f);
        Assert.Equal(1, failures);
        social.Login();
        Assert.Equal(2, failures);

        // The environment variable chooses the account that the login stub signs in.
        Environment.SetEnvironmentVariable("GAME_FB_USER", "Ann Lee");
        social.Login();
        player.Wait(0.2f);
        SocialUser user = social.user;
        Assert.Equal((2, 1), (failures, successes));
        // The display name is the user's name, then " #", then the first four characters of the
        // PlayFab id.
        Assert.Equal("Ann Lee #" + user.playFabID.Substring(0, 4), social.displayName);
        // A new user starts at rating 1000, gaining 25 for a win and losing 25 for a loss.
        Assert.Equal((1000, 25, -25), (user.rating, user.winPart, user.losePart));
        Assert.Equal("Player#" + user.userID, social.photonClient.NickName);
        Assert.Equal(user.playFabID, social.photonClient.AuthValues.AuthParameters["username"]);
        Assert.False(string.IsNullOrEmpty(social.photonClient.AuthValues.AuthParameters["token"]));
    }

    [Fact]
    public void UserDataIsReadBackAndResetWhenAPartIsMissing()
    {
        SignIn();
        // Clears the display name, sets custom rating data, and adds a second account P1 that
        // holds only a Rating.
        EditAccount(account =>
        {
            account["DisplayName"] = null;
            account["ReadOnlyData"] = new JsonObject { ["Rating"] = "1300", ["WinPart"] = "30", ["LosePart"] = "-20" };
            account.Parent.AsArray().Add(new JsonObject { ["PlayFabId"] = "P1", ["ReadOnlyData"] = new JsonObject { ["Rating"] = "1100" } });
        });
        SignIn();
        SocialUser user = SocialController.Instance.user;
        Assert.Equal((1300, 30, -20), (user.rating, user.winPart, user.losePart));
        Assert.Contains("Ann L. | 1300 | VS", Look());
        Assert.Equal("1300", ReadOnlyData("Rating"));
        Assert.StartsWith("Ann Lee #", SocialController.Instance.displayName);

        // Fetching the opponent P1, whose data is incomplete, must leave the player's own stored
        // rating as it is.
        SocialController.Instance.TryGetUserData(new FacebookOpponent { playFabID = "P1" });
        player.Wait(0.1f);
        Assert.Equal("1300", ReadOnlyData("Rating"));

        // Once a single part is missing from the player's own data, the next sign-in resets all
        // three values to their defaults.
        EditAccount(account => account["ReadOnlyData"].AsObject().Remove("LosePart"));
        SignIn();
        Assert.Equal(("1000", "25", "-25"), (ReadOnlyData("Rating"), ReadOnlyData("WinPart"), ReadOnlyData("LosePart")));
    }

    [Fact]
    public void OpponentPackagesApplyInTimeOrderTheNewestDueOneWinning()
    {
        Start();
        GameplayController gameplay = GameplayController.Instance;
        Transform opponent = game.heroesOpponent.transform;
        gameplay.isMultiplayerGame = true;
        float now = gameplay.gameTime;

        // A package stamped with the current game time is applied as it is: position 500 and speed
        // 30.
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now, 30f, 500f));
        Assert.Equal((500f, 30f), (opponent.position.z, game.heroesOpponent.speed));
        // A package 0.5 s old is moved forward by its age: 500 + 30 × 0.5 = 515, which is why the
        // position sits just above 515.
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now - 0.5f, 30f, 500f));
        Assert.InRange(opponent.position.z, 515.5f, 516f);

        // These three packages are in the future, so nothing moves until they are due. The two at
        // +0.002 are due together, and the one sent later (7000) wins over the earlier one (5000).
        // The +0.001 package (6000) is older in time and is passed over.
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now + 0.002f, 20f, 5000f));
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now + 0.002f, 20f, 7000f));
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now + 0.001f, 10f, 6000f));
        gameplay.ProcessEventInfoPackage(new EventInfoPackage(now + 0.5f, 40f, 9000f));
        Assert.InRange(opponent.position.z, 515.5f, 516f);
        Engine.Step();
        Assert.InRange(opponent.position.z, 7000f, 7001f);
        // The +0.5 package becomes due after half a second and sets 9000.
        player.Wait(0.5f);
        Assert.InRange(opponent.position.z, 9000f, 9001f);
    }

    [Fact]
    public void RaceGoesToTheCreatorOnATieAndToThePlayerOnADisconnect()
    {
        SignIn();
        GameplayController gameplay = GameplayController.Instance;
        // When both finish at the same game time, the room creator is counted the winner, and the
        // win raises the stored rating from 1000 to 1025.
        Race();
        FinishHeroes();
        Assert.True(game.heroesOpponent.isDefeat);
        Assert.Equal(game.heroes.finishGameTime, game.heroesOpponent.finishGameTime);
        player.Wait(3);
        Assert.Equal(GameplayStatus.MultiPlayerOverVictoryData, gameplay.status);
        Assert.Equal("1025", ReadOnlyData("Rating"));

        Tap("MPResultCloseButton");
        Race();
        // As the non-creator, the same tie counts as a defeat.
        SocialController.Instance.photonClient.isCreator = false;
        FinishHeroes();
        player.Wait(3);
        Assert.Equal(GameplayStatus.MultiPlayerOverDefeatData, gameplay.status);

        Tap("MPResultCloseButton");
        Race();
        // Here the opponent crosses the finish first and the player then crashes, which ends in a
        // defeat.
        Vector3 position = game.heroesOpponent.transform.position;
        position.z = gameplay.finishScore * 20 + 50;
        game.heroesOpponent.transform.position = position;
        Engine.Step();
        game.heroes.life = -1;
        player.Wait(4);
        Assert.Equal(GameplayStatus.MultiPlayerOverDefeatData, gameplay.status);

        Tap("MPResultCloseButton");
        Race();
        // A Leave event from the other player ends the race at once as a victory and marks the
        // match won.
        new RoomClient().OnEvent(Raised(EventCode.Leave, null));
        Assert.Equal(GameplayStatus.MultiPlayerOverVictory, gameplay.status);
        Assert.Equal(MatchStatus.Win, SocialController.Instance.user.matchStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void JoinOfASecondPlayerFindsTheOpponentAndPingsItByEcho()
    {
        Start();
        // A hash of the first three layout slots, which the joining side must take over from the
        // room properties.
        string hash = string.Join(";", game.objects.hash.Split(';').Take(3));
        Room room = new Room();
        room.CustomProperties[PhotonBaseClient.PropKeyHash] = hash;
        room.CustomProperties[PhotonBaseClient.PropKeyDistance] = 250;
        room.Players[1] = new PhotonPlayer(1, true);
        room.Players[2] = new PhotonPlayer(2, false);
        room.Players[2].CustomProperties[PhotonBaseClient.PropKeyUserId] = "fb2";
        room.Players[2].CustomProperties[PhotonBaseClient.PropKeyPlayfabId] = "pf2";
        RoomClient client = new RoomClient();
        client.Enter(room);
        OpponentFoundEventArgs found = null;
        client.OpponentFound += (sender, e) => found = e;

        // A Join event in a two-player room raises OpponentFound with the second player's ids. It
        // also copies the room's hash and distance into the game, closes the room and sends an
        // echo first.
        client.OnEvent(Raised(EventCode.Join, null));
        Assert.Equal(("fb2", "pf2"), (found.userID, found.playFabID));
        Assert.Equal((hash, 250), (game.objects.hash, GameplayController.Instance.finishScore));
        Assert.False(room.IsOpen);
        Assert.Equal(PhotonBaseClient.EventCodeEcho, client.sent[0].code);

        Hashtable echo = (Hashtable)client.sent[0].content;
        // An incoming echo is answered with a ping that carries the same content.
        client.OnEvent(Raised(PhotonBaseClient.EventCodeEcho, echo));
        Assert.Equal((PhotonBaseClient.EventCodePing, (object)echo), client.sent[1]);
        player.Wait(1);
        // The ping comes back after one second, and pingTime is half that round trip, about 0.5 s.
        client.OnEvent(Raised(PhotonBaseClient.EventCodePing, echo));
        Assert.InRange(client.pingTime, 0.49f, 0.51f);

        // A finish event carries the opponent's game time, and that time is stored as the
        // opponent's finish time.
        client.OnEvent(Raised(PhotonBaseClient.EventCodeFinish, new Hashtable { [PhotonBaseClient.PropKeyGameTime] = 12f }));
        Assert.True(game.heroesOpponent.isFinished);
        Assert.Equal(12f, game.heroesOpponent.finishGameTime);
    }

    [Fact]
    public void RandomJoinsWidenTheRatingWindowThenARoomIsCreatedWithTheRatingsDistance()
    {
        Start();
        SocialUser user = SocialController.Instance.user;
        (user.userID, user.playFabID, user.rating) = ("fb1", "pf1", 4000);
        RoomClient client = new RoomClient();
        bool notFound = false, gameCreated = false;
        client.GameNotFound += (sender, e) => notFound = true;
        client.GameCreated += (sender, e) => gameCreated = true;

        // Joining the lobby publishes the player's PlayFab id in the local player's properties.
        client.OnOperationResponse(Response(OperationCode.JoinLobby, 0));
        Assert.Equal("pf1", client.LocalPlayer.CustomProperties[PhotonBaseClient.PropKeyPlayfabId]);
        for (int i = 0; i < 5; i++)
        {
            client.OnOperationResponse(Response(OperationCode.JoinRandomGame, ErrorCode.NoRandomMatchFound));
        }
        // Starting at rating 4000, each failed random join widens the window by 300 on both sides,
        // and the upper bound is capped at 5000: 3700–4300, then 3400–4600, up to 2500–5000.
        Assert.Equal(new[] { "C0 >= 3700 AND C0 <= 4300", "C0 >= 3400 AND C0 <= 4600", "C0 >= 3100 AND C0 <= 4900", "C0 >= 2800 AND C0 <= 5000", "C0 >= 2500 AND C0 <= 5000" }, client.filters);
        Assert.Equal((byte)2, client.created.MaxPlayers);
        // After the fifth failure a two-player room is created, and its distance (300 at this
        // rating) is also set as the finish score.
        Assert.Equal(300, client.created.CustomRoomProperties[PhotonBaseClient.PropKeyDistance]);
        Assert.Equal(300, GameplayController.Instance.finishScore);

        // When the creator joins its own room alone, only GameCreated is raised and no echo is
        // sent.
        client.OnOperationResponse(Response(OperationCode.CreateGame, 0));
        Room room = new Room();
        room.Players[1] = new PhotonPlayer(1, true);
        client.Enter(room);
        client.OnEvent(Raised(EventCode.Join, null));
        Assert.True(gameCreated);
        Assert.Empty(client.sent);

        // A full server ends the search with GameNotFound.
        client.OnOperationResponse(Response(OperationCode.JoinRandomGame, ErrorCode.ServerFull));
        Assert.True(notFound);
    }

    [Fact]
    public void FakeClientFindsItsOpponentOnceAndReportsItsFinishOnce()
    {
        Start();
        SocialController.Instance.user.rating = 2500;
        PhotonFakeClient fake = new PhotonFakeClient();
        int found = 0;
        fake.OpponentFound += (sender, e) => found++;
        // Disconnecting right after connecting puts the fake client straight into Over.
        fake.TryConnect();
        fake.TryDisconnect();
        Assert.Equal(FakeState.Over, fake.state);

        fake.TryConnect();
        Assert.Equal((FakeState.Init, true), (fake.state, fake.isCreator));
        // Two Service ticks take it from Init to OpponentFound, raising the event only once. At
        // rating 2500 the distance is 250.
        fake.Service();
        fake.Service();
        Assert.Equal((1, FakeState.OpponentFound), (found, fake.state));
        Assert.Equal(250, GameplayController.Instance.finishScore);

        fake.SendEventReadyToStart();
        Assert.Equal(FakeState.ReadyToStart, fake.state);
        Assert.True(AppData.Instance.isOpponentReady);
        // Only the first finish report counts: the state becomes Over, and the second time of 6 s
        // is ignored.
        fake.SendEventHeroesIsFinished(5f);
        fake.SendEventHeroesIsFinished(6f);
        Assert.Equal((FakeState.Over, 5f), (fake.state, game.heroesOpponent.finishGameTime));
    }

    /// <summary>
    /// Feeds a display name through LeaderboardUser and returns the first and last names it takes
    /// from it.
    /// </summary>
    static (string, string) Names(string displayName)
    {
        LeaderboardUser user = new LeaderboardUser();
        user.UpdateData(new LeaderboardUserData { displayName = displayName });
        return (user.firstName, user.lastName);
    }

    [Fact]
    public void PlacesAroundAPlayerJustOutsideTheTopTenAreListedOnce()
    {
        SignIn();
        JsonNode root = JsonNode.Parse(File.ReadAllText(BackendPath));
        JsonArray accounts = root["Accounts"].AsArray();
        // The player has 975 and eleven other accounts have 1000, so the player is twelfth, just
        // outside the top ten.
        accounts[0]["Statistics"]["Rating"] = 975;
        for (int i = 0; i < 11; i++)
        {
            accounts.Add(new JsonObject { ["PlayFabId"] = "P" + i, ["DisplayName"] = "Player " + i, ["Statistics"] = new JsonObject { ["Rating"] = 1000 } });
        }
        File.WriteAllText(BackendPath, root.ToJsonString());

        SignIn();
        Tap("LeaderboardButton");
        player.Wait(1);
        // Positions must run 1 to 12 with no gaps or repeats, even though the player's own entry
        // is fetched separately from the top ten.
        Assert.Equal(Enumerable.Range(1, 12), LeaderboardController.Instance.leaders.Select(leader => leader.position));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeaderboardRowsFollowARefreshThatShrinksAndOneThatGrows()
    {
        SignIn();
        Tap("LeaderboardButton");
        player.Wait(1);
        LeaderboardController leaderboard = LeaderboardController.Instance;
        // Clears the board, adds rows with the given ratings and positions, runs the account-info
        // update, and returns the "position:rating" pairs read back from the screen.
        string Refresh(params int[] ratings)
        {
            leaderboard.Clear();
            for (int i = 0; i < ratings.Length; i++)
            {
                leaderboard.AddLeaderboardUserData(new LeaderboardUserData { statValue = ratings[i], position = i + 1 });
            }
            leaderboard.LedearboardUpdateAccountInfo(new Dictionary<string, UserFacebookInfo>());
            player.Wait(0.1f);
            return string.Join(" ", Regex.Matches(Look(), @"\| (\d+) \| \.\.\. \| \.\.\. \| (\d+)").Select(m => m.Groups[1] + ":" + m.Groups[2]));
        }
        Assert.Equal("1:1300 2:1200 3:1100", Refresh(1300, 1200, 1100));
        // A shorter refresh must remove the third row, and the longer one after it must bring it
        // back.
        Assert.Equal("1:1250 2:1150", Refresh(1250, 1150));
        Assert.Equal("1:1400 2:1300 3:1200", Refresh(1400, 1300, 1200));
    }

    [Fact]
    public void LeaderboardUserTakesNamesFromTheDisplayNameWithoutItsTag()
    {
        // The "#" tag is cut off. The last word becomes the last name and everything before it the
        // first name.
        Assert.Equal(("Ann Marie", "Lee"), Names("Ann Marie Lee #12"));
        // A single word before the tag becomes the last name, with an empty first name.
        Assert.Equal(("", "Ann"), Names("Ann #12"));
        Assert.Equal(("Bob", "Stone"), Names("Bob Stone"));
        Assert.Equal(("Ann", "Lee"), Names("Ann Lee "));
        // A lone word with no tag gives two empty names.
        Assert.Equal(("", ""), Names("Solo"));

        LeaderboardUser user = new LeaderboardUser();
        user.UpdateData(new LeaderboardUserData { displayName = "Ann #12" });
        // Facebook data replaces the names taken from the display name and sets the user id.
        user.UpdateFacebookData(new UserFacebookInfo { FacebookId = "fb1", FullName = "Ann Marie Lee" });
        Assert.Equal(("Ann Marie", "Lee", "fb1"), (user.firstName, user.lastName, user.userID));
    }

    [Fact]
    public void SocialUserNamesAndActualRating()
    {
        SocialUser user = new SocialUser { firstName = "Alexandra", lastName = "Montgomery-Smith", rating = 1000, winPart = 25, losePart = -20 };
        // The full name keeps only the part of the last name before the hyphen. The short name is
        // the first name plus an initial.
        Assert.Equal(("Alexandra Montgomery", "Alexandra M."), (user.name, user.shortName));
        user.lastName = string.Empty;
        Assert.Equal("Alexandra", user.name);

        // actualRating adds winPart on a win (1000 + 25 = 1025) and losePart on a loss (1000 − 20
        // = 980).
        Assert.Equal(1000, user.actualRating);
        user.matchStatus = MatchStatus.Win;
        Assert.Equal(1025, user.actualRating);
        user.matchStatus = MatchStatus.Lose;
        Assert.Equal(980, user.actualRating);
    }
}

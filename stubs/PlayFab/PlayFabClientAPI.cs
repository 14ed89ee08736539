// Stand-in for the PlayFab client API (PlayFab.PlayFabClientAPI): answers from the backend stand-in's records, with no
// network: each request is worked at once and answered from the client's update two frames later (a round trip of 1/30 s),
// as the game, which shows a screen and then hears the answer on it, expects of the real client.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private const string Rating = "Rating";
        private const string WinPart = "WinPart";
        private const string LosePart = "LosePart";

        /// <summary>The token is one the Facebook stand-in issued; CreateAccount makes an unknown player.</summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Facebook.Unity.FacebookAccount facebook = Facebook.Unity.FB.AccountForToken(request.AccessToken);
            if (facebook == null)
            {
                Fail(errorCallback, "Invalid Facebook access token");
                return;
            }

            BackendAccount account = Backend.Accounts.FirstOrDefault(a => a.FacebookId == facebook.Id);
            bool created = account == null;
            if (created)
            {
                if (request.CreateAccount != true)
                {
                    Fail(errorCallback, "User not found");
                    return;
                }
                account = Backend.Create("facebook:" + facebook.Id);
                account.FacebookId = facebook.Id;
                account.FullName = facebook.FullName;
                Backend.Save();
            }
            Backend.Player = account;
            Answer(resultCallback, new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (string.IsNullOrEmpty(request.CustomId))
            {
                Fail(errorCallback, "CustomId is required");
                return;
            }

            BackendAccount account = Backend.Accounts.FirstOrDefault(a => a.CustomId == request.CustomId);
            bool created = account == null;
            if (created)
            {
                if (request.CreateAccount != true)
                {
                    Fail(errorCallback, "User not found");
                    return;
                }
                account = Backend.Create("custom:" + request.CustomId);
                account.CustomId = request.CustomId;
                Backend.Save();
            }
            Backend.Player = account;
            Answer(resultCallback, new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created });
        }

        /// <summary>Links the Facebook account behind the token to the logged-in player.</summary>
        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;

            Facebook.Unity.FacebookAccount facebook = Facebook.Unity.FB.AccountForToken(request.AccessToken);
            if (facebook == null)
            {
                Fail(errorCallback, "Invalid Facebook access token");
                return;
            }
            if (Backend.Accounts.Any(a => a != player && a.FacebookId == facebook.Id))
            {
                Fail(errorCallback, "This Facebook account is linked to another player");
                return;
            }
            player.FacebookId = facebook.Id;
            player.FullName = facebook.FullName;
            Backend.Save();
            Answer(resultCallback, new LinkFacebookAccountResult());
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;
            // PhotonApplicationId is ignored, and the token is a fresh random string.
            string token = "photon-" + Guid.NewGuid().ToString("N");
            Answer(resultCallback, new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = token });
        }

        /// <summary>The account named by PlayFabId, or the logged-in player's when it is empty.</summary>
        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;
            BackendAccount account = string.IsNullOrEmpty(request.PlayFabId) ? player : Backend.Find(request.PlayFabId);
            if (account == null)
            {
                Fail(errorCallback, "Account not found: " + request.PlayFabId);
                return;
            }
            Answer(resultCallback, new GetAccountInfoResult { AccountInfo = new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } } });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;
            // Any name is stored, null and duplicates included, while PlayFab requires 3 to 25
            // characters and a name no other player of the title uses.
            player.DisplayName = request.DisplayName;
            Backend.Save();
            Answer(resultCallback, new UpdateUserTitleDisplayNameResult { DisplayName = player.DisplayName });
        }

        /// <summary>Read-only data of the account named by PlayFabId (the logged-in player when empty); an unknown id has none.</summary>
        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;
            BackendAccount account = string.IsNullOrEmpty(request.PlayFabId) ? player : Backend.Find(request.PlayFabId);
            Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            if (account != null)
            {
                foreach (KeyValuePair<string, string> pair in account.ReadOnlyData)
                {
                    if (request.Keys == null || request.Keys.Contains(pair.Key)) data[pair.Key] = new UserDataRecord { Value = pair.Value };
                }
            }
            Answer(resultCallback, new GetUserDataResult { Data = data });
        }

        /// <summary>MaxResultsCount places from StartPosition (0 is the top) of the statistic, highest first.</summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (LoggedIn(errorCallback) == null) return;
            List<PlayerLeaderboardEntry> board = Ranking(request.StatisticName);
            // No upper limit applies here, while PlayFab does not allow more than 100 results.
            int count = request.MaxResultsCount ?? 10;
            List<PlayerLeaderboardEntry> page = board.Skip(Math.Max(0, request.StartPosition)).Take(count).ToList();
            Answer(resultCallback, new GetLeaderboardResult { Leaderboard = page });
        }

        /// <summary>MaxResultsCount places with the logged-in player in the middle where the board allows; none when the player has no value.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;
            List<PlayerLeaderboardEntry> board = Ranking(request.StatisticName);
            int count = request.MaxResultsCount ?? 10;
            int index = board.FindIndex(e => e.PlayFabId == player.PlayFabId);
            List<PlayerLeaderboardEntry> page = new List<PlayerLeaderboardEntry>();
            if (index >= 0)
            {
                int start = Math.Max(0, Math.Min(index - count / 2, board.Count - count));
                page = board.Skip(start).Take(count).ToList();
            }
            Answer(resultCallback, new GetLeaderboardAroundPlayerResult { Leaderboard = page });
        }

        /// <summary>
        /// The cloud scripts the game names, working on the logged-in player's records. The revision
        /// options are ignored.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            BackendAccount player = LoggedIn(errorCallback);
            if (player == null) return;

            JsonElement args = request.FunctionParameter == null ? default(JsonElement) : JsonSerializer.SerializeToElement(request.FunctionParameter);
            object answer;
            switch (request.FunctionName)
            {
                case "RatingReset":
                    player.ReadOnlyData[WinPart] = "25";
                    player.ReadOnlyData[LosePart] = "-25";
                    SetRating(player, 1000);
                    Backend.Save();
                    answer = new Dictionary<string, int> { { Rating, 1000 }, { WinPart, 25 }, { LosePart, -25 } };
                    break;

                case "CalcRatingWithFakeOpponent":
                    answer = new Dictionary<string, int> { { "opponentRating", RatingOf(player) } };
                    break;

                case "CalcRating":
                    {
                        BackendAccount opponent = Backend.Find(Arg(args, "opponentPlayfabId"));
                        if (opponent == null)
                        {
                            Fail(errorCallback, "CalcRating: unknown opponent " + Arg(args, "opponentPlayfabId"));
                            return;
                        }
                        answer = new Dictionary<string, int> { { "opponentRating", RatingOf(opponent) } };
                    }
                    break;

                case "UseRewardsWithFakeOpponent":
                case "UseRewards":
                    {
                        // UseRewards is only called on a win, so it always adds WinPart.
                        bool win = request.FunctionName == "UseRewards" || string.Equals(Arg(args, "isUserWin"), "true", StringComparison.OrdinalIgnoreCase);
                        int rating = RatingOf(player) + (win ? DataInt(player, WinPart, 25) : DataInt(player, LosePart, -25));
                        SetRating(player, rating);
                        Backend.Save();
                        answer = new Dictionary<string, int> { { Rating, rating } };
                    }
                    break;

                case "GetAccountInfoByIDs":
                    {
                        Dictionary<string, UserFacebookInfo> infos = new Dictionary<string, UserFacebookInfo>();
                        foreach (string id in (Arg(args, "ids") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                        {
                            BackendAccount account = Backend.Find(id);
                            if (account != null && !string.IsNullOrEmpty(account.FacebookId) && !string.IsNullOrEmpty(account.FullName))
                            {
                                infos[id] = new UserFacebookInfo { FacebookId = account.FacebookId, FullName = account.FullName };
                            }
                        }
                        answer = new Dictionary<string, Dictionary<string, UserFacebookInfo>> { { "returnValue", infos } };
                    }
                    break;

                default:
                    Fail(errorCallback, "Unknown cloud script function: " + request.FunctionName);
                    return;
            }

            // FunctionResult is a JSON string here, whereas the PlayFab SDK hands over the parsed
            // JSON value; Logs is always empty, and GeneratePlayStreamEvent is ignored.
            Answer(resultCallback, new ExecuteCloudScriptResult
            {
                FunctionName = request.FunctionName,
                Logs = new List<LogStatement>(),
                FunctionResult = JsonSerializer.Serialize(answer),
            });
        }

        private static BackendAccount LoggedIn(Action<PlayFabError> errorCallback)
        {
            BackendAccount player = Backend.Player;
            // Not being logged in comes back through errorCallback with the other answers, whereas
            // the PlayFab SDK throws at once from the call.
            if (player == null) Fail(errorCallback, "Not logged in");
            return player;
        }

        private static void Fail(Action<PlayFabError> errorCallback, string message)
        {
            Answer(errorCallback, new PlayFabError(message));
        }

        private static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

        static PlayFabClientAPI()
        {
            UnityEngine.Engine.FrameEnd += DeliverAnswers;
            UnityEngine.Engine.SceneReset += answers.Clear;
        }

        private static void Answer<T>(Action<T> callback, T result)
        {
            if (callback != null) answers.Add(new KeyValuePair<int, Action>(UnityEngine.Time.frameCount, () => callback(result)));
        }

        /// <summary>The answers to the requests made two frames ago or earlier, in the order they were asked.</summary>
        private static void DeliverAnswers()
        {
            int asked = UnityEngine.Time.frameCount - 2;
            List<KeyValuePair<int, Action>> due = answers.FindAll(a => a.Key <= asked);
            answers.RemoveAll(a => a.Key <= asked);
            foreach (KeyValuePair<int, Action> answer in due)
            {
                try { answer.Value(); }
                catch (Exception e) { UnityEngine.Engine.Report(e); }
            }
        }

        private static string Arg(JsonElement args, string name)
        {
            JsonElement value;
            if (args.ValueKind != JsonValueKind.Object || !args.TryGetProperty(name, out value)) return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        private static int DataInt(BackendAccount account, string key, int fallback)
        {
            string text;
            int value;
            return account.ReadOnlyData.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>The read-only Rating; 1000 (a reset's value) when there is none.</summary>
        private static int RatingOf(BackendAccount account)
        {
            return DataInt(account, Rating, 1000);
        }

        private static void SetRating(BackendAccount account, int rating)
        {
            account.ReadOnlyData[Rating] = rating.ToString(CultureInfo.InvariantCulture);
            account.Statistics[Rating] = rating;
        }

        /// <summary>Everyone with a value for the statistic, highest first; Position counts from 1.</summary>
        private static List<PlayerLeaderboardEntry> Ranking(string statistic)
        {
            string name = statistic ?? string.Empty;
            // Position i + 1 counts from 1, whereas PlayFab counts leaderboard positions from 0.
            // OrderByDescending is stable, so equal values keep the order of the backend file.
            return Backend.Accounts
                .Where(a => a.Statistics.ContainsKey(name))
                .OrderByDescending(a => a.Statistics[name])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[name], Position = i + 1 })
                .ToList();
        }
    }
}

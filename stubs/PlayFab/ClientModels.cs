// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels), with the fields the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Each model here carries only the properties listed, while the PlayFab SDK's models have
    /// more, such as LoginResult's SessionTicket and ExecuteCloudScriptResult's Error, so reading
    /// or setting any other member does not compile against these classes.
    /// </summary>
    public class LoginWithFacebookRequest { public string TitleId { get; set; } public bool? CreateAccount { get; set; } public string AccessToken { get; set; } }
    public class LoginWithCustomIDRequest { public string TitleId { get; set; } public bool? CreateAccount { get; set; } public string CustomId { get; set; } }
    public class LoginResult { public string PlayFabId { get; set; } public bool NewlyCreated { get; set; } }

    public class LinkFacebookAccountRequest { public string AccessToken { get; set; } }
    public class LinkFacebookAccountResult { }

    public class GetPhotonAuthenticationTokenRequest { public string PhotonApplicationId { get; set; } }
    public class GetPhotonAuthenticationTokenResult { public string PhotonCustomAuthenticationToken { get; set; } }

    public class GetAccountInfoRequest { public string PlayFabId { get; set; } }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo { get; set; } }
    public class UserAccountInfo { public UserTitleInfo TitleInfo { get; set; } }
    public class UserTitleInfo { public string DisplayName { get; set; } }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName { get; set; } }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName { get; set; } }

    public class GetUserDataRequest { public string PlayFabId { get; set; } public List<string> Keys { get; set; } }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data { get; set; } }
    public class UserDataRecord { public string Value { get; set; } }

    public class GetLeaderboardRequest { public string StatisticName { get; set; } public int StartPosition { get; set; } public int? MaxResultsCount { get; set; } }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard { get; set; } }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName { get; set; } public int? MaxResultsCount { get; set; } }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard { get; set; } }

    /// <summary>Position counts places from 1.</summary>
    public class PlayerLeaderboardEntry { public string PlayFabId { get; set; } public string DisplayName { get; set; } public int StatValue { get; set; } public int Position { get; set; } }

    public enum CloudScriptRevisionOption { Live, Latest, Specific }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName { get; set; }
        public object FunctionParameter { get; set; }
        public CloudScriptRevisionOption? RevisionSelection { get; set; }
        public int? SpecificRevision { get; set; }
        public bool? GeneratePlayStreamEvent { get; set; }
    }

    /// <summary>FunctionResult is the answer as a JSON string.</summary>
    public class ExecuteCloudScriptResult { public string FunctionName { get; set; } public List<LogStatement> Logs { get; set; } public object FunctionResult { get; set; } }
    public class LogStatement { public string Level { get; set; } public string Message { get; set; } }

    public class UserFacebookInfo { public string FacebookId { get; set; } public string FullName { get; set; } }
}

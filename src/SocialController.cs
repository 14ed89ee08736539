/*
 * Runs the account and match flow against Facebook, PlayFab and Photon from one scene object.
 * Login goes from the Facebook login through LoadUserInfo to a PlayFab login with the Facebook
 * access token. It then gets a Photon authentication token, raises LoginSuccessful and loads the
 * player's read-only data, and a failure at any of these steps raises LoginFailed. PhotonConnect
 * matchmakes on the real client and falls back to the fake one when connecting fails, no game is
 * found or no opponent arrives in time. OnOpponentFound builds the opponent and asks cloud scripts
 * for ratings, and the leaderboard methods fill LeaderboardController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using PlayFab;
using PlayFab.ClientModels;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

//==============================================================================
//  Main access point for communication with external services
//  (login, account data received and processed from PlayFab, PhotonServer, Social Network: "Facebook").
//==============================================================================
public class SocialController : MonoBehaviour {

  #region CONST
  /// <summary>
  /// Rating is both a read-only data key and the leaderboard statistic name; WinPart and LosePart
  /// are data keys only.
  /// </summary>
  private const string kRating = "Rating";
  private const string kWinPart = "WinPart";
  private const string kLosePart = "LosePart";
  private const string kPlayFabTitleId = "YOUR_PLAYFAB_TITLE_ID";
  private const string kPhotonAppId = "YOUR_PHOTON_APP_ID";
  #endregion CONST

  #region EVENTS
  //Structures
  public FacebookOpponent opponent;
  public delegate void OnLoginSuccessfulEvent();
  public event OnLoginSuccessfulEvent LoginSuccessful;
  public delegate void OnLoginFailedEvent();
  /// <summary>
  /// LoginFailed is raised without a null check, so it needs a subscriber before Login is called.
  /// </summary>
  public event OnLoginFailedEvent LoginFailed;
  public delegate void OnOpponentDataCreatedEvent();
  public event OnOpponentDataCreatedEvent OpponentDataCreated;
  public delegate void OnUserDataChangedEvent(SocialUser user);
  /// <summary>
  /// Carries whichever user got new data: the player, the opponent or a user passed to
  /// TryGetUserData.
  /// </summary>
  public event OnUserDataChangedEvent UserDataChanged;
  public delegate void OnClientConnectedEvent();
  public event OnClientConnectedEvent ClientConnected;
  #endregion EVENTS

  #region FIELDS
  /// <summary>
  /// Set in Awake, so the last SocialController to wake becomes the shared instance.
  /// </summary>
  public static SocialController Instance;
  public string displayName = string.Empty;
  #endregion FIELDS

  #region PROPERTIES
  /// <summary>
  /// Null until Init creates the FacebookUser.
  /// </summary>
  public SocialUser user {
    get {
      return _user;
    }
  }

  public PhotonClientType photonClientType {
    get {
      return _photonClientType;
    }
    private set {
      _photonClientType = value;
    }
  }

  /// <summary>
  /// Chosen again on every read, so a switch of photonClientType redirects PhotonClientUpdate's
  /// Service calls at once.
  /// </summary>
  public PhotonBaseClient photonClient {
    get {
      if (photonClientType == PhotonClientType.Fake) {
        return _photonFakeClient;
      }
      else {
        return _photonClient;
      }
    }
  }
  #endregion PROPERTIES

  #region METHODS
  #region MONO_BEHAVIOUR

  private void Awake () {
    Instance = this;
  }

  #endregion MONO_BEHAVIOUR

  /// <summary>
  /// Must run before Login, PhotonConnect or PhotonClientUpdate. Both clients feed OpponentFound to
  /// one handler, and photonClientType decides which kind of opponent it builds.
  /// </summary>
  public void Init () {
    PlayFabSettings.TitleId = kPlayFabTitleId;

    _user = new FacebookUser();

    _photonClient = new PhotonBaseClient();
    _photonFakeClient = new PhotonFakeClient();
    _photonClient.OpponentFound += OnOpponentFound;
    _photonFakeClient.OpponentFound += OnOpponentFound;
  }

  /// <summary>
  /// Assumes Init has run; otherwise both clients are still null here.
  /// </summary>
  void OnDestroy() {
    _photonClient.OpponentFound -= OnOpponentFound;
    _photonFakeClient.OpponentFound -= OnOpponentFound;
  }

  private void DebugPlayfabResult(ExecuteCloudScriptResult result)
  {
    Debug.Log(string.Format("Function: {0}", result.FunctionName));

    foreach(LogStatement log in result.Logs)
    {
      Debug.Log(string.Format("Log: {0}::{1}", log.Level, log.Message));
    }

    Debug.Log(string.Format("Results: {0}", result.FunctionResult));
  }

  private void DebugPlayfabError(string message, string functionName, PlayFabError error)
  {
    Debug.LogWarning(string.Format("{0} ({1}): {2}", message, functionName, error.GenerateErrorReport()));
  }

  //==============================================================================
  // Connection to social network (Facebook)
  //==============================================================================

  public void Login () {
    // The Facebook login result goes to TryLoginPlayFab, which carries the chain on.
    user.Login(TryLoginPlayFab);
  }

  // connection to PlayFab
  private void TryLoginPlayFab(bool loginResult) {
    // The PlayFab login starts only after user info has loaded. The picture loads alongside it and
    // only raises UserDataChanged, so a slow or failed picture never blocks login.
    if (loginResult) {
      user.LoadUserInfo((bool loadUserInfoResult) => {
          if (loadUserInfoResult) {
            user.LoadPicture((bool loadPictureResult) => {
                if (UserDataChanged != null) {
                  UserDataChanged(user);
                }
            });
            TryLoginPlayFabWithFacebookID();
          }
          else {
            Debug.LogWarning("User login failed (load user info)");
            LoginFailed();
          }
      });
    }
    else {
      // A failed Facebook login also logs out, which FacebookUser skips unless a session exists.
      user.Logout();
      Debug.LogWarning("User login failed");
      LoginFailed();
    }
  }

  /// <summary>
  /// Logs in with the social id as PlayFab custom id, creating the account when needed, and
  /// continues like the Facebook path on success.
  /// </summary>
  private void TryLoginPlayFabWithCustomID() {
    LoginWithCustomIDRequest request = new LoginWithCustomIDRequest {
      TitleId = kPlayFabTitleId,
      CreateAccount = true,
      CustomId = user.userID
    };
    PlayFabClientAPI.LoginWithCustomID(request, (LoginResult result) => {
	    user.playFabID = result.PlayFabId;
      OnPlayFabLoginSuccess();
    }, (PlayFabError error) => {
	    LoginFailed();
    });
  }

  private void TryLinkFacebookAccount() {
    LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
    request.AccessToken = user.userID;
    PlayFabClientAPI.LinkFacebookAccount(request, (LinkFacebookAccountResult result) => {
    }, (PlayFabError error) => {
    });
  }

  /// <summary>
  /// Reads Facebook's current access token, so it must follow a successful Facebook login.
  /// </summary>
  private void TryLoginPlayFabWithFacebookID() {
    LoginWithFacebookRequest request = new LoginWithFacebookRequest {
      TitleId = kPlayFabTitleId,
      CreateAccount = true,
      AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
    };
    PlayFabClientAPI.LoginWithFacebook(request, (LoginResult result) => {
      user.playFabID = result.PlayFabId;

      // A new account gets the Facebook link, a display name and a rating reset, while an existing
      // one only fetches its display name. None of these is awaited before OnPlayFabLoginSuccess.
      if (result.NewlyCreated) {
        TryLinkFacebookAccount();
        TryUpdatePlayfabDisplayName();

        TryRequestRatingReset();
      }
      else {
        TryGetPlayfabDisplayName();
      }

      OnPlayFabLoginSuccess();
    }, (PlayFabError error) => {
      DebugPlayfabError("Error logging in player with facebook ID: ", "LoginWithFacebook", error);

      LoginFailed();
    });
  }

  private void OnPlayFabLoginSuccess() {
    var request = new GetPhotonAuthenticationTokenRequest();
    // Trim applies only to this request; OnPhotonAuthenticationSuccess gives the clients the
    // untrimmed id.
    request.PhotonApplicationId = kPhotonAppId.Trim();
    PlayFabClientAPI.GetPhotonAuthenticationToken(request, OnPhotonAuthenticationSuccess, OnPhotonAuthenticationFailed);
  }

  private void TryGetPlayfabDisplayName() {
    // Nothing is requested once a display name is cached; an empty or null title name on PlayFab
    // makes a new one.
    if (displayName == string.Empty) {
      GetAccountInfoRequest request = new GetAccountInfoRequest();
      request.PlayFabId = user.playFabID;
      PlayFabClientAPI.GetAccountInfo(request, (GetAccountInfoResult result) => {
        if (result.AccountInfo.TitleInfo.DisplayName != null && result.AccountInfo.TitleInfo.DisplayName != string.Empty) {
          displayName = result.AccountInfo.TitleInfo.DisplayName;
        }
        else {
          TryUpdatePlayfabDisplayName();
        }
      }, (PlayFabError error) => {
        DebugPlayfabError("Error getting display name", "TryGetPlayfabDisplayName", error);
      });
    }
  }

  private void TryUpdatePlayfabDisplayName() {
    // With user.name "Anna Lee" and playFabID "AB12CD34" this gives "Anna Lee #AB12", the form
    // LeaderboardUser.UpdateData splits back; a playFabID shorter than four characters makes
    // Substring throw.
    var newDisplayName = user.name + " #" + user.playFabID.Substring(0, 4);
    var request = new UpdateUserTitleDisplayNameRequest();
    request.DisplayName = newDisplayName;
    PlayFabClientAPI.UpdateUserTitleDisplayName(request, (UpdateUserTitleDisplayNameResult result) => {
      this.displayName = result.DisplayName;
    }, (PlayFabError error) => {
      DebugPlayfabError("Error updating display name", "TryUpdateUserPlayfabName", error);
    });
  }

  // Getting user data from PlayFab
  public void TryGetUserData(SocialUser socialUser = null) {
    // Fake opponents have no PlayFab data, so they are skipped; null means the signed-in player.
    if (socialUser is FacebookFakeOpponent) {
      return;
    }

    if (socialUser == null) {
      socialUser = user;
    }
    GetUserDataRequest request = new GetUserDataRequest();
    request.PlayFabId = socialUser.playFabID;
    request.Keys = null;

    PlayFabClientAPI.GetUserReadOnlyData(request, (GetUserDataResult result) => {
      // With no data at all, the player's rating is reset; for any other user this only logs.
      if (result.Data == null || result.Data.Count == 0) {
        Debug.LogWarning("No user data available");

        if (user.Equals(socialUser)) {
          TryRequestRatingReset();
        }
      }
      else {
        // Counts the three known keys. If only Rating and WinPart come back, the count is 2:
        // UserDataChanged still fires, and for the player a rating reset is also requested. A
        // value that is not an integer makes Int32.Parse throw inside this callback.
        int loadedKeyCount = 0;
        foreach(var item in result.Data) {
	        if (item.Key == kRating) {
            socialUser.rating = Int32.Parse(item.Value.Value);
	          loadedKeyCount++;
	        }
	        else if (item.Key == kLosePart) {
            socialUser.losePart = Int32.Parse(item.Value.Value);
	          loadedKeyCount++;
	        }
	        else if (item.Key == kWinPart) {
            socialUser.winPart = Int32.Parse(item.Value.Value);
	          loadedKeyCount++;
	        }
        }

        if (loadedKeyCount > 0 && UserDataChanged != null) {
          UserDataChanged(socialUser);
        }

        if (loadedKeyCount != 3 && user.Equals(socialUser)) {
          TryRequestRatingReset();
        }
      }

    }, (PlayFabError error) => {
      DebugPlayfabError("Got failed user data: ", "GetUserReadOnlyData", error);
      // A failed read raises LoginFailed even when the data belonged to an opponent.
      LoginFailed();
    });
  }

  /// <summary>
  /// Sent only by the room creator from OnOpponentFound; the result is only logged.
  /// </summary>
  private void TryRequestCalculationRating(string opponentPlayfabId) {
    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "CalcRating";
    request.FunctionParameter = new {
      opponentPlayfabId = opponentPlayfabId,
    };
    // Every cloud script call here pins Consts.PlayFabScriptRevision, so a new script revision
    // takes effect only when that constant changes.
    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);
    }, error => {
      DebugPlayfabError("Error after call CalcRating", "TryRequestCalculationRating", error);
    });
  }

  private void TryRequestCalculationRatingWithFakeOpponent() {
    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "CalcRatingWithFakeOpponent";
    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);

      // The script result must be a JSON object of integers with an opponentRating key, or the
      // lookup throws. The opponent's parts mirror the player's negated: winPart 15 and losePart
      // -10 give the opponent winPart 10 and losePart -15.
      Dictionary<string, int> dict = SimpleJson.DeserializeObject<Dictionary<string, int>>(result.FunctionResult.ToString());
      opponent.rating = dict["opponentRating"];
      opponent.winPart = user.losePart * -1;
      opponent.losePart = user.winPart * -1;

      if (UserDataChanged != null) {
        UserDataChanged(opponent);
      }
    }, error => {
      DebugPlayfabError("Error after call CalcRatingWithFakeOpponent", "TryRequestCalculationRatingWithFakeOpponent", error);
    });
  }

  /// <summary>
  /// Called for new accounts and when the player's data is missing or incomplete.
  /// </summary>
  public void TryRequestRatingReset() {
    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "RatingReset";
    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);
    }, error => {
      DebugPlayfabError("Error after call RatingReset ", "TryRequestRatingReset", error);
    });
  }

  public void TryUseRewards() {
    // Original sends the real opponent's PlayFab id, while Fake sends only whether the player won,
    // read from GameplayController's status.
    if (_photonClientType == PhotonClientType.Original) {
      TryUseRewardsWithOpponent();
    }
    else {
      TryUseRewardsWithFakeOpponent();
    }
  }

  private void TryUseRewardsWithOpponent() {
    if (opponent == null) {
      return;
    }

    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "UseRewards";
    request.FunctionParameter = new {
      opponentPlayfabId = opponent.playFabID,
    };
    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);
    }, error => {
      DebugPlayfabError("Error after call UseRewards", "TryUseRewardsWithOpponent", error);
    });
  }

  private void TryUseRewardsWithFakeOpponent() {
    if (opponent == null) {
      return;
    }

    bool isUserWin = GameplayStatus.MultiPlayerOverVictory == GameplayController.Instance.status;
    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "UseRewardsWithFakeOpponent";
    request.FunctionParameter = new {
      isUserWin = isUserWin,
    };
    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);
      // UserDataChanged is raised for the opponent here, not for the player.
      if (UserDataChanged != null) {
        UserDataChanged(opponent);
      }
    }, error => {
      DebugPlayfabError("Error after call UseRewardsWithFakeOpponent", "TryUseRewardsWithFakeOpponent", error);
    });
  }

  public void TryGetLeaderbord() {
    // Runs only when LeaderboardController asks for a refresh. It clears the list and loads the
    // top 10. If the player is not among them, it adds up to five rows around the player, then
    // calls LeaderboardUpdate with the player.
    var lc = LeaderboardController.Instance;
    if(lc.IsNeedRequestLeaderboard()) {
      lc.Clear();
      TryGetTop10Leaderbord((bool isUserExists) => {
        if (isUserExists == false) {
          GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest();
          request.StatisticName = kRating;
          request.MaxResultsCount = 5;
            
          PlayFabClientAPI.GetLeaderboardAroundPlayer(request, (GetLeaderboardAroundPlayerResult result) => {
	          foreach (var record in result.Leaderboard) {
              // Rows already added from the top 10 are dropped, which happens when the player
              // ranks just below it.
              if (lc.leaders.Any(leader => leader.playFabID == record.PlayFabId)) {
                continue;
              }
              LeaderboardUserData data = new LeaderboardUserData();
              data.playFabId = record.PlayFabId;
              data.displayName = record.DisplayName;
              data.statValue = record.StatValue;
              data.position = record.Position;
              lc.AddLeaderboardUserData(data);
            }
            lc.LeaderboardUpdate(user);
          }, (PlayFabError error) => {
            DebugPlayfabError("Error after call GetLeaderboardAroundPlayerRequest", "TryGetLeaderbord", error);
          });
        }
        else {
          lc.LeaderboardUpdate(user);
        }
      });
    }
  }

  public delegate void LoadLeaderboardTop10Callback(bool isUserExists);

  private void TryGetTop10Leaderbord(LoadLeaderboardTop10Callback callback) {
    // Reports whether the player's PlayFab id is among the top 10. On error the callback is never
    // called, so no LeaderboardUpdate follows.
    var lc = LeaderboardController.Instance;
    GetLeaderboardRequest request = new GetLeaderboardRequest();
    request.StatisticName = kRating;
    request.StartPosition = 0;
    request.MaxResultsCount = 10;

    PlayFabClientAPI.GetLeaderboard(request, (GetLeaderboardResult result) => {
      bool isUserExists = false;
      foreach (var record in result.Leaderboard) {
        LeaderboardUserData data = new LeaderboardUserData();
        data.playFabId = record.PlayFabId;
        if (user.playFabID == record.PlayFabId) {
          isUserExists = true;
        }
        data.displayName = record.DisplayName;
        data.statValue = record.StatValue;
        data.position = record.Position;
        lc.AddLeaderboardUserData(data);
      }
      if(callback != null) {
        callback(isUserExists);
      }
    }, (PlayFabError error) => {
      DebugPlayfabError("Error after call GetLeaderboardAroundPlayerRequest", "TryGetLeaderbord", error);
    });
  }

  // The signed-in user, the opponent or a leaderboard player with that social id; null when none is
  // known.
  public SocialUser GetSocialUserById(string userID) {
    if (user.userID == userID) {
      return user;
    }
    if (opponent != null && opponent.userID == userID) {
      return opponent;
    }
    // Leaders still holding "fakeID" from UpdateData all match that id, and the first of them in
    // the list is returned.
    foreach (LeaderboardUser leader in LeaderboardController.Instance.leaders) {
      if (leader.userID == userID) {
        return leader;
      }
    }
    return null;
  }

  public void TryGetAccountsInfoByPlayfabIDs(string[] ids) {
    // Ids go as one comma-joined string, so ["A1","B2"] becomes "A1,B2". The result must hold a
    // returnValue object of UserFacebookInfo maps, which goes whole to LeaderboardController.
    string joinedIds = string.Join(",", ids);
    ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
    request.FunctionName = "GetAccountInfoByIDs";
    request.FunctionParameter = new {
      ids = joinedIds,
    };

    request.RevisionSelection = CloudScriptRevisionOption.Specific;
    request.SpecificRevision = Consts.PlayFabScriptRevision;
    request.GeneratePlayStreamEvent = true;

    PlayFabClientAPI.ExecuteCloudScript(request, result => {
      DebugPlayfabResult(result);

      Dictionary<string, Dictionary<string, UserFacebookInfo>> dict = SimpleJson.DeserializeObject<Dictionary<string, Dictionary<string, UserFacebookInfo>>>(result.FunctionResult.ToString());
      LeaderboardController.Instance.LedearboardUpdateAccountInfo(dict["returnValue"]);
    }, error => {
      DebugPlayfabError("Error after call GetAccountInfoByIDs", "TryGetAccountsInfoByPlayfabIDs", error);
    });
  }

  //==============================================================================
  // Connection to game server (Photon)
  //==============================================================================
  private void OnPhotonAuthenticationSuccess (PlayFab.ClientModels.GetPhotonAuthenticationTokenResult result) {
    // Both clients get the same app id, version and nickname, but only the real client gets the
    // custom auth values built from the PlayFab id and the Photon token. LoginSuccessful fires
    // before the player's data has loaded.
    _photonClient.AppId = kPhotonAppId;
    _photonClient.AppVersion = CurrentBundleVersion.version;
    _photonClient.NickName = "Player#" + user.userID;

    _photonFakeClient.AppId = kPhotonAppId;
    _photonFakeClient.AppVersion = CurrentBundleVersion.version;
    _photonFakeClient.NickName = "Player#" + user.userID;

    var auth = new AuthenticationValues(user.playFabID);
    auth.AuthType = CustomAuthenticationType.Custom;
    auth.AddAuthParameter("username", user.playFabID);
    auth.AddAuthParameter("token", result.PhotonCustomAuthenticationToken);
    _photonClient.AuthValues = auth;

    if (LoginSuccessful != null) {
      LoginSuccessful();
    }

    TryGetUserData();
  }

  private void OnPhotonAuthenticationFailed (PlayFab.PlayFabError error) {
    DebugPlayfabError("Error logging to photon", "GetPhotonAuthenticationToken", error);
    LoginFailed();
  }

  public void PhotonConnect () {
    // Each call starts on the real client and connects the fake client too, so falling back to
    // Fake needs no new connection.
    photonClientType = PhotonClientType.Original;

    _photonFakeClient.TryConnect();

    // These handlers are added on each call and removed when they first fire or in
    // PhotonDisconnect.
    _photonClient.Connected += OnPhotonClientConnected;
    _photonClient.GameNotFound += OnPhotonClientGameNotFound;
    _photonClient.GameCreated += OnPhotonClientGameCreated;
    _photonClient.TryConnect();
  }

  private void OnPhotonClientConnected (object sender, ConnectStatusEventArgs e) {
    _photonClient.Connected -= OnPhotonClientConnected;
    // A failed connect drops the real client and switches to Fake for the rest of this match.
    if (!e.status) {
      _photonClient.TryDisconnect();
      photonClientType = PhotonClientType.Fake;
    }
  }

  private void OnPhotonClientGameNotFound(object sender, EventArgs e) {
    _photonClient.GameNotFound -= OnPhotonClientGameNotFound;
    _photonClient.TryDisconnect();
    photonClientType = PhotonClientType.Fake;
  }

  private void OnPhotonClientGameCreated(object sender, EventArgs e) {
    _photonClient.GameCreated -= OnPhotonClientGameCreated;

    // Cancels any earlier CheckOpponent wait before a new one starts.
    StopAllCoroutines();
    if (opponent == null) {
      // Started by name so that StopCoroutine("CheckOpponent") in OnOpponentFound can cancel it.
      StartCoroutine("CheckOpponent");
    }
  }

  public void PhotonDisconnect () {
    _photonClient.Connected -= OnPhotonClientConnected;
    _photonClient.GameNotFound -= OnPhotonClientGameNotFound;
    _photonClient.GameCreated -= OnPhotonClientGameCreated;

    _photonClient.TryDisconnect();
    _photonFakeClient.TryDisconnect();

    // With opponent cleared, the next CheckOpponent and TryUseRewards see no opponent.
    opponent = null;
  }

  private IEnumerator CheckOpponent() {
    yield return new WaitForSeconds(Consts.waitOpponentInSeconds);
    // After Consts.waitOpponentInSeconds with still no opponent, the real connection is dropped
    // and the fake client takes over.
    if (opponent == null) {
      _photonClient.TryDisconnect();
      _photonClientType = PhotonClientType.Fake;
    }
  }

  private SocialUser _user;
  /// <summary>
  /// Starts as Original; PhotonConnect sets it back, and the connect, game-not-found and timeout
  /// paths set Fake.
  /// </summary>
  private PhotonClientType _photonClientType = PhotonClientType.Original;
  private PhotonBaseClient _photonClient;
  private PhotonFakeClient _photonFakeClient;

  private float _photonClientUpdateValue;
  /// <summary>
  /// Must be driven every frame by a caller. At a steady 60 fps six frames add up to about 0.1 s,
  /// just under 0.10002, so Service runs on every seventh frame. Resetting to zero drops the
  /// remainder.
  /// </summary>
  private float _photonClientUpdateRatio = 0.10002f;
  public void PhotonClientUpdate() {
    _photonClientUpdateValue += Time.deltaTime;
    if (_photonClientUpdateValue >= _photonClientUpdateRatio) {
      _photonClientUpdateValue = 0.0f;
      this.photonClient.Service();
    }
  }

  private void OnOpponentFound(object sender, OpponentFoundEventArgs e) {
    // Cancels the opponent timeout, then lets the current client type decide between a fake and a
    // real opponent.
    StopCoroutine("CheckOpponent");

    if (_photonClientType == PhotonClientType.Fake) {
      opponent = new FacebookFakeOpponent();
    }
    else {
      opponent = new FacebookOpponent();
      opponent.userID = e.userID;
      opponent.playFabID = e.playFabID;
    }

    // OpponentDataCreated fires as soon as info has loaded, before the picture. A fake opponent's
    // picture reports false, so it raises no UserDataChanged.
    opponent.LoadUserInfo((bool result) => {
	    if (result) {
        if (OpponentDataCreated != null) {
          OpponentDataCreated();
        }

        opponent.LoadPicture((bool loadPictureResult) => {
            if (loadPictureResult && UserDataChanged != null) {
              UserDataChanged(opponent);
            }
        });
	    }
    });

    TryGetUserData(opponent);

    // Only the room creator asks the server to calculate ratings, so one side of the match sends
    // the request.
    if (photonClient.isCreator) {
      if (_photonClientType == PhotonClientType.Fake) {
        TryRequestCalculationRatingWithFakeOpponent();
      }
      else {
        TryRequestCalculationRating(e.playFabID);
      }
    }
  }
  #endregion METHODS
}

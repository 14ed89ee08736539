/*
 * A leaderboard row built from PlayFab data. UpdateData copies rating, position and PlayFab id and
 * splits the display name into first and last name. UpdateFacebookData takes names and id from
 * linked Facebook info, and LoadUserInfo fetches only the picture URL. isLogin is always true, and
 * IsDataLoaded depends on that URL alone.
 */
using UnityEngine;
using System;
using PlayFab;
using Facebook.Unity;

public class LeaderboardUser : FacebookBaseUser {
    public int position;
    
    public override bool isLogin {
        get {
			return true;
		}
	}

    public void UpdateData(LeaderboardUserData lud) {
        this.rating = lud.statValue;
        this.position = lud.position;
        this.playFabID = lud.playFabId;

        // Тут строго цей, і тільки цей порядок!
        if (!string.IsNullOrEmpty(lud.displayName)) {
            // Splits on spaces and drops a trailing "#" tag: "Anna Lee #AB12" gives lastName "Lee"
            // and firstName "Anna", "Anna Maria Lee" gives "Anna Maria" and "Lee", and a one-word
            // name leaves both names unchanged.
            string[] names = lud.displayName.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length > 1) {
                bool hasIdTag = false;
                if (names [names.Length - 1].Substring (0, 1) == "#") {
                    lastName = names [names.Length - 2];
                    hasIdTag = true;
                } else {
                    lastName = names [names.Length - 1];
                }
                firstName = string.Join (" ", names, 0, hasIdTag ? (names.Length - 2) : (names.Length - 1));
            }
        }
        // Every call sets userID to "fakeID", replacing any Facebook id set earlier by
        // UpdateFacebookData.
        this.userID = "fakeID";
    }

    public void UpdateFacebookData(PlayFab.ClientModels.UserFacebookInfo ufi) {
        userID = ufi.FacebookId;
        // FullName = FirstName + ' ' + LastName
        string[] names = ufi.FullName.Split (' ');
        if (names.Length > 1) {
            lastName = names [names.Length - 1];
            firstName = string.Join (" ", names, 0, names.Length - 1);
        } else {
            // A one-word name becomes the whole first name with an empty last name.
            firstName = ufi.FullName;
            lastName = string.Empty;
            Debug.Assert (false, "strange name");
        }
    }

    public override void LoadUserInfo(SocialUser.LoadUserInfoCallback callback) {
		if(isLogin == false) {
			return;
		}
		
		if(IsDataLoaded() == true) {
			if(callback != null) {
				callback(true);
			}
			return;
        }

        if(string.IsNullOrEmpty(userID)) {
			userID = "me";
		}
		// Only id and picture are asked for, since the names come from UpdateData or
		// UpdateFacebookData.
		string fbRequest = "/" + userID + "?fields=id,picture.width(130).height(130)";
		FB.API(fbRequest, HttpMethod.GET, delegate (IGraphResult result) {
			if(result.Error == null) {
				pictureUrl = GraphUtil.DeserializePictureURL(result.ResultDictionary);

                if (callback != null) {
                    callback(true);
                }
            } else {
                if (callback != null) {
                    callback(false);
                }
            }
		}, null);
	}

	public override bool IsDataLoaded() {
        return pictureUrl != null;
	}
}

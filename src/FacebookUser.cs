/*
 * The signed-in player's Facebook account. The constructor starts or activates the SDK. Login asks
 * for public_profile, email and user_friends, or refreshes the token when a session already
 * exists, and passes FB.IsLoggedIn to its callback either way. Logout ends the session and clears
 * the user, and the remaining methods open the app-invite and share-link dialogs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookUser : FacebookBaseUser {
	public FacebookUser() {
		if(FB.IsInitialized == false) {
			FB.Init(InitCallback);
		} else {
			FB.ActivateApp();
		}
	}

	public override bool isLogin {
		get {
			return FB.IsInitialized == true && FB.IsLoggedIn == true;
		}
	}

	void InitCallback () {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	public override void Login(LoginUserCallback callback) {
		// The same permission list is used whether login happens straight away or after a delayed
		// SDK init.
		List<string> perms = new List<string>(){"public_profile", "email", "user_friends"};

		FacebookDelegate<ILoginResult> loginCallback = delegate(ILoginResult result) {
			if(FB.IsLoggedIn == true) {
				AccessToken token = AccessToken.CurrentAccessToken;
				// Storing the token's id makes a later LoadUserInfo query this account rather than
				// "me"; a refreshed session leaves userID unchanged.
				userID = token.UserId;
			} else {
			}

			if(callback != null) {
				callback(FB.IsLoggedIn);
			}
		};

		FacebookDelegate<IAccessTokenRefreshResult> refreshAccessTokenCallback = delegate(IAccessTokenRefreshResult result) {
			if(callback != null) {
				callback(FB.IsLoggedIn);
			}
		};

		// If the SDK is not ready, login waits for init; a failed init reports false without
		// showing any login prompt.
		if(FB.IsInitialized == false) {
			FB.Init(delegate() {
				if(FB.IsInitialized == true) {
					FB.ActivateApp();

					if(FB.IsLoggedIn == false) {
						FB.LogInWithReadPermissions(perms, loginCallback);
					} else {
						FB.Mobile.RefreshCurrentAccessToken(refreshAccessTokenCallback);
					}
				} else {
					if(callback != null) {
						callback(false);
					}
				}
			});
		} else {
			FB.ActivateApp();

			if(FB.IsLoggedIn == false) {
				FB.LogInWithReadPermissions(perms, loginCallback);
			} else {
				FB.Mobile.RefreshCurrentAccessToken(refreshAccessTokenCallback);
			}
		}
	}
	
	public override void Logout () {
		// Without a session this returns early, so ResetUser does not run either.
		if(isLogin == false) {
			return;
		}
		
		FB.LogOut();
		
		ResetUser();
	}

	public override void InviteFriends() {
		if (FB.IsInitialized == true) {
			FB.Mobile.AppInvite(new Uri("http://www.publisher.example/get/STRFLY"),
				new Uri(Consts.PreviewImageUrl),
				delegate(IAppInviteResult result) {
				if (result.Error != null) {

				}
			});
		} else {
		}
	}

	public override void ShareLink() {
		FacebookDelegate<IShareResult> callback = new FacebookDelegate<IShareResult>(ShareCallback);
		
		FB.ShareLink(	new System.Uri("http://www.publisher.example/get/STRFLY"), 
						string.Empty, 
						string.Empty, 
						null,
						callback);
	}
	
	private void ShareCallback(IShareResult result) {
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
		} else if (!String.IsNullOrEmpty(result.PostId)) {
		} else {


		}
	}
}

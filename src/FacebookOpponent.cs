/*
 * An opponent counts as logged in once both its social id and its PlayFab id are non-empty
 * strings.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookOpponent : FacebookBaseUser {
	public override bool isLogin {
		get {
			return userID != string.Empty && playFabID != string.Empty;
		}
	}
}

/*
 * Keeps one instance that initialises the Facebook SDK, or activates the app when the SDK is
 * already initialised. isLogin needs both an initialised SDK and a logged-in session. User is null
 * when SocialController's user is not a FacebookUser.
 */
using UnityEngine;

using Facebook.Unity;

public class FacebookHelper  {
	private static readonly FacebookHelper instance = new FacebookHelper();

	private FacebookHelper() {
		if(FB.IsInitialized == false) {
			FB.Init(InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp();
		}
	}	

	/// <summary>
	/// An empty static constructor keeps the runtime from creating the instance earlier than the
	/// first use of the class.
	/// </summary>
	static FacebookHelper() {
	}
	
	public static FacebookHelper Instance {
		get {
			return instance;
		}
	}

	public bool isLogin {
		get {
			return FB.IsInitialized == true && FB.IsLoggedIn == true;
		}
	}
	
	public FacebookUser User {
		get {
			return SocialController.Instance.user as FacebookUser;
		}
	}

	private void InitCallback () {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown) {
		if(isGameShown == true) {

		}
	}

	public void Login() {

	}
	
	public void LoadUserData() {
		LoadAvatar();
	}

	public void LoadAvatar() {
	}
}

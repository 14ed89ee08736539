/*
 * An opponent with a random first name, a one-letter surname, fixed ids and rating -1 that sends
 * no Facebook request: LoadUserInfo succeeds at once and LoadPicture uses the bundled avatar.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookFakeOpponent : FacebookOpponent {
	public FacebookFakeOpponent() {
		firstName = FacebookNameGenerator.GenerateName();
		lastName = FacebookNameGenerator.GenerateSurname();
		userID = "fakeID";
		playFabID = "fakePlayfabID";
		rating = -1;
	}

	public override void LoadUserInfo(SocialUser.LoadUserInfoCallback callback) {
		if(callback != null) {
			callback(true);
		}
	}

	public override void LoadPicture(SocialUser.LoadPictureCallback callback) {
		picture = Resources.Load<Sprite>("Textures/UI/Facebook/FacebookAvatar");
		
		if(callback != null) {
			// Reporting false makes SocialController.OnOpponentFound skip its UserDataChanged call
			// for this picture.
			callback(false);
		}
	}

	public override bool isLogin {
		get {
			return true;
		}
	}
}

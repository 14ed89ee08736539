/*
 * Fills a SocialUser from the Facebook Graph API and loads its avatar sprite. LoadUserInfo
 * requests id, first and last name, email and a 130x130 picture URL. LoadPicture then downloads
 * that URL on a coroutine run by Game.Instance, or uses a bundled avatar when no URL is set.
 * IsDataLoaded lets LoadUserInfo skip the request once names are known.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookBaseUser : SocialUser {
	public override void LoadUserInfo(SocialUser.LoadUserInfoCallback callback) {
		// When not logged in this returns without calling the callback, so a caller waiting on it
		// gets no answer.
		if(isLogin == false) {
			return;
		}

		if(IsDataLoaded() == true) {
			if(callback != null) {
				callback(true);
			}
			return;
		}

		// An empty id queries "me", the logged-in account; the id in the response then replaces
		// it.
		if(userID == null || userID.Length == 0) {
			userID = "me";
		}
		string fbRequest = "/" + userID + "?fields=id,first_name,last_name,email,picture.width(130).height(130)";
		FB.API(fbRequest, HttpMethod.GET, delegate (IGraphResult result) {
			if(result.Error == null) {
				string temp;

				if(Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "id", out temp) == true) {
					userID = temp;
				}

				if(Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "first_name", out temp) == true) {
					firstName = temp;
				}
				if(Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "last_name", out temp) == true) {
					lastName = temp;
				}
				if(Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "email", out temp) == true) {
					email = temp;
				}

				pictureUrl = GraphUtil.DeserializePictureURL(result.ResultDictionary);

				if(callback != null) {
					callback(true);
				}
			} else {
				if(callback != null) {
					callback(false);
				}
			}
		}, null);
	}

	public override void LoadPicture(SocialUser.LoadPictureCallback callback) {
		if(pictureUrl != null) {
			// The callback runs inside the download delegate, so it reports true only after the
			// texture has arrived and the sprite is built.
			Game.Instance.StartCoroutine(GraphUtil.LoadImgEnumerator(pictureUrl, delegate(Texture2D texture) {
				picture = GraphUtil.CreateSprite(texture,Consts.avatarPixelsPerUnit);
				
				if(callback != null) {
					callback(true);
				}
			}));
		} else {
			picture = Resources.Load<Sprite>("Textures/UI/Facebook/FacebookAvatar");
			
			if(callback != null) {
				callback(true);
			}
		}
	}

	public override bool IsDataLoaded() {
		// Null names differ from string.Empty, so only empty-string names make LoadUserInfo send a
		// request.
		return firstName != string.Empty && lastName != string.Empty;
	}
}

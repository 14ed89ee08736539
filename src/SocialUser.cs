/*
 * Holds a player's profile, rating and match result, with virtual login and loading methods that
 * report success at once through their callbacks, for subclasses to override. The name properties
 * build display strings from firstName and lastName, and actualRating adds the current match
 * result to the stored rating.
 */
using UnityEngine;

//==============================================================================
//  Structure with user data.
//==============================================================================
public class SocialUser {
  #region EVENTS
  //Structures
  public delegate void LoginUserCallback (bool result);
  public delegate void LoadUserInfoCallback (bool result);
  public delegate void LoadPictureCallback (bool result);
  #endregion EVENTS

  #region FIELDS
  public string userID = string.Empty;
  public string playFabID = string.Empty;
  public string firstName = string.Empty;
  public string lastName = string.Empty;
  private string _email = string.Empty;
  public string pictureUrl;
  public Sprite picture;
  /// <summary>
  /// -1 marks a rating not yet set, and ResetUser restores it.
  /// </summary>
  public int rating = -1;
  /// <summary>
  /// winPart and losePart are added by actualRating when matchStatus is Win or Lose.
  /// </summary>
  public int winPart = 0;
  public int losePart = 0;
  public MatchStatus matchStatus = MatchStatus.Unknown;
  #endregion FIELDS

  #region PROPERTIES
  public string name {
    get {
      // The result is cut to 20 characters, so a 25-character full name returns its first 20. When
      // firstName is empty, the else branch returns empty even if lastName is set.
      if (firstName != string.Empty && lastName != string.Empty) {
        var fullName = firstName + " " + lastName;
        return fullName.Substring(0, Mathf.Min(fullName.Length, 20));
      }
      else {
        return firstName.Substring(0, Mathf.Min(firstName.Length, 20));
      }
    }
  }

  public string shortName {
    get {
      return firstName + " " + shortLastName;
    }
  }

  public string shortLastName {
    get {
      // Gives the initial plus a dot, so "Smith" becomes "S.".
      return lastName != string.Empty ? lastName.Substring(0, 1) + "." : string.Empty;
    }
  }

  public string email {
    get {
      return _email;
    }
    set {
      // Null is stored as empty, so email never returns null.
      _email = value == null ? string.Empty : value;
    }
  }

  public int actualRating {
    get {
      // For example, rating 1500 with winPart 12 and status Win gives 1512. Any other status adds
      // nothing.
      return rating + (matchStatus == MatchStatus.Win ? winPart : matchStatus == MatchStatus.Lose ? losePart : 0);
    }
  }

  #endregion PROPERTIES

  public virtual void Login (LoginUserCallback callback) {
    if (callback != null) {
      callback(true);
    }
  }

  public virtual void LoadUserInfo (LoadUserInfoCallback callback) {
    if (callback != null) {
      callback(true);
    }
  }

  public virtual void LoadPicture (LoadPictureCallback callback) {
    if (callback != null) {
      callback(true);
    }
  }

  public virtual void ShareLink () {

  }

  public virtual bool IsDataLoaded () {
    return true;
  }

  public bool IsNameLoaded () {
    return firstName != string.Empty;
  }

  public bool IsMainPictureLoaded () {
    return picture != null;
  }

  public virtual void Logout () {
    
  }

  public virtual void InviteFriends () {
    
  }

  public virtual bool isLogin {
    get {
      return false;
    }
  }

  /// <summary>
  /// playFabID, email, picture and the win and lose parts are left as they are.
  /// </summary>
  public void ResetUser () {
    userID = string.Empty;
    firstName = string.Empty;
    lastName = string.Empty;
    pictureUrl = null;
    rating = -1;
    matchStatus = MatchStatus.Unknown;
  }

  public override string ToString () {
    return base.ToString() + "\nuserID = " + userID + "\nplayFabID = " + playFabID + "\nfirstName = " + firstName + "\nlastName = " + lastName + "\npictureUrl = " + pictureUrl;
  }
}

/*
 * Caches the leaderboard rows and decides when they need refetching, keeping the last refresh time
 * in player prefs. Rows are added one at a time. LeaderboardUpdate fills in the current user and
 * asks the social controller about the others, and LedearboardUpdateAccountInfo merges the account
 * info and raises OnLeaderboardUpdated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

public class LeaderboardController : MonoBehaviour
{
	private const string lastUpdateLeaderboardKey = "lastUpdateLeaderboardKey";
	public static LeaderboardController Instance;

	private List<LeaderboardUser> _leaders = new List<LeaderboardUser>();
	public List<LeaderboardUser> leaders
	{
		get
		{
			return _leaders;
		}
	}
	/// <summary>
	/// Loaded lazily. A missing or empty stored value counts as now and is not saved, so with no
	/// stored time only an empty row list triggers a request.
	/// </summary>
	private DateTime? _lastUpdateLeaderboardDateTime;
	public DateTime lastUpdateLeaderboardDateTime {
		get {
			if (_lastUpdateLeaderboardDateTime == null) {
				string dateTimeString;
				if (SPlayerPrefs.HasKey (lastUpdateLeaderboardKey)) {
					dateTimeString = SPlayerPrefs.GetString (lastUpdateLeaderboardKey);
					if (!String.IsNullOrEmpty (dateTimeString)) {
						_lastUpdateLeaderboardDateTime = Convert.ToDateTime (dateTimeString).ToUniversalTime ();
					} else {
						_lastUpdateLeaderboardDateTime = DateTime.UtcNow;
					}  
				} else {
					_lastUpdateLeaderboardDateTime = DateTime.UtcNow;
				}
			}
			
			return _lastUpdateLeaderboardDateTime.Value;
		}
		set {
			_lastUpdateLeaderboardDateTime = value;

			// Stored in UTC as an RFC 1123 string and saved at once; the getter parses it back and
			// converts it to UTC.
			SPlayerPrefs.SetString (lastUpdateLeaderboardKey, _lastUpdateLeaderboardDateTime.Value.ToUniversalTime ().ToString ("R"));
			SPlayerPrefs.Save ();
		}
	}

	public event OnLeaderboardUpdatedEvent OnLeaderboardUpdated;

	public delegate void OnLeaderboardUpdatedEvent ();

	private void Awake ()
	{
		Instance = this;
	}

	public void Init ()
	{
	}

	/// <summary>
	/// An empty list always forces a request; otherwise one is due after an hour. A refresh 90
	/// minutes ago gives 5400 s and returns true.
	/// </summary>
	public bool IsNeedRequestLeaderboard ()
	{
		if (leaders.Count == 0) {
			return true;
		}

		TimeSpan timeSinceLastUpdate = DateTime.UtcNow - lastUpdateLeaderboardDateTime;
		if (timeSinceLastUpdate.TotalSeconds > 3600d) {
			return true;
		}

		return false;
	}

	public void Clear ()
	{
		_leaders.Clear ();
	}

	public void AddLeaderboardUserData (LeaderboardUserData lud)
	{
		LeaderboardUser leader = new LeaderboardUser ();
		leader.UpdateData (lud);
		_leaders.Add (leader);
	}

	/// <summary>
	/// The current user's row takes its names from the local profile and is left out of the lookup;
	/// every other row's PlayFab ID is requested.
	/// </summary>
	public void LeaderboardUpdate(SocialUser currentUser)
	{
		List<string> playfabIDs = new List<string>();
		for (int i=0; i < _leaders.Count; i++) {
			LeaderboardUser lu = _leaders [i];
			if (currentUser.playFabID != lu.playFabID) {
				playfabIDs.Add (lu.playFabID);
			} else {
				lu.userID = currentUser.userID;
				lu.firstName = currentUser.firstName;
				lu.lastName = currentUser.lastName;
			}
		}
		SocialController.Instance.TryGetAccountsInfoByPlayfabIDs(playfabIDs.ToArray());
	}

	/// <summary>
	/// Each entry is checked against every row by PlayFab ID, so duplicate rows all update; the
	/// event fires even when nothing matched.
	/// </summary>
	public void LedearboardUpdateAccountInfo(Dictionary<string, UserFacebookInfo> accountsInfo)
	{
		foreach(KeyValuePair<string, UserFacebookInfo> accountInfo in accountsInfo) {
			for(int i = 0; i < _leaders.Count; i++) {
				if(accountInfo.Key == _leaders[i].playFabID) {
					LeaderboardUser lu = _leaders[i];
					lu.UpdateFacebookData(accountInfo.Value);
				}
			}
		}
			
		if(OnLeaderboardUpdated != null) {
			OnLeaderboardUpdated();
		}
	}

}

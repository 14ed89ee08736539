/*
 * Photon client event data: the social and PlayFab ids of a found opponent, and whether a
 * connection attempt succeeded.
 */
using System;
using UnityEngine;

public class OpponentFoundEventArgs : EventArgs {
	public string userID;

	public string playFabID;

	public OpponentFoundEventArgs(string userID, string playFabID) {
		this.userID = userID;
		this.playFabID = playFabID;
	}
}

public class ConnectStatusEventArgs : EventArgs {
	public bool status;

	public ConnectStatusEventArgs(bool status) {
		this.status = status;
	}
}

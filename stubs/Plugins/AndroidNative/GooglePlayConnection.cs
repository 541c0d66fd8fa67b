// Stand-in for the Android plugin's Google Play Games sign-in (GooglePlayConnection and its
// result and state types): Connect signs in the local player at once and reports success.
using System;
using SA.Common.Pattern;
using UnityEngine;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess { get; private set; }

	internal GooglePlayConnectionResult(bool isSuccess) { IsSuccess = isSuccess; }
}

public class GPPlayer
{
	public string name { get; private set; }

	internal GPPlayer(string name) { this.name = name; }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static GPConnectionState State { get; private set; }
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>The signed-in player, null while disconnected.</summary>
	internal static GPPlayer Player { get; private set; }

	static GooglePlayConnection()
	{
		Engine.OnReset += () =>
		{
			State = GPConnectionState.STATE_DISCONNECTED;
			Player = null;
			ActionConnectionResultReceived = null;
		};
	}

	public void Connect()
	{
		Player = new GPPlayer(Environment.UserName);
		State = GPConnectionState.STATE_CONNECTED;
		Debug.Log("[google play] signed in as " + Player.name);
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(true));
	}
}

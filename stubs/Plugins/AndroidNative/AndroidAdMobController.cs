// Stand-in for the Android plugin's AdMob controller (rewarded videos only): a plain ad network.
// A requested video takes a few seconds to load, as over a network; shown, it rewards and closes
// at once.
using System;
using System.Collections;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidAdMobController : Singleton<AndroidAdMobController>
{
	public event Action OnRewardedVideoLoaded;
	// Videos always load, so this never fires and keeps no handlers.
	public event Action<int> OnRewardedVideoAdFailedToLoad { add { } remove { } }
	public event Action<string, int> OnRewarded;
	public event Action OnRewardedVideoAdClosed;

	const float LoadSeconds = 5f;

	bool videoLoaded;

	public void Init(string adUnitId)
	{
		Debug.Log("[ads] init with ad unit " + adUnitId);
	}

	public void SetRewardedVideoAdUnitID(string adUnitId)
	{
		Debug.Log("[ads] rewarded video ad unit " + adUnitId);
	}

	public void LoadRewardedVideo()
	{
		StartCoroutine(CoLoad());
	}

	IEnumerator CoLoad()
	{
		yield return new WaitForSeconds(LoadSeconds);
		videoLoaded = true;
		Debug.Log("[ads] rewarded video loaded");
		OnRewardedVideoLoaded?.Invoke();
	}

	public void ShowRewardedVideo()
	{
		if (!videoLoaded)
		{
			Debug.Log("[ads] no rewarded video loaded");
			return;
		}
		videoLoaded = false;
		Debug.Log("[ads] rewarded video shown");
		OnRewarded?.Invoke("reward", 1);
		OnRewardedVideoAdClosed?.Invoke();
	}
}

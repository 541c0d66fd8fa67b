// Stand-in for the Android plugin's rate-us dialog (AndroidRateUsPopUp, AndroidDialogResult): logs
// the dialog's texts and, on the next frame (after the caller has subscribed), answers "remind me
// later".
using System;
using UnityEngine;

public enum AndroidDialogResult
{
	RATED,
	REMIND,
	DECLINE
}

public class AndroidRateUsPopUp : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
	{
		Debug.Log("[rate] " + title + ": " + message + " [" + yes + " (" + url + ")] [" + later + "] [" + no + "]");
		return new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
	}

	void Start()
	{
		Debug.Log("[rate] answered: " + AndroidDialogResult.REMIND);
		ActionComplete?.Invoke(AndroidDialogResult.REMIND);
		Destroy(gameObject);
	}
}

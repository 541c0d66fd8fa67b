// Stand-in for the Android plugin's share intent (AndroidSocialGate): logs what would be shared
// and reports success at once.
using System;
using UnityEngine;

public static class AndroidSocialGate
{
	public static event Action<bool, string> OnShareIntentCallback;

	static AndroidSocialGate()
	{
		Engine.OnReset += () => OnShareIntentCallback = null;
	}

	public static void StartShareIntent(string caption, string message, string packageNamePattern)
	{
		Share(caption, message, "no image", packageNamePattern);
	}

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		// The texture only goes into the log line here; the plugin's version attaches the image to
		// the share.
		Share(caption, message, "a " + texture.width + "x" + texture.height + " image", packageNamePattern);
	}

	static void Share(string caption, string message, string image, string packageNamePattern)
	{
		Debug.Log("[share] " + caption + " (apps matching '" + packageNamePattern + "'), " + image + ": " + message);
		OnShareIntentCallback?.Invoke(true, string.Empty);
	}
}

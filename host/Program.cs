// The start: does the Unity player's part. It registers the scene builders, loads the first
// scene, runs frames in virtual time and reads typed commands from standard input.
// Settings: GAME_LANGUAGE (English or German, default English), GAME_PREFS (the prefs file, see
// the engine stand-in), http_proxy (where every URL the scripts request goes).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = new System.Text.UTF8Encoding(false);
		Start((Language)Enum.Parse(typeof(Language), Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "English", true));
		Console.WriteLine(Commands.Help);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Commands.Run(line, Console.Out)) break;
		}
		PlayerPrefs.Save();
	}

	/// <summary>Loads the first scene and runs until its scripts have started.</summary>
	public static void Start(Language language)
	{
		Scenes.language = language;
		Scenes.Register();
		SceneManager.LoadScene("IntroScene");
		Engine.Frame(Commands.FrameTime);
		Engine.Frame(Commands.FrameTime);
	}
}

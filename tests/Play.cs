// Test helpers: the game started from the start's own scene builders with a fresh prefs file and
// played with the start's typed commands; the game server stand-in as a child process, reached
// the way the README's start reaches it (as the HTTP proxy).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Play : IDisposable
{
	public readonly string prefs = Path.GetTempFileName();
	public readonly StringWriter Log = new StringWriter();

	/// <param name="server">The server stand-in the game reaches, or null for none (nothing answers).</param>
	/// <param name="setPrefs">Prefs kept from earlier play, set before the start.</param>
	public Play(Server server = null, Language language = Language.English, Action setPrefs = null, string prefsFile = null)
	{
		prefs = prefsFile ?? prefs;
		if (prefsFile == null) File.Delete(prefs);
		PlayerPrefs.FilePath = prefs;
		setPrefs?.Invoke();
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (server != null ? server.Port : Server.FreePort()));
		Engine.Reset();
		Engine.Log = line => Log.WriteLine(line);
		Program.Start(language);
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string command in commands) Commands.Run(command, output);
		Log.Write(output.ToString());
		return output.ToString();
	}

	public string Screen() { return Do("screen"); }

	public GameController GC { get { return GameController.Instance; } }

	/// <summary>From the intro to the main menu (a later launch).</summary>
	public Play ToMainMenu()
	{
		ObscuredPrefs.SetBool("tutorialDone", true);
		Do("touch", "wait 3");
		return this;
	}

	/// <summary>Drags the face-up cards into the cauldron, turn by turn, until the result shows.</summary>
	public void PlayRound(int turns = 100)
	{
		int end = GC.turnCount + turns;
		for (int i = 0; i < 20 * turns && GameObject.Find("ResultMenu") == null && GC.turnCount < end; i++)
		{
			if (GC.interactionController.canDrag && !GC.interactionController.tutorialBlock && GC.flippedCards.Count > 0)
				Do("drag " + Stacks[GC.flippedCards[0].stackIndex], "wait 0.5");
			else
				Do("touch", "wait 1");
		}
	}

	public static readonly string[] Stacks = { "circle", "square", "triangle", "x" };

	public void Dispose()
	{
		Engine.Reset();
	}
}

public class Server : IDisposable
{
	readonly Process process;
	public readonly int Port = FreePort();
	public readonly string DataFile = Path.GetTempFileName();

	public Server()
	{
		File.Delete(DataFile);
		var start = new ProcessStartInfo("mono", "GameServer.exe") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
		start.EnvironmentVariables["GAME_SERVER_PORT"] = Port.ToString();
		start.EnvironmentVariables["GAME_SERVER_DATA"] = DataFile;
		process = Process.Start(start);
		while (!process.StandardOutput.ReadLine().StartsWith("Listening")) { }
	}

	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		process.Kill();
		File.Delete(DataFile);
	}
}

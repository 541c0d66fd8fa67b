// Stand-in for the plain Unity modules the scripts call: time, application, screen, input,
// logging, resources, WWW (a real HTTP GET), PlayerPrefs (a JSON file), renderers, colliders,
// camera, particles, audio sources and 2D rigidbodies. No rendering, sound or collisions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Only logs and sets Engine.QuitRequested, where Unity would close the player.
		/// </summary>
		public static void Quit() { Engine.Log("[app] quit"); Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size in writable fields; Unity reports the real screen size through
		/// read-only properties.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Log("[warning] " + message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message + "");
			Engine.Log("[error] " + message);
		}
		public static void LogException(Exception e) { LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	/// <summary>Text resources from the Resources folder shipped beside the assemblies.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Only text assets stored as .txt files are found, and any other type gives null,
			// while Unity loads every asset type and other text extensions too.
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
			return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file, Encoding.UTF8) };
		}

		/// <summary>
		/// Frees nothing and is already done, unlike Unity, which unloads unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	/// <summary>
	/// A real HTTP GET (HttpWebRequest, so http_proxy applies). The request completes before the
	/// constructor returns, so no virtual time passes while it runs.
	/// </summary>
	public class WWW : YieldInstruction
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 10000;
				using (var response = (HttpWebResponse)request.GetResponse())
				using (var stream = response.GetResponseStream())
				using (var memory = new MemoryStream())
				{
					stream.CopyTo(memory);
					bytes = memory.ToArray();
				}
			}
			catch (WebException e)
			{
				var response = e.Response as HttpWebResponse;
				error = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
				bytes = new byte[0];
			}
		}

		/// <summary>Width and height come from the PNG header; other data gives Unity's 8x8 error image.</summary>
		public Texture2D texture
		{
			get
			{
				bool png = bytes != null && bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				return new Texture2D { width = png ? BigEndian(16) : 8, height = png ? BigEndian(20) : 8 };
			}
		}

		int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}

	/// <summary>
	/// Kept in a JSON file (setting GAME_PREFS, default prefs.json in the working directory),
	/// written on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string filePath;

		public static string FilePath
		{
			get { return filePath ?? (filePath = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "prefs.json"); }
			set { filePath = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && (v is double || v is long || v is float) ? Convert.ToSingle(v) : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { Values[key] = (long)value; }
		public static void SetFloat(string key, float value) { Values[key] = (double)value; }
		/// <summary>
		/// Values reach the file only through Save, while Unity also writes its preferences when
		/// the application quits.
		/// </summary>
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
	}

	public class Material : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns its argument unchanged, with none of the camera projection Unity applies.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	/// <summary>Plays on awake; alive for its duration after Play.</summary>
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool playOnAwake = true;
		[SerializeField] float startedAt = float.NegativeInfinity;

		/// <summary>
		/// Playing always ends after duration, as if not looping, though Unity's particle systems
		/// loop by default.
		/// </summary>
		public bool isPlaying { get { return Time.time < startedAt + duration; } }
		public void Play() { startedAt = Time.time; }
		/// <summary>
		/// IsAlive turns false at once with isPlaying, whereas in Unity particles already emitted
		/// stay alive after Stop.
		/// </summary>
		public void Stop() { startedAt = float.NegativeInfinity; }
		public void Clear() { }
		public bool IsAlive(bool withChildren = true) { return isPlaying; }
		internal protected override void OnActivated() { if (playOnAwake) Play(); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Plays on awake; playing for its clip's length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool playOnAwake = true;
		[SerializeField] float startedAt = float.NegativeInfinity;

		/// <summary>
		/// Pitch does not stretch how long the clip plays, unlike Unity.
		/// </summary>
		public bool isPlaying { get { return clip != null && Time.time < startedAt + clip.length; } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = float.NegativeInfinity; }
		internal protected override void OnActivated() { if (playOnAwake) Play(); }
	}

	public enum ForceMode2D { Force, Impulse }

	/// <summary>Moves its transform by its velocity each frame; no gravity, no collisions.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.deltaTime / mass);
		}

		internal void Step(float dt)
		{
			// angularVelocity is never applied, so the transform never turns as it would in Unity.
			if (!isKinematic) transform.position += (Vector3)(velocity * dt);
		}
	}
}

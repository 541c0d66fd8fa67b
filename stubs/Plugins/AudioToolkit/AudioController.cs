// Stand-in for the Audio Toolkit plugin: AudioController keeps what plays, per name, until it is
// stopped, and the category volumes (default 1). Each play is logged; no sound is made.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioObject : Object
{
	public string audioID;
	public float volume = 1f;

	public void FadeIn(float fadeInTime) { }
}

public class AudioController : MonoBehaviour
{
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	static AudioController()
	{
		Engine.OnReset += () => { playing.Clear(); categoryVolumes.Clear(); };
	}

	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		Debug.Log("[audio] " + audioID);
		var audio = new AudioObject { audioID = audioID, name = audioID, volume = volume };
		playing.Add(audio);
		return audio;
	}

	public static bool IsPlaying(string audioID) { return playing.Any(a => a.audioID == audioID); }

	public static List<AudioObject> GetPlayingAudioObjects(string audioID) { return playing.Where(a => a.audioID == audioID).ToList(); }

	public static void Stop(string audioID, float fadeOut = 0f) { playing.RemoveAll(a => a.audioID == audioID); }

	public static float GetCategoryVolume(string category)
	{
		float volume;
		return categoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
	}

	public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = volume; }
}

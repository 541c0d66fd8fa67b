/*
 * Spawns pooled AudioSources from the SpawnPool on this same GameObject. A short sound repeats
 * forever at a random pitch, and when a music prefab is set, a one-off sequence shows music being
 * despawned by hand and being stopped.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

// This script shows the basic functionality of spawning AudioSource clips
// despawning automatically when they are finished playing.
public class ReallySimpleAudioSpawner : MonoBehaviour {
	public AudioSource prefab;
	public AudioSource musicPrefab;
	private SpawnPool pool;
	public float spawnInterval = 2f;

	void Start() {
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());
		
		// This section is just to demonstrate the spawning and despawning
		// of long clips that often used for music.
		if (musicPrefab != null) StartCoroutine(MusicSpawner());
	}

	// This shows that AudioSources with a clip will not despawn until
	// they are finished playing.
	IEnumerator MusicSpawner() {
		// Spawn a music track and despawn it before it is done playing
		AudioSource music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		// At 2 s the playing track is despawned by hand; the next spawns follow at 3 s and 6 s,
		// and each is stopped 2 s after it starts.
		pool.Despawn(music.transform);
		
		// Do it again
		yield return new WaitForSeconds(1f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		music.Stop();

		/// This shows the Stop() method also tells them they can auto despawn.
		yield return new WaitForSeconds(1f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2f);
		music.Stop();
		
		// It will get despawned automatically by the PoolManager 
		// once it is through playing, but you can despawn it
		// manually (3 seconds sooner in this case).
	}
	
	IEnumerator Spawner() {
		while (true) {
			AudioSource sound = pool.Spawn(prefab, 
					transform.position, transform.rotation);
			// Random.Range with floats gives a pitch from 0.7 to 1.4, so each repeat sounds
			// slightly different.
			sound.pitch = Random.Range(.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}

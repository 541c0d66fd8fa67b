/*
 * Every spawnInterval seconds (default 1), spawns the particle prefab at this object's position
 * and rotation into the pool named poolName and leaves despawning to the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

// This script shows the basic functionality of spawning Particles.
// The system will handle despawning them. They don't need to do anything.
public class ReallySimpleParticleSpawner : MonoBehaviour {
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1f;
	
	void Start() {
		StartCoroutine(ParticleSpawner());
	}
	
	IEnumerator ParticleSpawner() {
		while (true) {
			// The pool is looked up by name on every cycle, so it must already exist by the first
			// spawn.
			PoolManager.Pools[poolName].Spawn(prefab,
					transform.position, transform.rotation);
			
			// Normally this would be somewhat taxing in JavaScript,
			// repeatedly calling GetComponent.  With the PoolManager you
			// simply get the pool instance and spawn like this.
			
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}

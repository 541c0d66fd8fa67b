/*
 * Creates and unregisters a SpawnPool from a prefab over and over to show that a pool name can be
 * reused right after removal. Each four-second cycle instantiates the pool, removes it by name,
 * instantiates another with the same name, then clears all pools.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

// This script shows how you can create and delete a SpawnPool without
// destroying it and still create a new pool with the same name without 
// conflicts.  If you want to see how bad it will look without this script
// try using pooled vs. non-pooled object cloning since that will create
// two shapes on top of each other which can be distinctly seen.
public class DeleteAndCreateInSameFrame : MonoBehaviour {
	public SpawnPool poolPrefab;
	
	void Start() {
		StartCoroutine(DoIt());
	}
	
	IEnumerator DoIt() {
		while (true) {
			// The new pool registers under the prefab's poolName, which is the name Destroy looks
			// up below.
			var pool = Instantiate(poolPrefab);
			yield return new WaitForSeconds(2f);
			
			// Delete the pool
			// Note: This doesn't actually delete it, it just deletes
			// the registration and despawns all objects into the off-state.
			PoolManager.Pools.Destroy(pool.poolName);
			
			// Create and wait again.
			pool = Instantiate(poolPrefab);
			yield return new WaitForSeconds(2f);
			
			// Deleting all will also unregister pools. This can be called at 
			// clean up points etc to free memory and reinitialize the system.
			// Note: Again, this doesn't actually destroy anything, just
			// unregisteres and despawns all.
			PoolManager.Pools.DestroyAll();
		}
	}
}

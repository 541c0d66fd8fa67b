/*
 * Cycles through three ways a pooled particle instance from one named pool can end, with every
 * instance placed at the prefab's own position and rotation.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

// This allows you to spawn and forget about particles, letting the system
// auto despawn them for you. Simple :).
public class ParticleWaitTest : MonoBehaviour {
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;
	
	IEnumerator Start() {
		var particlesPool = PoolManager.Pools[particlesPoolName];
		var prefab = particleSystemPrefab;
		var prefabPos = particleSystemPrefab.transform.position;
		var prefabRot = particleSystemPrefab.transform.rotation;
		
		// Each cycle waits spawnInterval (default 0.25 s) and spawns an emitter, then polls every
		// 3 s until IsAlive(true) reports it and its children finished. It then spawns one
		// instance despawned after 2 s, and 2 s later spawns one left to the pool.
		while (true) {
			yield return new WaitForSeconds(spawnInterval);
			
			// emitter wil be despawned automatically when it is ready, 
			// so we don't need to call Despawn()
			ParticleSystem emitter = 
					particlesPool.Spawn(prefab, prefabPos, prefabRot);
			while(emitter.IsAlive(true)) yield return new WaitForSeconds(3f);
			
			// This one won't despawn, so we need to do it manually
			var inst = particlesPool.Spawn(prefab, prefabPos, prefabRot);
			particlesPool.Despawn(inst.transform, 2f);
			
			// This will try to spawn more but hit the instance limit and be held
			yield return new WaitForSeconds(2f);
			particlesPool.Spawn(prefab, prefabPos, prefabRot);
		}		
	}
}

/*
 * Registers RunMe against poolName (default "Shapes") in Awake; when a pool with that name is
 * created, PoolManager calls RunMe, which logs the pool's name.
 */
using UnityEngine;
using PathologicalGames;

// This is a minimal example of how you can add delegate callbacks
// to SpawnPools all pools with a script.  This allows you to add
// all sorts of event functionality without needing to modify 
// code for the system or every pool created.
public class OnCreatedDelegateExample : MonoBehaviour {
	public string poolName = "Shapes";
	
	void Awake() {
		PoolManager.Pools.AddOnCreatedDelegate(poolName, RunMe);
	}
	
	// Note: This is a valid SpawnPoolsDict.OnCreatedDelegate function (or delegate).
	public void RunMe(SpawnPool pool) {
		Debug.Log("OnCreatedDelegateExample RunMe ran for pool " 
		          + pool.poolName);
	}
}

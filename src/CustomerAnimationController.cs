/*
 * Swaps a customer's pooled GAF animation for the one that matches a requested state.
 * CoPlayAnimation returns the current clip to the pool and spawns the prefab named from the
 * customer type and state. It parents and positions that prefab under this object, sets its draw
 * order and, for every state but idle, restarts it from frame 1; walk and potion-done also start
 * sounds. Setup separately finds the named child clips inside whatever clip is current.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;
using PathologicalGames;

public class CustomerAnimationController : MonoBehaviour {
	public Customer customer;
	public GAFMovieClip idleClip;
	public GAFMovieClip walkClip;
	public GAFMovieClip potionDoneClip;
	public GAFMovieClip potionFailClip;

	/// <summary>
	/// Each loop scans all child clips, so if several share a name the last one found wins, and a
	/// field keeps its old value when no child matches.
	/// </summary>
	public void Setup() {
		foreach(GAFMovieClip mV in customer.swf.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "idle_clip") {
				idleClip = mV;
			}
		}
		
		foreach(GAFMovieClip mV in customer.swf.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "walk_clip") {
				walkClip = mV;
			}
		}
		
		foreach(GAFMovieClip mV in customer.swf.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "potionDone_clip") {
				potionDoneClip = mV;
			}
		}
		
		foreach(GAFMovieClip mV in customer.swf.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "potionFail_clip") {
				potionFailClip = mV;
			}
		}
	}

	public IEnumerator CoPlayAnimation(CustomerAnimation cA, WalkState walkState = WalkState.toFront) {
		if(customer.swf != null) {
			// The first call may find no clip yet, so despawning is skipped; later calls return
			// the old instance to the pool before spawning a new one.
			PoolManager.Pools["Pool"].Despawn(customer.swf.transform,PoolManager.Pools["Pool"].transform);
		}

		bool restartAnim = false;
		switch(cA) {
		case CustomerAnimation.idle:
				customer.swf = PoolManager.Pools["Pool"].Spawn(customer.customerType + "_CUSTOMER_IDLE").GetComponent<GAFMovieClip>();
			break;
		case CustomerAnimation.walk:
				customer.swf = PoolManager.Pools["Pool"].Spawn(customer.customerType + "_CUSTOMER_WALK").GetComponent<GAFMovieClip>();
				// The walk sound gets 0.5 as its second argument for toPreview and 1 for toFront;
				// toOut plays no sound.
				if(walkState == WalkState.toPreview) {
					AudioController.Play(customer.customerType + "_walk",0.5f,0,0);
				} else if(walkState == WalkState.toFront) {
					AudioController.Play(customer.customerType + "_walk",1,0,0);
				}
				restartAnim = true;
			break;
		case CustomerAnimation.potionDone:
				customer.swf = PoolManager.Pools["Pool"].Spawn(customer.customerType + "_CUSTOMER_POTION_DONE").GetComponent<GAFMovieClip>();
				restartAnim = true;
				AudioController.Play("Happy_" + customer.customerType);
			break;
		case CustomerAnimation.potionFail:
				customer.swf = PoolManager.Pools["Pool"].Spawn(customer.customerType + "_CUSTOMER_POTION_FAIL").GetComponent<GAFMovieClip>();
				restartAnim = true;
			break;
		}

		customer.swf.transform.parent = transform;
		customer.swf.transform.localPosition = Vector3.zero;
		customer.swf.transform.localScale = Vector3.one;

		// GIRL and PRINCE prefabs get a fixed vertical offset; every other type stays at the
		// parent's origin.
		switch(customer.customerType) {
		case "GIRL":
			customer.swf.transform.localPosition = new Vector3(customer.swf.transform.localPosition.x,-130,0);
			break;
		case "PRINCE":
			customer.swf.transform.localPosition = new Vector3(customer.swf.transform.localPosition.x,-32,0);
			break;
		}

		foreach(Renderer rend in customer.swf.GetComponentsInChildren<Renderer>()) {
			rend.sortingOrder = 4;
		}

		// Restarting from frame 1 makes walk and reaction clips begin at their start after being
		// spawned from the pool.
		if(restartAnim) {
			foreach(GAFMovieClip mV in customer.swf.GetComponentsInChildren<GAFMovieClip>()) {
				mV.gotoAndPlay(1);
			}
		}

		yield return null;
	}

	public enum CustomerAnimation {idle, walk, potionDone, potionFail};
	public enum WalkState {toFront, toPreview, toOut};
}

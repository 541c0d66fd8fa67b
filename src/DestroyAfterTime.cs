/*
 * Destroys its game object once the set number of seconds has passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {
	public float time;

	// Use this for initialization
	void Start () {
		StartCoroutine(CoRemove());
	}
	
	IEnumerator CoRemove() {
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}

/*
 * Registers WaterDrop as a trigger on frames 60 and 264 of the child clip named 74_clip, and each
 * trigger prints a message.
 */
using UnityEngine;
using GAF.Core;

public class FlashEventReciever : MonoBehaviour {
	public GAFMovieClip clip;

	// Use this for initialization
	void Start () {
		clip = GetComponent<GAFMovieClip>();
		foreach (GAFMovieClip mV in clip.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "74_clip") {
				mV.addTrigger(WaterDrop,60);
				mV.addTrigger(WaterDrop,264);
			}
		}
	}

	void WaterDrop(GAFBaseClip clip) {
		print("dorop");
	}
}

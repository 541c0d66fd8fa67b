/*
 * On start, registers Stomp as a trigger on frame 426 of the child clip named 66_clip, so that
 * frame plays the Drawf_tap sound.
 */
using UnityEngine;
using GAF.Core;

public class DRAWFSoundController : MonoBehaviour {
	public GAFMovieClip clip;

	// Use this for initialization
	void Start () {
		clip = GetComponent<GAFMovieClip>();
		foreach (GAFMovieClip mV in clip.GetComponentsInChildren<GAFMovieClip>()) {
			if(mV.name == "66_clip") {
				mV.addTrigger(Stomp,426);
			}
		}

	}

	void Stomp(GAFBaseClip clip) {
		AudioController.Play("Drawf_tap");
	}
}

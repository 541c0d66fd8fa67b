/*
 * On start, takes the part of the object name before the first underscore as a cauldron type and,
 * for each child clip, branches on a fixed list of types. Stomp plays the Drawf_tap sound whenever
 * it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using GAF.Core;

public class DoneSoundController : MonoBehaviour {
	public GAFMovieClip clip;
	private static Dictionary<string,int> animationIds;

	// Use this for initialization
	void Start () {
		clip = GetComponent<GAFMovieClip>();
		// A name without underscores yields the whole name as the type.
		string[] splitName = name.Split(new char[]{'_'});
		string cauldronType = splitName[0];
		foreach (GAFMovieClip mV in clip.GetComponentsInChildren<GAFMovieClip>()) {
			switch(cauldronType) {
			case "KOBESCH":

				break;
			case "PIMO":

				break;
			case "VAMPIRE":

				break;
			case "REPTILE":

				break;
			case "SNORC":

				break;
			case "KNIGHT":

				break;
			case "DWARF":

				break;
			case "REDELF":

				break;
			case "OWLLADY":

				break;
			case "GOBLIN":

				break;
			case "ORC":

				break;
			case "GIRL":

				break;
			case "DEATHKNIGHT":

				break;
			case "PRINCE":

				break;
			}
		}
	}
	
	void Stomp(GAFBaseClip clip) {
		AudioController.Play("Drawf_tap");
	}
}

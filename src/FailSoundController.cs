/*
 * Caches its GAF clip on start, reads a cauldron type from the object name up to the first
 * underscore and checks it against a fixed list of types for every child clip. Stomp plays the
 * Drawf_tap sound when invoked.
 */
using UnityEngine;
using System.Collections.Generic;
using GAF.Core;

public class FailSoundController : MonoBehaviour {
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

/*
 * Plays a customer's voice and effect sounds in step with its GAF idle animation. Start reads the
 * customer type from the GameObject name and hooks frame triggers onto certain child clips of that
 * character. When playback reaches a hooked frame, GAF calls one of the sound methods. Each sound
 * plays at half volume when the parent's Customer is a preview and at full volume otherwise, so
 * the object must sit under a parent that has a Customer component.
 */
using UnityEngine;
using GAF.Core;

public class IdleSoundController : MonoBehaviour {
	public GAFMovieClip clip;
	/// <summary>
	/// Set once in Start and reused by Talk and TalkAlternative to build sound keys; it holds the
	/// part of the GameObject name before the first underscore.
	/// </summary>
	private string customerType;
	
	void Start() {
		clip = GetComponent<GAFMovieClip>();
		// For a name such as "PIMO_1", Split gives ["PIMO", "1"], so customerType becomes "PIMO";
		// a name with no underscore yields the whole name, which matches no case below and adds no
		// triggers.
		string[] charInfo = name.Split('_');
		customerType = charInfo[0];
		
		// GetComponentsInChildren also returns the root clip, so every clip in the hierarchy is
		// tested against the names below.
		GAFMovieClip[] movieClips = clip.GetComponentsInChildren<GAFMovieClip>();
		foreach (GAFMovieClip clip in movieClips) {
			// Each case hooks only the named sub-clips of that character; addTrigger takes the
			// callback and the frame it fires on, and one clip can carry several triggers, as
			// GOBLIN's three Talk frames show.
			switch (customerType) {	
			case "KOBESCH":	
				if(clip.name == "100_clip") {
					clip.addTrigger(Talk, 27);
				}
				if(clip.name == "100_clip") {
					clip.addTrigger(KobeschTongue, 542);
				}
				break;
			case "PIMO":
				if(clip.name == "52_clip") {
					clip.addTrigger(Talk, 1);
					clip.addTrigger(TalkAlternative, 568);
				}
				break;
			case "VAMPIRE":
				if(clip.name == "57_clip") {
					clip.addTrigger(Talk, 505);
				}
				break;
			case "REPTILE":
				if(clip.name == "59_clip") {
					clip.addTrigger(Talk, 847);
				}
				break;
			case "SNORC":
				if(clip.name == "44_clip") {
					clip.addTrigger(Talk, 619);
					clip.addTrigger(Talk, 19);
				}
				break;
			case "KNIGHT":
				if(clip.name == "40_clip") {
					clip.addTrigger(Talk, 434);
				}
				if(clip.name == "77_clip") {
					clip.addTrigger(KnightGlove, 696);
				}
				break;
			case "DWARF":
				if(clip.name == "93_clip") {
					clip.addTrigger(Talk, 20);
				}
				break;	
			case "REDELF":
				if(clip.name == "62_clip") {
					clip.addTrigger(Talk, 314);
				}
				break;
			case "OWLLADY":
				if(clip.name == "93_clip") {
					clip.addTrigger(Talk, 65);
				}
				if(clip.name == "138_clip") {
					clip.addTrigger(Talk, 10);
				}
				if(clip.name == "13_clip") {
					clip.addTrigger(Talk, 17);
				}
				break;
			case "GOBLIN":
				if(clip.name == "34_clip") {
					clip.addTrigger(Talk, 20);
					clip.addTrigger(Talk, 45);
					clip.addTrigger(Talk, 289);
				}
				break;
			case "ORC":
				if(clip.name == "23_clip") {
					clip.addTrigger(Talk, 175);
				}
				break;
			case "GIRL":
				if(clip.name == "10_clip") {
					clip.addTrigger(Talk, 26);
				}
				if(clip.name == "27_clip") {
					clip.addTrigger(GirlPoints, 298);
				}
				break;
			case "DEATHKNIGHT":
				if(clip.name == "41_clip") {
					clip.addTrigger(Talk, 749);
				}
				break;
			case "PRINCE":
				if(clip.name == "63_clip") {
					clip.addTrigger(Talk, 586);
				}
				if(clip.name == "46_clip") {
					clip.addTrigger(PrinceBird, 147);
				}
				if(clip.name == "65_clip") {
					clip.addTrigger(PrinceShake, 303);
				}
				if(clip.name == "66_clip") {
					clip.addTrigger(PrincePoint, 260);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Plays "Voice_" plus the customer type, e.g. "Voice_PIMO"; the Customer is looked up on every
	/// call, so a change to isPreview takes effect at the next trigger.
	/// </summary>
	void Talk(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("Voice_" + customerType, 0.5f);
		}
		else {
			AudioController.Play("Voice_" + customerType, 1f);
		}
	}
	
	/// <summary>
	/// Same as Talk but uses the "Voice_Alternative_" key; only PIMO registers it.
	/// </summary>
	void TalkAlternative(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("Voice_Alternative_" + customerType, 0.5f);
		}
		else {
			AudioController.Play("Voice_Alternative_" + customerType, 1f);
		}
	}
	
	void GirlPoints(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("GIRL_Points", 0.5f);
		}
		else {
			AudioController.Play("GIRL_Points", 1f);
		}
	}
	
	void KnightGlove(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("KNIGHT_Glove", 0.5f);
		}
		else {
			AudioController.Play("KNIGHT_Glove", 1f);
		}
	}
	
	void KobeschTongue(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("KOBESCH_Tongue", 0.5f);
		}
		else {
			AudioController.Play("KOBESCH_Tongue", 1f);
		}
	}

	void PrinceBird(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("PRINCE_Bird", 0.5f);
		}
		else {
			AudioController.Play("PRINCE_Bird", 1f);
		}
	}

	void PrinceShake(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("PRINCE_Shake", 0.5f);
		}
		else {
			AudioController.Play("PRINCE_Shake", 1f);
		}
	}
	
	void PrincePoint(GAFInternal.Core.GAFBaseClip clip) {
		if (transform.parent.gameObject.GetComponent<Customer>().isPreview) {
			AudioController.Play("PRINCE_Point", 0.5f);
		}
		else {
			AudioController.Play("PRINCE_Point", 1f);
		}
	}
}

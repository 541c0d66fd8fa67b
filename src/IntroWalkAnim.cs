/*
 * Bobs a walker 25 units down and back up forever, one second per step, and at each footfall plays
 * "step" plus person (e.g. "step1") while IntroController has canPlay set.
 */
using UnityEngine;
using System.Collections;


using Holoville.HOTween;

public class IntroWalkAnim : MonoBehaviour {

	public int person;
	public bool canPlay = false;

	void Start () {
		StartCoroutine(CoWalk());
	}

	IEnumerator CoWalk() {
		float time = 0.5f;
		while (true) {
			HOTween.To(transform, time, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y - 25, 0), false, EaseType.EaseInSine, 0f);
			yield return new WaitForSeconds(time);
			if (canPlay) {
				AudioController.Play("step" + person);
			}
			HOTween.To(transform, time, "localPosition", new Vector3(transform.localPosition.x, transform.localPosition.y + 25, 0), false, EaseType.EaseOutSine, 0f);
			yield return new WaitForSeconds(time);
		}
	}
}

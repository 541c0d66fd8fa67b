/*
 * Makes a light flicker forever by alternating two random phases of 0.5 to 1 second. One phase
 * shrinks the object to a scale between 0.95 and 0.99 and fades the sprite to alpha 0.1 to 0.15.
 * The next grows it to 1 to 1.05 and raises alpha to 0.2 to 0.3.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Holoville.HOTween;

public class LightFlicker : MonoBehaviour 
{
	public tk2dSprite lightSprite;
	void Start () {
		StartCoroutine(CoFlicker());
	}
	
	IEnumerator CoFlicker()
	{
		while(true)
		{
			float randScale = Random.Range(0.99f, 0.95f);
			float randTime = Random.Range(0.5f,1f);
			float randAlpha = Random.Range(0.1f, 0.15f);
			transform.DOScale(new Vector3(randScale,randScale,randScale), randTime).SetEase(Ease.InSine);
			HOTween.To(lightSprite, randTime, "color", new Color(1,1,1,randAlpha), false, EaseType.EaseInSine, 0);
			// Each wait equals its tween length, so the phases run back to back.
			yield return new WaitForSeconds(randTime);
			
			randTime = Random.Range(0.5f,1f);
			randScale = Random.Range(1f, 1.05f);
			randAlpha = Random.Range(0.2f, 0.3f);
			transform.DOScale(new Vector3(randScale,randScale,randScale), randTime).SetEase(Ease.OutSine);
			HOTween.To(lightSprite, randTime, "color", new Color(1,1,1,randAlpha), false, EaseType.EaseInSine, 0);
			yield return new WaitForSeconds(randTime);
		}
	}
}

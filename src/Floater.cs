/*
 * Shows a floating text popup. Either Create overload sets the text, sorting order, opaque white
 * colour, zero scale, parent and world position, stores the hold time and starts CoMove. CoMove
 * drops the text, pops it up while growing it, holds, then sinks, shrinks and fades it before
 * returning it to the "Pool" pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Floater : MonoBehaviour 
{
    public tk2dTextMesh floaterText;
    /// <summary>
    /// Hold time in seconds between the pop and the sink; zero selects a 0.3 second hold.
    /// </summary>
    private float time;

	public void Create(string text, int layer, Transform parent, GameObject target, float t = 0)
	{
		time = t;
		floaterText.text = text;
		floaterText.Commit();
		floaterText.SortingOrder = layer;
		floaterText.color = new Color(1, 1, 1, 1);
		// Zero scale lets the first DOScale in CoMove grow the text from nothing.
		transform.localScale = Vector3.zero;
		transform.parent = parent;
		transform.position = target.transform.position;

		StartCoroutine(CoMove());
	}

	public void Create(string text, int layer, Transform parent, Vector3 position, float t = 0)
	{
		time = t;
		floaterText.text = text;
		floaterText.Commit();
		floaterText.SortingOrder = layer;
		floaterText.color = new Color(1, 1, 1, 1);
		transform.localScale = Vector3.zero;
		transform.parent = parent;
		transform.position = position;

		StartCoroutine(CoMove());
	}

	IEnumerator CoMove()
	{
        // Starting 50 units low means the 80 to 150 unit rise ends 30 to 100 units above the given
        // position.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 50, 0);
        yield return new WaitForSeconds(0.1f);

        transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.2f).SetEase(Ease.OutSine);
        transform.DOLocalMove(new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + Random.Range(80, 150), 0), 0.2f).SetEase(Ease.OutSine);

		if(time == 0) 
		{
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			yield return new WaitForSeconds(time);
		}

        // The transform is despawned 1.3 to 1.6 seconds after this, so the 3 second shrink and 2
        // second sink are cut off by DOKill.
        transform.DOScale(new Vector3(0.5f, 0.5f, 1), 3).SetEase(Ease.InSine);
        transform.DOLocalMove(new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 200, 0), 2).SetEase(Ease.InSine);

		yield return new WaitForSeconds(Random.Range(0.8f, 1.1f));

		DOTween.ToAlpha(() => floaterText.color, x => floaterText.color = x, 0, 0.5f);

		yield return new WaitForSeconds(0.5f);
		// Stops this transform's scale and move tweens before the object goes back to the pool.
		transform.DOKill();
		PathologicalGames.PoolManager.Pools["Pool"].Despawn(gameObject.transform);
	}
}

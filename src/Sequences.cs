/*
 * Raises and turns the target together, then flattens it, while a relative move along x spans the
 * whole run; the result plays forward and back four times.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Creates a sequence of tweens on the target transform and loops it.
/// </summary>
public class Sequences : MonoBehaviour {

	public Transform target;

	void Start () {

		//The simple way to create Sequences
		Sequence seq = DOTween .Sequence();
		seq .Append(target.DOMoveY(2, 1));
		seq .Join(target.DORotate(new Vector3(0, 135, 0), 1));
		seq .Append(target.DOScaleY(.2f, 1));
		// Duration() is two seconds here, the length of the two appended steps, so the x move
		// lasts as long as the rest.
		seq .Insert(0, target.DOMoveX(4, seq .Duration()).SetRelative());
		seq .SetLoops(4, LoopType.Yoyo);
	}
}

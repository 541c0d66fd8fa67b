/*
 * Initialises DOTween and moves two cubes by (-2, 2, 0) back and forth forever, one through the
 * DOMove shortcut and one through a generic getter and setter.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// - SHORTCUTS
/// All the extensions are in DG.Tweening.ShortcutExtensions, which you can include/exclude as you see fit
/// </summary>

public class Basics : MonoBehaviour {

	public Transform cubeA;
	public Transform cubeB;

	void Start() {
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		// Move cubeA by (-2, 2, 0) over 1 second, relative, looping back and forth
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

		// Same as above, but using To instead
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
	}
}

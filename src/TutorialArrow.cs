/*
 * Pooled arrow that bobs up and down while canPoint is true. PointTo restarts the bob loop,
 * spawning fades it in, CoRemove fades it out and then despawns it, and despawning stops the loop.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using DG.Tweening;

public class TutorialArrow : MonoBehaviour {

    public tk2dSprite sprite;
    private IEnumerator pointRoutine;
    public bool canPoint;

    void Awake()
    {
        // Creates the enumerator early, so StopCoroutine always has a reference even before the
        // first PointTo call.
        pointRoutine = CoPoint();
    }

    public void PointTo()
    {
        canPoint = true;
        // Stops the previous loop so that repeated PointTo calls never run two bob loops at once.
        StopCoroutine(pointRoutine);
        pointRoutine = CoPoint();
        StartCoroutine(pointRoutine);
        sprite.SortingOrder = GameController.Instance.GetNextHighestSortLayer();
    }

    void OnSpawned()
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        Holoville.HOTween.HOTween.To(sprite, 0.2f, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f), false, EaseType.EaseOutSine, 0);
    }

    void OnDespawned()
    {
        canPoint = false;
        StopCoroutine(pointRoutine);
    }

    public IEnumerator CoRemove()
    {
        Holoville.HOTween.HOTween.To(sprite, 0.2f, "color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f), false, EaseType.EaseOutSine, 0);

        yield return new WaitForSeconds(0.2f);

        PathologicalGames.PoolManager.Pools["Pool"].Despawn(transform);   
    }

    public IEnumerator CoPoint()
    {
        while (canPoint)
        {
            // Each 0.75 second wait outlasts the 0.5 second tween, so one move ends before the
            // next starts.
            transform.DOMoveY(transform.position.y + 50, 0.5f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(0.75f);
            transform.DOMoveY(transform.position.y - 50, 0.5f).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(0.75f);
        }
    }
}

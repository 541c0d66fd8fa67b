/*
 * Makes a flame sprite flicker: an endless coroutine tweens its colour every 0.1 seconds to white
 * with a random alpha between 0.5 and 0.9, and Flicker keeps the coroutine handle.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class loadFlameFlicker : MonoBehaviour
{
    public tk2dSprite flame;
    public Coroutine flicker;

    /// <summary>
    /// Each call starts another loop and replaces the stored handle.
    /// </summary>
    public void Flicker()
    {
        this.flicker = StartCoroutine(this.CoFlicker());
    }

    private IEnumerator CoFlicker()
    {
        while (true)
        {
            HOTween.To(this.flame, 0.1f, "color", new Color(1f, 1f, 1f, UnityEngine.Random.Range(0.5f, 0.9f)), false, EaseType.EaseOutSine, 0f);
            yield return new WaitForSeconds(0.1f);
            HOTween.To(this.flame, 0.1f, "color", new Color(1f, 1f, 1f, UnityEngine.Random.Range(0.5f, 0.9f)), false, EaseType.EaseOutSine, 0f);
            yield return new WaitForSeconds(0.1f);
        }
    }
}

/*
 * Static UI helpers: the screen height, turning the colliders of every "button"-tagged object on
 * or off, and a coroutine that shakes an object around its local position.
 */
using UnityEngine;
using System.Collections;

public static class UIUtility
{
	public static int GetScreenHeight()
	{
		return Screen.height;
	}

	/// <summary>
	/// FindGameObjectsWithTag finds only active objects, so inactive buttons keep their collider
	/// state.
	/// </summary>
	public static void ToggleButtons(bool active)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("button");

		foreach(GameObject button in buttons)
		{
			button.GetComponent<BoxCollider>().enabled = active;
		}
	}

	/// <summary>
	/// Each frame this moves x and y by up to strength either way, then restores the starting
	/// position once time seconds have passed.
	/// </summary>
	public static IEnumerator CoShake(float strength, float time, GameObject target)
	{
		Vector3 origin = target.transform.localPosition;
		float end = Time.time + time;
		while(Time.time < end)
		{
			target.transform.localPosition = origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
			yield return null;
		}
		target.transform.localPosition = origin;
	}
}

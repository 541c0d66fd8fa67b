/*
 * Plays a burst of particles with a material chosen by shape, then after two seconds despawns the
 * object back to the "Pool" pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class MixParticleController : MonoBehaviour 
{
	public ParticleSystem part;
	public Material[] materials;

	public enum ParticleType
	{
		circle,
		square,
		triangle,
		x,
		skull
	}

	public void Display (ParticleType type) {
		part.Clear();
		// The enum value indexes materials, so the array order must match it, from circle at 0 to
		// skull at 4.
		part.GetComponent<ParticleSystemRenderer>().material = materials[(int)type];
		part.Play();
		StartCoroutine(CoRemove());
	}

	IEnumerator CoRemove()
	{
		yield return new WaitForSeconds(2f);
		PoolManager.Pools["Pool"].Despawn(transform, PoolManager.Pools["Pool"].transform);
	}
}

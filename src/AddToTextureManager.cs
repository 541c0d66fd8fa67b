/*
 * Registers this object's GAF clip asset with TextureManager once, and LoadController cleans those
 * clips between scenes.
 */
using UnityEngine;
using GAF.Core;

public class AddToTextureManager : MonoBehaviour
{
	void Start ()
	{		
		if(!TextureManager.Instance.clips.Contains(GetComponent<GAFMovieClip>().asset))
			TextureManager.Instance.clips.Add(GetComponent<GAFMovieClip>().asset);
	}
}

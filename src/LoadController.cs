/*
 * Runs in the loading scene. If any GAF clips were registered, it cleans them and unloads unused
 * assets between short waits. It then loads the scene named in the "sceneToLoad" pref.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class LoadController : MonoBehaviour
{
	void Start ()
	{				
		StartCoroutine(CoLoad());	
	}

	IEnumerator CoLoad()
	{
		bool cleaned = false;
		if (TextureManager.Instance.clips.Count > 0) 
		{
			TextureManager.Instance.Clean ();
			cleaned = true;
		}

		if(cleaned)
		{
			yield return new WaitForSeconds(0.1f);
			Resources.UnloadUnusedAssets();
			yield return new WaitForSeconds(0.1f);
		}		

		LoadManager.Instance.LoadSceneWithoutOverlay(ObscuredPrefs.GetString("sceneToLoad"));
	}
}

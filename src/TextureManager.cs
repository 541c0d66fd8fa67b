/*
 * Keeps a single instance alive across scene loads. Clean makes each listed GAF asset drop its
 * loaded texture references, then empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using GAFInternal;
using GAFInternal.Assets;

public class TextureManager : MonoBehaviour
{
    public static TextureManager Instance { get; private set; }

    public List<GAFAnimationAssetInternal> clips = new List<GAFAnimationAssetInternal>();
	// Use this for initialization
	private void Start () {
		if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad (this.gameObject);
	}
	
	private void OnDestroy(){
        // A destroyed duplicate must not clear the static reference held by the surviving
        // instance.
        if (Instance == this) {
            Instance = null;
        }
    }
    
    public void Clean () {
        for (int i = 0; i < clips.Count; ++i) {
            clips[i].dropLoadedTexturesReferences();
        }
        clips.Clear();
    }
}

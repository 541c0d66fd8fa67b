/*
 * Looks up GAF texture resources by name, either from a list filled in through the inspector or
 * through a static helper that only asserts and returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using GAFInternal.Assets;

namespace GAF
{
	namespace Demo
	{
		[AddComponentMenu("GAF/Demo/GAFCustomResourceLoader")]
		public class GAFCustomResourceLoader : MonoBehaviour {
			
			[SerializeField]
			private List<GAFTexturesResourceInternal> PreloadedResources = new List<GAFTexturesResourceInternal>();
			
			public GAFTexturesResourceInternal getResource(string _ResourceName)
			{
				// Find returns the first entry whose name matches, or null when none does.
				return PreloadedResources.Find(resource => resource.name == _ResourceName);
			}
		}
		
		public static class GAFCustomStaticResourceLoader
		{
			public static /* Think carefully if you want to use it in release. It's better to bundle you assets and load it via resources mechanism*/GAFTexturesResourceInternal getResource(string _ResourceName)
			{
				GAFTexturesResourceInternal resource = null;
				// The assertion is given false, so every call reports it and the method returns
				// null.
				GAFInternal.Utils.GAFUtils.Assert(false, "[GAF] GAFCustomStaticResourceLoader::getResource - is supposed to work only in editor and as example.\n Extend it if you want it to work in final builds!");
				return resource;
			}
		}
	}

}

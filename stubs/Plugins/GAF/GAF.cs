// Stand-in for the GAF animation plugin: a movie clip plays frames from 1 at 30 fps, looping over
// its asset's frames, and calls the triggers added on a frame each time that frame plays. The
// asset is a blank placeholder named after the clip's prefab; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Assets
{
	public class GAFAnimationAssetInternal : UnityEngine.Object
	{
		public int framesCount = 900;

		public void dropLoadedTexturesReferences() { }
	}

	public class GAFTexturesResourceInternal : UnityEngine.Object { }
}

namespace GAFInternal.Utils
{
	public static class GAFUtils
	{
		public static void Assert(bool condition, string message)
		{
			if (!condition) Debug.LogWarning(message);
		}
	}
}

// Scripts that import only GAF.Core name the clip type without a namespace; it resolves to this
// base, which every clip derives from.
public class GAFBaseClip : MonoBehaviour { }

namespace GAFInternal.Core
{
	public class GAFBaseClip : global::GAFBaseClip
	{
		const float FramesPerSecond = 30f;

		[SerializeField] GAFInternal.Assets.GAFAnimationAssetInternal clipAsset;
		readonly Dictionary<uint, List<Action<GAFBaseClip>>> triggers = new Dictionary<uint, List<Action<GAFBaseClip>>>();
		float frameTime;

		public uint currentFrameNumber { get; private set; }

		public GAFInternal.Assets.GAFAnimationAssetInternal asset
		{
			get
			{
				if (clipAsset == null) clipAsset = new GAFInternal.Assets.GAFAnimationAssetInternal { name = gameObject.name.Replace("(Clone)", string.Empty) };
				return clipAsset;
			}
			set { clipAsset = value; }
		}

		public int addTrigger(Action<GAFBaseClip> callback, uint frameNumber)
		{
			List<Action<GAFBaseClip>> list;
			if (!triggers.TryGetValue(frameNumber, out list)) triggers[frameNumber] = list = new List<Action<GAFBaseClip>>();
			list.Add(callback);
			return list.Count;
		}

		public void gotoAndPlay(uint frameNumber)
		{
			currentFrameNumber = 0;
			frameTime = 0f;
			PlayFrame(frameNumber);
		}

		void Update()
		{
			if (currentFrameNumber == 0) PlayFrame(1);
			frameTime += Time.deltaTime;
			while (frameTime >= 1f / FramesPerSecond)
			{
				frameTime -= 1f / FramesPerSecond;
				PlayFrame(currentFrameNumber >= asset.framesCount ? 1 : currentFrameNumber + 1);
			}
		}

		void PlayFrame(uint frame)
		{
			currentFrameNumber = frame;
			List<Action<GAFBaseClip>> list;
			if (triggers.TryGetValue(frame, out list))
				foreach (var callback in list.ToArray()) callback(this);
		}
	}
}

namespace GAF.Core
{
	public class GAFMovieClip : GAFInternal.Core.GAFBaseClip { }
}

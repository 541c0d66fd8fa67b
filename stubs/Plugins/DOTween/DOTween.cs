// Stand-in for DOTween's front (DG.Tweening: DOTween, the Transform shortcut extensions, Ease,
// RotateMode, LogBehaviour). The tweens themselves are in Tween.cs.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { InQuad, OutQuad, InSine, OutSine, InOutSine, OutBack, OutElastic }

	public enum RotateMode { Fast }

	public enum LogBehaviour { ErrorsOnly }

	public static class DOTween
	{
		/// <summary>
		/// All three arguments are ignored here, while DOTween uses them to set tween recycling,
		/// safe mode and how much it logs.
		/// </summary>
		public static void Init(bool recycle, bool safeMode, LogBehaviour logBehaviour) { TweenRunner.Ensure(); }

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			return new Tweener(null, () => getter(), v => setter((Vector3)v), endValue, duration);
		}

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
		{
			return new Tweener(null, () => getter().a, v =>
			{
				Color c = getter();
				c.a = (float)v;
				setter(c);
			}, endValue, duration);
		}

		public static Sequence Sequence() { return new Sequence(); }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.position, v => t.position = (Vector3)v, endValue, duration);
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.position.x, v => t.position = new Vector3((float)v, t.position.y, t.position.z), endValue, duration);
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.position.y, v => t.position = new Vector3(t.position.x, (float)v, t.position.z), endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			// snapping is ignored here; in DOTween, true rounds the moved values to whole numbers.
			return new Tweener(t, () => t.localPosition, v => t.localPosition = (Vector3)v, endValue, duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.localScale, v => t.localScale = (Vector3)v, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.localScale.y, v => t.localScale.y = (float)v, endValue, duration);
		}

		// End values are Euler angles; the rotation takes the short way.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.rotation, v => t.rotation = (Quaternion)v, Quaternion.Euler(endValue), duration);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
		{
			return new Tweener(t, () => t.localRotation, v => t.localRotation = (Quaternion)v, Quaternion.Euler(endValue), duration);
		}

		// Swings the scale out by punch and back, vibrato half waves, ending at the start scale.
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			// elasticity is ignored here, while DOTween uses it (0 to 1) to set how far the scale
			// goes past its start when swinging back.
			var tween = new Tweener(t, () => t.localScale, v => t.localScale = (Vector3)v, punch, duration);
			tween.waves = vibrato;
			return tween;
		}

		// Kills the DOTween tweens (not HOTween's) whose target is this transform.
		public static void DOKill(this Transform t) { TweenRunner.Kill(x => !x.hot && ReferenceEquals(x.target, t)); }
	}
}

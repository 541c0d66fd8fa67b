// Stand-in for HOTween (Holoville.HOTween: HOTween, TweenParms, EaseType; Holoville.HOTween.Core):
// tweens of a target's property or field, named as a string, run by the DOTween stand-in's
// runner and marked as HOTween's so the two plugins kill only their own.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseOutQuad, EaseInBack, EaseOutBack, EaseOutBounce }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();

		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}
	}

	public static class HOTween
	{
		public static void To(object target, float duration, string propName, object endValue, bool isRelative, EaseType easeType, float delay)
		{
			Tweener t = PropertyTween.Make(target, duration, propName, endValue);
			t.relative = isRelative;
			t.delay = delay;
		}

		public static void To(object target, float duration, TweenParms parms)
		{
			foreach (var prop in parms.props) PropertyTween.Make(target, duration, prop.Key, prop.Value);
		}

		// Swings the value around its start by amount times strength, in the given number of half
		// waves fading out, and ends at the start value.
		public static void Shake(object target, float duration, string propName, object amount, float halfWaves, float strength)
		{
			object scaled = Tweener.Unpack(Tweener.Pack(amount).Select(x => x * strength).ToArray(), amount.GetType());
			PropertyTween.Make(target, duration, propName, scaled).waves = halfWaves;
		}

		public static void Kill() { TweenRunner.Kill(t => t.hot); }

		public static void Kill(object target) { TweenRunner.Kill(t => t.hot && ReferenceEquals(t.target, target)); }
	}
}

namespace Holoville.HOTween.Core
{
	// Makes a HOTween tween of the target's property or field of that name. A Quaternion member
	// takes its end value as Euler angles (a Vector3).
	internal static class PropertyTween
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Tweener Make(object target, float duration, string name, object endValue)
		{
			PropertyInfo p = target.GetType().GetProperty(name, Members);
			FieldInfo f = p == null ? target.GetType().GetField(name, Members) : null;
			if ((p != null ? p.PropertyType : f.FieldType) == typeof(Quaternion) && endValue is Vector3 euler) endValue = Quaternion.Euler(euler);
			var t = new Tweener(target, () => p != null ? p.GetValue(target, null) : f.GetValue(target), v =>
			{
				if (p != null) p.SetValue(target, v, null);
				else f.SetValue(target, v);
			}, endValue, duration);
			t.hot = true;
			return t;
		}
	}
}

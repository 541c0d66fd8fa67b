// Stand-in for DOTween's tween core (DG.Tweening: Tween, Tweener, Sequence, TweenCallback,
// LoopType) and its hidden runner. Shared by the HOTween stand-in. Values are tweened as float
// arrays (float, Vector3, Color, Quaternion); eases are all linear; time is the engine's virtual
// time, advanced by a persistent runner component that is made on first use and dropped on
// Engine.Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal readonly object target;
		internal float duration, delay, time;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool relative, started, killed, hot;
		internal TweenCallback onComplete;
		readonly int madeInFrame = Time.frameCount;

		internal Tween(object target, float duration)
		{
			this.target = target;
			this.duration = duration;
			TweenRunner.Add(this);
		}

		public Tween SetEase(Ease ease) { return this; }
		public Tween SetRelative() { relative = true; return this; }
		public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
		public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
		public float Duration() { return duration; }

		// Length including the delay and all loops (one loop when infinite).
		internal float Span { get { return delay + duration * Math.Max(loops, 1); } }

		internal virtual void Begin() { }

		// Shows the state at progress p (0..1) of one loop.
		internal abstract void Apply(float p);

		// Shows the state at time t since the tween was made; start values are taken when t first
		// passes the delay.
		internal void Goto(float t)
		{
			if (!started && t < delay) return;
			if (!started)
			{
				started = true;
				Begin();
			}
			float c = duration > 0f ? Math.Max(t - delay, 0f) / duration : 1f;
			if (loops >= 0) c = Math.Min(c, Math.Max(loops, 1));
			int n = (int)c;
			float p = c - n;
			if (n > 0 && p == 0f)
			{
				n--;
				p = 1f;
			}
			Apply(loopType == LoopType.Yoyo && n % 2 == 1 ? 1f - p : p);
		}

		// Advances a top-level tween, from the frame after the one it was made in; true when it is
		// over (done, killed or its target destroyed).
		internal bool Step(float dt)
		{
			var o = target as UnityEngine.Object;
			if (killed || !ReferenceEquals(o, null) && o == null) return true;
			if (Time.frameCount == madeInFrame) return false;
			time += dt;
			bool done = loops >= 0 && time + 0.0001f >= Span;
			Goto(done ? Span : time);
			if (!done) return false;
			onComplete?.Invoke();
			return true;
		}
	}

	public sealed class Tweener : Tween
	{
		readonly Func<object> get;
		readonly Action<object> set;
		readonly object to;
		float[] from, end;

		// When above 0, `to` is an amplitude: the value swings this many half waves around its start,
		// fading out, and ends where it started (punch, shake).
		internal float waves;

		internal Tweener(object target, Func<object> get, Action<object> set, object to, float duration) : base(target, duration)
		{
			this.get = get;
			this.set = set;
			this.to = to;
		}

		internal override void Begin()
		{
			from = Pack(get());
			end = Pack(to);
			if (relative) end = end.Select((x, i) => x + from[i]).ToArray();
			if (to is Quaternion && from.Select((x, i) => x * end[i]).Sum() < 0f) end = end.Select(x => -x).ToArray();
		}

		internal override void Apply(float p)
		{
			float wave = (1f - p) * (float)Math.Sin(Math.PI * waves * p);
			set(Unpack(from.Select((x, i) => waves > 0f ? x + end[i] * wave : x + (end[i] - x) * p).ToArray(), to.GetType()));
		}

		internal static float[] Pack(object value)
		{
			switch (value)
			{
				case float f: return new[] { f };
				case Vector3 v: return new[] { v.x, v.y, v.z };
				case Color c: return new[] { c.r, c.g, c.b, c.a };
				default:
					var q = (Quaternion)value;
					return new[] { q.x, q.y, q.z, q.w };
			}
		}

		internal static object Unpack(float[] a, Type type)
		{
			if (type == typeof(float)) return a[0];
			if (type == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
			if (type == typeof(Color)) return new Color(a[0], a[1], a[2], a[3]);
			float m = (float)Math.Sqrt(a.Sum(x => x * x));
			return new Quaternion(a[0] / m, a[1] / m, a[2] / m, a[3] / m);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> steps = new List<KeyValuePair<float, Tween>>();
		float lastStart;

		internal Sequence() : base(null, 0f) { }

		public Sequence Append(Tween t)
		{
			lastStart = duration;
			return Insert(lastStart, t);
		}

		public Sequence Join(Tween t) { return Insert(lastStart, t); }

		// The tween no longer runs on its own; the sequence moves it.
		public Sequence Insert(float atPosition, Tween t)
		{
			TweenRunner.Remove(t);
			steps.Add(new KeyValuePair<float, Tween>(atPosition, t));
			duration = Math.Max(duration, atPosition + t.Span);
			return this;
		}

		internal override void Apply(float p)
		{
			foreach (var step in steps) step.Value.Goto(p * duration - step.Key);
		}
	}

	// The hidden persistent component that advances every top-level tween each frame.
	internal sealed class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		static readonly List<Tween> tweens = new List<Tween>();

		static TweenRunner()
		{
			Engine.OnReset += () =>
			{
				tweens.Clear();
				instance = null;
			};
		}

		internal static void Ensure()
		{
			if (instance != null) return;
			var go = new GameObject("[Tweens]");
			instance = go.AddComponent<TweenRunner>();
			DontDestroyOnLoad(go);
		}

		internal static void Add(Tween t)
		{
			Ensure();
			tweens.Add(t);
		}

		internal static void Remove(Tween t) { tweens.Remove(t); }

		internal static void Kill(Func<Tween, bool> match)
		{
			foreach (Tween t in tweens.Where(match).ToList())
			{
				t.killed = true;
				tweens.Remove(t);
			}
		}

		void Update()
		{
			foreach (Tween t in tweens.ToList()) if (t.Step(Time.deltaTime)) tweens.Remove(t);
		}
	}
}

// Stand-in for the Unity player loop: object registry, life cycle (Awake, Start, Update,
// OnDestroy), messages, coroutines, virtual time advanced in frames, scenes made by builders that
// the host registers by name, the filling of serialized references after a scene or prefab is
// built, and Instantiate as a deep copy. `Engine` is the stand-in's own control surface for the
// host and the tests; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>
	/// Takes a single type. Unity's attribute also has constructors for two and three types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	/// <summary>
	/// The menu name is dropped. In Unity it places the script in the editor's Add Component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public static class Engine
	{
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<GameObject> loaded = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static string pendingScene;
		static int loadingDepth;

		internal static int AssetDepth;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static string activeScene = string.Empty;

		/// <summary>Where logs go (Debug.Log, print, errors).</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Raised by Reset so stand-ins can drop their static state.</summary>
		public static event Action OnReset;

		public static IEnumerable<GameObject> Live { get { return live.Where(g => !g.destroyed); } }

		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

		/// <summary>Destroys every object and clears time, statics of the stand-ins and errors.</summary>
		public static void Reset()
		{
			foreach (GameObject go in live.ToList()) if (go.transform.parent == null) DestroyNow(go);
			live.Clear(); components.Clear(); unstarted.Clear(); coroutines.Clear(); destroyQueue.Clear();
			timedDestroys.Clear(); pendingAwake.Clear(); loaded.Clear(); keysUp.Clear();
			pendingScene = null; loadingDepth = 0; AssetDepth = 0; activeScene = string.Empty;
			Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0; QuitRequested = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Errors.Clear();
			OnReset?.Invoke();
		}

		/// <summary>Runs one frame of dt seconds of virtual time.</summary>
		public static void Frame(float dt = 1f / 30f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			foreach (var pair in timedDestroys.Where(p => p.Key <= Time.time).ToList())
			{
				timedDestroys.Remove(pair);
				destroyQueue.Add(pair.Value);
			}
			foreach (MonoBehaviour mb in unstarted.ToList())
			{
				if (mb.destroyed) { unstarted.Remove(mb); continue; }
				if (!mb.awoken || !mb.isActiveAndEnabled) continue;
				unstarted.Remove(mb);
				mb.started = true;
				Call(mb, "Start", null);
			}
			// Rigidbody2D bodies step here once per frame with the frame's dt, in component order
			// among the Updates. Unity steps physics on its fixed timestep and calls FixedUpdate,
			// which this loop never calls.
			foreach (Component c in components.ToList())
			{
				var mb = c as MonoBehaviour;
				if (mb != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update", null);
				else if (c is Rigidbody2D body && !c.destroyed && c.gameObject.activeInHierarchy) body.Step(dt);
			}
			foreach (Coroutine co in coroutines.ToList()) Step(co);
			coroutines.RemoveAll(co => co.done);
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			keysUp.Clear();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		/// <summary>Runs frames until the given seconds of virtual time have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			float end = Time.time + seconds - dt / 2f;
			while (Time.time < end && !QuitRequested) Frame(dt);
		}

		/// <summary>The key counts as released (Input.GetKeyUp) during the next frame.</summary>
		public static void PressKey(KeyCode key) { keysUp.Add(key); }

		/// <summary>Sends OnApplicationFocus to every live behaviour.</summary>
		public static void Focus(bool hasFocus)
		{
			foreach (GameObject go in Live.ToList()) SendMessage(go, "OnApplicationFocus", hasFocus, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Makes a prefab asset: built objects get no life cycle until instantiated.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			AssetDepth++;
			try
			{
				var root = new GameObject(name);
				build?.Invoke(root);
				Fill(root);
				return root;
			}
			finally { AssetDepth--; }
		}

		internal static void Register(GameObject go)
		{
			live.Add(go);
			if (loadingDepth > 0) loaded.Add(go);
		}

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			if (!go.isAsset)
			{
				components.Add(c);
				if (c is MonoBehaviour mb) unstarted.Add(mb);
			}
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(req.type) == null) AddComponent(go, req.type);
			Component c = Attach(go, type);
			if (go.isAsset) return c;
			if (loadingDepth > 0) pendingAwake.Add(c);
			else if (go.activeInHierarchy) Activate(c);
			return c;
		}

		static void Activate(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			try { c.OnActivated(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset || loadingDepth > 0) return;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				if (t.gameObject.activeInHierarchy != active) continue;
				foreach (Component c in t.gameObject.components.ToList())
				{
					if (active) Activate(c);
					else if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
				}
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			if (t > 0f) timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			var go = obj as GameObject;
			if (go == null)
			{
				// A Transform given here is marked destroyed like any other component. Unity
				// refuses to destroy a Transform and logs an error instead.
				DestroyComponent((Component)obj);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
			go.transform.SetParent(null, false);
			go.transform.destroyed = true;
			go.destroyed = true;
			live.Remove(go);
			components.Remove(go.transform);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken) Call(mb, "OnDestroy", null);
				StopCoroutines(co => co.owner == mb);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		internal static void LoadScene(string name)
		{
			if (!builders.ContainsKey(name)) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else pendingScene = name;
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
			activeScene = name;
			Log("[scene] " + name);
			loadingDepth++;
			try
			{
				builders[name]();
				foreach (GameObject go in loaded.ToList()) if (!go.destroyed && go.transform.parent == null) Fill(go);
			}
			catch (Exception e) { Debug.LogException(e); }
			finally { loadingDepth--; }
			loaded.Clear();
			var awake = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (Component c in awake) if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
		}

		// ---- Serialized references ----

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		/// <summary>
		/// Fills every still-null serialized Component or GameObject field in the tree: with the
		/// object of that name, or the only component of that type, already in the tree, or one on
		/// the object itself or its parents; else with
		/// a new child named after the field that holds a new component of that type. While a scene
		/// loads, the objects its builder has made so far count as in the tree. Components
		/// filled once are left alone, so a builder may fill early and set fields back to null.
		/// </summary>
		public static void Fill(GameObject root)
		{
			if (root.isAsset) AssetDepth++;
			try { FillTree(root); }
			finally { if (root.isAsset) AssetDepth--; }
		}

		static void FillTree(GameObject root)
		{
			var candidates = (loadingDepth > 0 && !root.isAsset
				? loaded.Where(g => !g.destroyed).SelectMany(g => g.components)
				: root.GetComponentsInChildren<Component>(true)).Where(c => !c.gameObject.madeByFill).ToList();
			var work = new Queue<Component>(root.GetComponentsInChildren<Component>(true).Where(c => !c.referencesFilled));
			int made = 0;
			while (work.Count > 0 && made < 10000)
			{
				Component c = work.Dequeue();
				c.referencesFilled = true;
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					Type ft = f.FieldType;
					bool isObject = ft == typeof(GameObject);
					if (!isObject && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
					if (!Object.IsNull(f.GetValue(c) as Object)) continue;
					var named = candidates.FirstOrDefault(x => x.name == f.Name && (isObject ? x is Transform : ft.IsInstanceOfType(x)));
					var typed = isObject || ft == typeof(Transform) ? null : candidates.Where(ft.IsInstanceOfType).ToList();
					Component found = named ?? (typed != null && typed.Count == 1 ? typed[0] : null);
					for (Transform t = c.transform; found == null && typed != null && t != null; t = t.parent)
						found = t.GetComponent(ft);
					if (found == null)
					{
						var child = new GameObject(f.Name) { madeByFill = true };
						child.transform.SetParent(c.transform, false);
						found = isObject ? child.transform : ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
						made++;
						foreach (Component added in child.components) work.Enqueue(added);
					}
					f.SetValue(c, isObject ? (object)found.gameObject : found);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			int depth = AssetDepth;
			AssetDepth = 0;
			GameObject clone;
			try { clone = CloneTree(source, null, map); }
			finally { AssetDepth = depth; }
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform))
					foreach (FieldInfo f in SerializedFields(src.GetType()))
					{
						object value;
						if (TryCopy(f.GetValue(src), map, out value)) f.SetValue(pair.Value, value);
					}
			foreach (Component c in clone.GetComponentsInChildren<Component>(true).ToList())
			{
				c.referencesFilled = true;
				if (loadingDepth > 0) pendingAwake.Add(c);
				else if (c.gameObject.activeInHierarchy) Activate(c);
			}
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = Attach(go, c.GetType());
			foreach (Transform child in source.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>
		/// A reference value that is not an Object, string, array or List (a [Serializable] class,
		/// for one) gives false, so the clone keeps the value its own initializer set. Unity copies
		/// such values field by field into the clone.
		/// </summary>
		static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null) return true;
			if (value is Object o)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped)) copy = mapped;
				return true;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string) return true;
			if (value is Array array)
			{
				var result = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item;
					if (!TryCopy(array.GetValue(i), map, out item)) return false;
					result.SetValue(item, i);
				}
				copy = result;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object element in (IList)value)
				{
					object item;
					if (!TryCopy(element, map, out item)) return false;
					list.Add(item);
				}
				copy = list;
				return true;
			}
			return false;
		}

		// ---- Messages ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return byName[name] = found;
		}

		static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			bool found = false;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb && !mb.destroyed) found |= Call(mb, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines) if (match(co)) co.done = true;
		}

		static void Step(Coroutine co)
		{
			if (co.done) return;
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			if (co.wait is WaitForSeconds && Time.time + 0.0001f < co.resumeAt) return;
			if (co.wait is Coroutine other && !other.done) return;
			co.wait = null;
			Advance(co);
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = current;
				if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only the name is kept. Unity's Scene also carries the build index, path and load state.
	/// </summary>
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
	}
}

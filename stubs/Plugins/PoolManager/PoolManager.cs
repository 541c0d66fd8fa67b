// Stand-in for the PathologicalGames pool manager: pools register under their poolName when they
// wake, spawn prefabs registered by name or given as a prefab, reuse despawned instances, send
// OnSpawned/OnDespawned, despawn spawned particles once they are no longer alive and audio once it
// has stopped, and can be destroyed by name or all at once.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		public delegate void OnCreatedDelegate(SpawnPool pool);

		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
		readonly Dictionary<string, OnCreatedDelegate> onCreated = new Dictionary<string, OnCreatedDelegate>();

		internal SpawnPoolsDict()
		{
			Engine.OnReset += () => { pools.Clear(); onCreated.Clear(); };
		}

		public SpawnPool this[string poolName] { get { return pools[poolName]; } }

		public bool ContainsKey(string poolName) { return pools.ContainsKey(poolName); }

		public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
		{
			OnCreatedDelegate existing;
			onCreated[poolName] = onCreated.TryGetValue(poolName, out existing) ? existing + createdDelegate : createdDelegate;
		}

		internal void Add(SpawnPool pool)
		{
			if (pools.ContainsKey(pool.poolName))
			{
				Debug.LogError("A pool with the name '" + pool.poolName + "' already exists.");
				return;
			}
			pools[pool.poolName] = pool;
			OnCreatedDelegate created;
			if (onCreated.TryGetValue(pool.poolName, out created)) created(pool);
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (pools.TryGetValue(pool.poolName, out registered) && registered == pool) pools.Remove(pool.poolName);
		}

		/// <summary>Unregisters the pool and despawns its instances; the pool object stays.</summary>
		public bool Destroy(string poolName)
		{
			// PoolManager's Destroy also destroys the pool's GameObject; this stub only
			// unregisters the pool and despawns its instances, so nothing is destroyed.
			SpawnPool pool;
			if (!pools.TryGetValue(poolName, out pool)) return false;
			pools.Remove(poolName);
			pool.DespawnAll();
			return true;
		}

		public void DestroyAll()
		{
			foreach (string poolName in pools.Keys.ToList()) Destroy(poolName);
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = string.Empty;
		/// <summary>Prefabs that Spawn(name) finds by their name.</summary>
		public List<Transform> prefabs = new List<Transform>();

		readonly List<Transform> spawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake()
		{
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }

		public Transform Spawn(string prefabName)
		{
			Transform prefab = prefabs.FirstOrDefault(p => p.name == prefabName);
			if (prefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
				return null;
			}
			return Spawn(prefab);
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

		public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }

		/// <summary>
		/// Instances are made only when no despawned one of that prefab is free. None are
		/// preloaded, limited in number or culled, which PoolManager's prefab pools can be set to
		/// do.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
		{
			Transform instance = prefabOf.Where(p => p.Value == prefab && p.Key != null && !spawned.Contains(p.Key)).Select(p => p.Key).FirstOrDefault();
			if (instance == null)
			{
				instance = Instantiate(prefab);
				prefabOf[instance] = prefab;
			}
			spawned.Add(instance);
			instance.parent = transform;
			instance.position = position;
			instance.rotation = rotation;
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation)
		{
			var particles = Spawn(prefab.transform, position, rotation).GetComponent<ParticleSystem>();
			StartCoroutine(DespawnWhen(particles.transform, () => particles.IsAlive(true)));
			return particles;
		}

		public AudioSource Spawn(AudioSource prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

		public AudioSource Spawn(AudioSource prefab, Vector3 position, Quaternion rotation)
		{
			var audio = Spawn(prefab.transform, position, rotation).GetComponent<AudioSource>();
			StartCoroutine(DespawnWhen(audio.transform, () => audio.isPlaying));
			return audio;
		}

		IEnumerator DespawnWhen(Transform instance, System.Func<bool> alive)
		{
			yield return null;
			while (IsSpawned(instance) && alive()) yield return null;
			if (IsSpawned(instance)) Despawn(instance);
		}

		public void Despawn(Transform instance) { Despawn(instance, transform); }

		public void Despawn(Transform instance, Transform parent)
		{
			if (!spawned.Remove(instance))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " wasn't spawned from this pool");
				return;
			}
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = parent;
		}

		public void Despawn(Transform instance, float seconds) { StartCoroutine(DespawnLater(instance, seconds)); }

		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (IsSpawned(instance)) Despawn(instance);
		}

		internal void DespawnAll()
		{
			foreach (Transform instance in spawned.ToList()) Despawn(instance);
		}
	}
}

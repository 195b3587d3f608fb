// Stand-in for Pool Manager's SpawnPool: clones its prefabs under itself, reuses despawned (inactive) instances, registers in PoolManager.Pools on Awake.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		[SerializeField] string poolNameValue = "";
		bool registered;

		// The prefabs this pool makes (a host fills it); a prefab passed to Spawn is added.
		public List<Transform> prefabs = new List<Transform>();

		readonly List<Transform> spawnedList = new List<Transform>();
		readonly List<Transform> despawnedList = new List<Transform>();
		// Instance to its prefab, by reference: destroyed objects compare equal to each other.
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		int made;

		// The name in PoolManager.Pools; empty means the GameObject's name. Set after Awake, it re-registers.
		public string poolName
		{
			get { return string.IsNullOrEmpty(poolNameValue) && gameObject != null ? gameObject.name : poolNameValue; }
			set
			{
				if (registered)
					PoolManager.Pools.Remove(this);
				poolNameValue = value;
				if (registered)
					PoolManager.Pools.Add(this);
			}
		}

		public IReadOnlyList<Transform> spawned { get { Purge(); return spawnedList; } }
		public IReadOnlyList<Transform> despawned { get { Purge(); return despawnedList; } }

		void Awake()
		{
			registered = true;
			PoolManager.Pools.Add(this);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			if (prefab == null)
				return null;
			Purge();
			if (!prefabs.Contains(prefab))
				prefabs.Add(prefab);
			Transform instance = despawnedList.Find(t => prefabOf[t] == prefab);
			if (instance != null)
			{
				despawnedList.Remove(instance);
				instance.parent = transform;
				instance.position = pos;
				instance.rotation = rot;
			}
			else
			{
				instance = (Transform)Object.Instantiate(prefab, pos, rot);
				instance.name = prefab.name + (++made).ToString("000");
				instance.parent = transform;
				prefabOf[instance] = prefab;
			}
			spawnedList.Add(instance);
			instance.gameObject.SetActive(true);
			return instance;
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			Transform prefab = prefabs.Find(p => p != null && p.name == prefabName);
			if (prefab == null)
			{
				Debug.LogWarning("SpawnPool " + poolName + ": no prefab named " + prefabName);
				return null;
			}
			return Spawn(prefab, pos, rot);
		}

		public void Despawn(Transform instance)
		{
			if (instance == null || !spawnedList.Remove(instance))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			despawnedList.Add(instance);
			instance.parent = transform;
			instance.gameObject.SetActive(false);
		}

		internal void DestroyInstances()
		{
			foreach (Transform instance in prefabOf.Keys)
				if (instance != null)
					Destroy(instance.gameObject);
			prefabOf.Clear();
			spawnedList.Clear();
			despawnedList.Clear();
		}

		// Instances destroyed by the game leave the pool.
		void Purge()
		{
			spawnedList.RemoveAll(t => t == null);
			despawnedList.RemoveAll(t => t == null);
			foreach (Transform dead in new List<Transform>(prefabOf.Keys))
				if (dead == null)
					prefabOf.Remove(dead);
		}
	}
}

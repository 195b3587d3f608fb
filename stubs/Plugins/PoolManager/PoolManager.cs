// Stand-in for Pool Manager's PoolManager and SpawnPoolsDict: the live SpawnPools by name; Destroy and DestroyAll destroy pools with their instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

		static PoolManager()
		{
			Engine.Resetting += () => Pools.pools.Clear();
		}
	}

	public class SpawnPoolsDict
	{
		internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!TryGetValue(key, out pool))
					throw new KeyNotFoundException("No SpawnPool named " + key);
				return pool;
			}
		}

		// A pool destroyed by other means (a scene load) counts as gone.
		public bool TryGetValue(string poolName, out SpawnPool spawnPool)
		{
			if (poolName != null && pools.TryGetValue(poolName, out spawnPool))
			{
				if (spawnPool != null)
					return true;
				pools.Remove(poolName);
			}
			spawnPool = null;
			return false;
		}

		public void Destroy(string poolName)
		{
			SpawnPool pool;
			if (!TryGetValue(poolName, out pool))
			{
				Debug.LogWarning("PoolManager: no SpawnPool named " + poolName + " to destroy");
				return;
			}
			pools.Remove(poolName);
			pool.DestroyInstances();
			Object.Destroy(pool.gameObject);
		}

		public void DestroyAll()
		{
			foreach (string poolName in new List<string>(pools.Keys))
				Destroy(poolName);
		}

		// The first live pool of a name stays; a later one of the same name is refused.
		internal void Add(SpawnPool pool)
		{
			SpawnPool existing;
			if (TryGetValue(pool.poolName, out existing) && existing != pool)
				Debug.LogWarning("PoolManager: a SpawnPool named " + pool.poolName + " already exists");
			else
				pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool existing;
			if (pool.poolName != null && pools.TryGetValue(pool.poolName, out existing) && ReferenceEquals(existing, pool))
				pools.Remove(pool.poolName);
		}
	}
}

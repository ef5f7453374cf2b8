// Stand-in for PathologicalGames' PoolManager: the pools by name. In Unity a pool is a component
// placed in the scene; here a pool is made on its first lookup.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // The pool of that name. When there is none yet (or its scene was unloaded), a SpawnPool is
        // added to a new GameObject named after the pool.
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    pool = new GameObject(poolName).AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    pools[poolName] = pool;
                }
                return pool;
            }
        }
    }
}

// Stand-in for PathologicalGames' PoolManager: the pools by name. A pool is a SpawnPool component
// placed in a scene or prefab, which registers itself when it wakes.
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

        // A pool registers itself here by its name when it wakes.
        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        public SpawnPool this[string poolName]
        {
            get { return pools[poolName]; }
        }
    }
}

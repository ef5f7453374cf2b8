// Stand-in for PathologicalGames' SpawnPool and PrefabPool: instances of a prefab are kept under
// the pool's object, deactivated on Despawn and activated again on the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        void Awake()
        {
            PoolManager.Pools.Add(this);
        }

        // Adds the prefab's pool and makes its preloaded instances, despawned.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            prefabPool.Preload(transform);
        }

        // An instance of the prefab, active, under the pool's object. A prefab with no pool gets one
        // with the default settings.
        public Transform Spawn(GameObject prefab)
        {
            PrefabPool prefabPool = FindPrefabPool(prefab.transform);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab.transform);
                CreatePrefabPool(prefabPool);
            }
            return prefabPool.Spawn(transform);
        }

        // Deactivates the instance and keeps it for the next Spawn of its prefab.
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.Despawn(instance))
                {
                    return;
                }
            }
            Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
        }

        PrefabPool FindPrefabPool(Transform prefab)
        {
            foreach (PrefabPool prefabPool in prefabPools)
            {
                if (prefabPool.prefab == prefab)
                {
                    return prefabPool;
                }
            }
            return null;
        }
    }

    public class PrefabPool
    {
        internal readonly Transform prefab;

        public int preloadAmount;
        // The culling settings are held only: despawned instances are never trimmed here.
        public bool cullDespawned;
        public int cullAbove;
        public int cullDelay;
        public int cullMaxPerPass;
        public bool limitInstances;
        public int limitAmount;
        public bool limitFIFO;

        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        // Makes preloadAmount despawned instances, no more than the limit allows.
        internal void Preload(Transform group)
        {
            int amount = limitInstances ? Mathf.Min(preloadAmount, limitAmount) : preloadAmount;
            while (spawned.Count + despawned.Count < amount)
            {
                despawned.Add(MakeInstance(group));
            }
        }

        // Reuses a despawned instance, else makes a new one. At the limit, the oldest spawned
        // instance is recycled with limitFIFO, and nothing is spawned (null) without it.
        internal Transform Spawn(Transform group)
        {
            Transform instance;
            if (despawned.Count > 0)
            {
                instance = despawned[0];
                despawned.RemoveAt(0);
            }
            else if (limitInstances && spawned.Count >= limitAmount)
            {
                if (!limitFIFO || spawned.Count == 0)
                {
                    return null;
                }
                instance = spawned[0];
                spawned.RemoveAt(0);
                instance.gameObject.SetActive(false);
            }
            else
            {
                instance = MakeInstance(group);
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        internal bool Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                return false;
            }
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
            return true;
        }

        Transform MakeInstance(Transform group)
        {
            GameObject go = Object.Instantiate(prefab.gameObject, group);
            go.SetActive(false);
            return go.transform;
        }
    }
}

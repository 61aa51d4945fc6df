/*
 * Loads assets from Resources and recycles prefab instances. GetObject and
 * GetInstantiateGameObjectByPrefab hand out the last released instance of a prefab when one is
 * still alive, otherwise a new instance recorded with its prefab. ReleaseInstantiateGameObject
 * parks such an instance, inactive, under a persistent pool root and destroys any object it did
 * not create. Execute prunes destroyed objects from both maps, and Load bypasses pooling
 * altogether.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework
{
    public enum ResourceType
    {
        TYPE_ASSETDATABASE
    }

    public enum ResourceLoadState
    {
        None
    }

    /// <summary>
    /// Loads assets through Resources and pools instances of prefabs. A released instance waits,
    /// inactive, under the pool root until it is handed out again; a destroyed one never is.
    /// </summary>
    public class GTResourceManager : GTSingleton<GTResourceManager>
    {
        public ResourceType Type = ResourceType.TYPE_ASSETDATABASE;

        /// <summary>
        /// Maps each prefab to its released instances, used last in, first out.
        /// </summary>
        private readonly Dictionary<GameObject, List<GameObject>> m_Pools = new Dictionary<GameObject, List<GameObject>>();
        /// <summary>
        /// Maps each instance to the prefab it came from; release pools an object only when it is a
        /// key here.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> m_InstancePrefabs = new Dictionary<GameObject, GameObject>();
        private Transform m_PoolRoot;

        /// <summary>
        /// A GameObject comes back as a new live instance of the prefab; other assets as they are.
        /// </summary>
        public T Load<T>(string path, bool cache = true) where T : Object
        {
            T asset = Resources.Load<T>(path);
            if (asset is GameObject)
            {
                // This instance is not recorded, so releasing it destroys it instead of pooling
                // it.
                return Object.Instantiate(asset);
            }
            return asset;
        }

        public GameObject GetObject(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            return prefab == null ? null : GetInstantiateGameObjectByPrefab(prefab);
        }

        public GameObject GetInstantiateGameObjectByPrefab(GameObject prefab)
        {
            List<GameObject> pool;
            if (m_Pools.TryGetValue(prefab, out pool))
            {
                // Entries destroyed while pooled compare equal to null and are dropped until a
                // live one turns up or the pool is empty.
                while (pool.Count > 0)
                {
                    var pooled = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);
                    if (pooled != null)
                    {
                        // The instance is taken out from under the pool root and reactivated; it
                        // keeps its entry in m_InstancePrefabs.
                        pooled.transform.SetParent(null);
                        pooled.SetActive(true);
                        return pooled;
                    }
                }
            }
            var go = Object.Instantiate(prefab);
            m_InstancePrefabs[go] = prefab;
            return go;
        }

        public void ReleaseInstantiateGameObject(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            GameObject prefab;
            if (!m_InstancePrefabs.TryGetValue(go, out prefab))
            {
                Object.Destroy(go);
                return;
            }
            List<GameObject> pool;
            if (!m_Pools.TryGetValue(prefab, out pool))
            {
                pool = new List<GameObject>();
                m_Pools[prefab] = pool;
            }
            // Releasing the same instance twice would otherwise put it in the pool twice and hand
            // it out twice.
            if (pool.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            // The pool root is kept across scene loads, so pooled instances survive them.
            go.transform.SetParent(GetPoolRoot());
            pool.Add(go);
        }

        /// <summary>
        /// Runs every frame: forgets instances that were destroyed.
        /// </summary>
        public void Execute()
        {
            foreach (var pool in m_Pools.Values)
            {
                // Unity's equality treats destroyed objects as null, so this drops the ones
                // destroyed while pooled.
                pool.RemoveAll(go => go == null);
            }
            // Keys are collected first because removing them while enumerating the dictionary
            // would throw.
            var destroyed = new List<GameObject>();
            foreach (var go in m_InstancePrefabs.Keys)
            {
                if (go == null)
                {
                    destroyed.Add(go);
                }
            }
            foreach (var go in destroyed)
            {
                m_InstancePrefabs.Remove(go);
            }
        }

        private Transform GetPoolRoot()
        {
            if (m_PoolRoot == null)
            {
                m_PoolRoot = new GameObject("GTResourcePool").transform;
                Object.DontDestroyOnLoad(m_PoolRoot.gameObject);
            }
            return m_PoolRoot;
        }
    }
}

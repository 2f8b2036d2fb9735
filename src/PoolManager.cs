using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of prefab instances: released instances are deactivated and handed out again by the
/// next spawn of the same prefab instead of instantiating a new one.
/// </summary>
public static class PoolManager
{
    private class Pool
    {
        public GameObject prefab;
        public readonly List<GameObject> free = new List<GameObject>();
        public readonly List<GameObject> spawned = new List<GameObject>();

        public void Prune()
        {
            free.RemoveAll(o => o == null);
            spawned.RemoveAll(o => o == null);
        }
    }

    private static readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
    private static readonly Dictionary<GameObject, Pool> owners = new Dictionary<GameObject, Pool>();

    private static Pool GetPool(GameObject prefab)
    {
        if (!pools.TryGetValue(prefab, out Pool pool))
        {
            pool = new Pool { prefab = prefab };
            pools[prefab] = pool;
        }
        pool.Prune();
        return pool;
    }

    private static GameObject Create(Pool pool)
    {
        GameObject instance = Object.Instantiate(pool.prefab);
        owners[instance] = pool;
        pool.spawned.Add(instance);
        return instance;
    }

    private static GameObject TakeFree(Pool pool)
    {
        int last = pool.free.Count - 1;
        GameObject instance = pool.free[last];
        pool.free.RemoveAt(last);
        pool.spawned.Add(instance);
        instance.SetActive(true);
        return instance;
    }

    public static GameObject SpawnObject(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        Pool pool = GetPool(prefab);
        return pool.free.Count > 0 ? TakeFree(pool) : Create(pool);
    }

    /// <summary>
    /// Hands out only instances made beforehand; null when all of them are in use.
    /// </summary>
    public static GameObject SpawnObjectLimited(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        Pool pool = GetPool(prefab);
        return pool.free.Count > 0 ? TakeFree(pool) : null;
    }

    /// <summary>
    /// Makes count new instances in addition to those the pool already has.
    /// </summary>
    public static List<GameObject> SpawnObjectsAdditive(int count, GameObject prefab)
    {
        List<GameObject> created = new List<GameObject>(Mathf.Max(count, 0));
        if (prefab != null)
        {
            Pool pool = GetPool(prefab);
            for (int i = 0; i < count; i++)
            {
                created.Add(Create(pool));
            }
        }
        return created;
    }

    /// <summary>
    /// False when the object was not made by a pool, so the caller disposes of it some other way.
    /// </summary>
    public static bool ReleaseObject(GameObject instance)
    {
        if (instance == null || !owners.TryGetValue(instance, out Pool pool))
        {
            return false;
        }
        if (pool.spawned.Remove(instance))
        {
            instance.SetActive(false);
            pool.free.Add(instance);
        }
        return true;
    }

    /// <summary>
    /// Forgets the object without destroying it, so no pool hands it out again.
    /// </summary>
    public static void DestroyObjectReference(GameObject instance)
    {
        if (instance != null && owners.TryGetValue(instance, out Pool pool))
        {
            owners.Remove(instance);
            pool.spawned.Remove(instance);
            pool.free.Remove(instance);
        }
    }

    public static void DestroyObject(GameObject instance)
    {
        DestroyObjectReference(instance);
        if (instance != null)
        {
            Object.Destroy(instance);
        }
    }

    public static void DestroyObjectImmediate(GameObject instance)
    {
        DestroyObjectReference(instance);
        if (instance != null)
        {
            Object.DestroyImmediate(instance);
        }
    }

    public static void DestroyAllObjectsCreatedFromPrefab(GameObject prefab)
    {
        if (prefab == null || !pools.TryGetValue(prefab, out Pool pool))
        {
            return;
        }
        foreach (GameObject instance in pool.spawned.ToArray())
        {
            DestroyObject(instance);
        }
        foreach (GameObject instance in pool.free.ToArray())
        {
            DestroyObject(instance);
        }
    }

    /// <summary>
    /// Instances of the prefab that are alive, in use or waiting in the pool.
    /// </summary>
    public static int GetSpawnObjectsCount(GameObject prefab)
    {
        if (prefab == null || !pools.TryGetValue(prefab, out Pool pool))
        {
            return 0;
        }
        pool.Prune();
        return pool.spawned.Count + pool.free.Count;
    }
}

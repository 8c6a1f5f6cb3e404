using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pools keyed by prefab. Free objects wait inactive under one holder object; a spawn
/// reuses a free one or instantiates another.
/// </summary>
public static class Pooling
{
    public enum OverflowAction
    {
        GrowPool,
    }

    private static Dictionary<GameObject, List<PooledObject>> pools = new Dictionary<GameObject, List<PooledObject>>();
    private static Transform holder;

    private static Transform Holder
    {
        get
        {
            if (!holder)
            {
                var go = new GameObject("Pooling");
                go.SetActive(false);
                Object.DontDestroyOnLoad(go);
                holder = go.transform;
            }
            return holder;
        }
    }

    public static void AddPool(GameObject prefab, int count)
    {
        var pool = GetPool(prefab);
        for (int i = 0; i < count; i++)
        {
            pool.Add(CreateInstance(prefab));
        }
    }

    /// <summary>
    /// Takes a free instance of prefab (a new one when none is free), puts it under parent with the
    /// prefab's local transform, then applies the given world position, rotation and local scale.
    /// </summary>
    public static PooledObject Spawn(GameObject prefab, Transform parent = null, Vector3? position = null, Quaternion? rotation = null, Vector3? scale = null, OverflowAction overflow = OverflowAction.GrowPool)
    {
        var pool = GetPool(prefab);
        // Instances destroyed along with a parent they were spawned under leave the pool.
        pool.RemoveAll(p => !p);

        PooledObject obj = null;
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].InUse)
            {
                obj = pool[i];
                break;
            }
        }
        if (!obj)
        {
            obj = CreateInstance(prefab);
            pool.Add(obj);
        }

        Transform t = obj.transform;
        t.SetParent(parent, false);
        t.localPosition = prefab.transform.localPosition;
        t.localRotation = prefab.transform.localRotation;
        t.localScale = prefab.transform.localScale;
        if (position.HasValue)
        {
            t.position = position.Value;
        }
        if (rotation.HasValue)
        {
            t.rotation = rotation.Value;
        }
        if (scale.HasValue)
        {
            t.localScale = scale.Value;
        }

        obj.InUse = true;
        obj.gameObject.SetActive(true);
        obj.OnSpawn(prefab);
        return obj;
    }

    public static void Recycle(PooledObject obj)
    {
        obj.InUse = false;
        obj.OnRecycle();
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(Holder, false);
    }

    private static List<PooledObject> GetPool(GameObject prefab)
    {
        List<PooledObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<PooledObject>();
            pools.Add(prefab, pool);
        }
        return pool;
    }

    private static PooledObject CreateInstance(GameObject prefab)
    {
        // Made under the inactive holder, so nothing on it runs until its first spawn.
        var go = Object.Instantiate(prefab, Holder);
        go.SetActive(false);
        return go.GetComponent<PooledObject>();
    }
}

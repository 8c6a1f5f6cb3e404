using UnityEngine;

/// <summary>
/// An object handed out by Pooling: InUse from Spawn until Recycle.
/// </summary>
public class PooledObject : MonoBehaviour
{
    public bool InUse { get; internal set; }

    /// <summary>
    /// Called by Pooling after the object is placed and activated for a new use.
    /// </summary>
    public virtual void OnSpawn(GameObject prefab)
    {
    }

    /// <summary>
    /// Called by Pooling before the object is deactivated and returned.
    /// </summary>
    public virtual void OnRecycle()
    {
    }

    public void Recycle()
    {
        Pooling.Recycle(this);
    }
}

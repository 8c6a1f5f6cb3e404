using UnityEngine;

/// <summary>
/// A level object that LevelSegment.Init puts back to its starting state when a level (re)starts.
/// </summary>
public abstract class ResettableObject : MonoBehaviour
{
    public abstract void Init(LevelSegment segment);
}

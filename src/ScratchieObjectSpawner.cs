/*
 * Marks a spot on a card layout where one pooled object can appear. CanSpawn offers an unused
 * sprite, SpawnObject places a pooled copy of the first prefab at a random point in this rect and
 * initialises it, and RecycleObject returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScratchieObjectSpawner : MonoBehaviour
{
    #region Fields
    public UI_ScratchieObject[] possibleSpawns = null;
    [SerializeField] List<Image> possibleObstructions = new List<Image>();
    public UI_ScratchieObject SpawnInstance { get; private set; } = null;
    #endregion
    #region Variables
    private RectTransform rt = null;
    #endregion

    #region EditorProperties
    /// <summary>
    /// Gathers the Image of every later sibling; in UI these draw over this spawner, so they are
    /// passed on as possible obstructions.
    /// </summary>
    private void OnValidate()
    {
        if (transform.parent)
        {
            possibleObstructions.Clear();
            bool after = false;
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                if (after)
                {
                    Image img = transform.parent.GetChild(i).GetComponent<Image>();
                    if (img)
                    {
                        possibleObstructions.Add(img);
                    }
                }
                else
                {
                    if (transform.parent.GetChild(i) == transform)
                    {
                        after = true;
                    }
                }
            }
        }
    }
    #endregion
    #region Spawning
    /// <summary>
    /// Tries the first prefab's sprites in random order and returns the first one not in
    /// usedSprites, or null when all are taken. The caller adds the chosen sprite to the set.
    /// </summary>
    public Sprite CanSpawn(HashSet<Sprite> usedSprites)
    {
        Sprite[] sprites = EdUtils.Shuffled(possibleSpawns[0].characterSprites);
        for (int i = 0; i < sprites.Length; i++)
        {
            if (!usedSprites.Contains(sprites[i]))
            {
                return sprites[i];
            }
        }
        return null;
    }

    public void SpawnObject(ScratchieDefinition level, PNL_Scratchie.RewardDefinition rewardDefinition, Sprite sprite)
    {
        if (!rt) rt = (RectTransform)transform;

        // A random point in the rect's local space, used as the anchored position.
        Vector2 pos = EdUtils.GetRandomPointInside(rt.rect);

        SpawnInstance = (UI_ScratchieObject) Pooling.Spawn(possibleSpawns[0].gameObject, rt, null, null, null, Pooling.OverflowAction.GrowPool);
        ((RectTransform)SpawnInstance.transform).anchoredPosition = pos;
        SpawnInstance.Init(level, possibleObstructions, rewardDefinition, sprite);
    }

    public void RecycleObject()
    {
        Pooling.Recycle(SpawnInstance);
    }
    #endregion
}

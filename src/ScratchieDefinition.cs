/*
 * Lays out one scratch card: it picks a random layout, shows only that layout, then fills up to a
 * requested number of its spawners in shuffled order, each with a distinct sprite. The chosen
 * spawners are kept in CurrentSpawners, which NumRevealed and AllRevealed scan to report progress,
 * and OnRecycle returns each spawned object to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Scratchie_", menuName = "Scratchie Definition", order = 1)]
public class ScratchieDefinition : PooledObject
{
    #region Fields
    public int CurrentLayoutIndex { get; private set; } = 0;
    public Image scratchImage = null;
    public List<ScratchieObjectSpawner> CurrentSpawners { get; private set; } = new List<ScratchieObjectSpawner>();
    public GameObject[] layouts = null;
    /// <summary>
    /// Also true when no spawner was filled, since zero revealed equals a count of zero.
    /// </summary>
    public bool AllRevealed { get { return NumRevealed == CurrentSpawners.Count; } }
    public int NumRevealed
    {
        get
        {
            int revealed = 0;
            for (int i = 0; i < CurrentSpawners.Count; i++)
            {
                if (CurrentSpawners[i].SpawnInstance.IsRevealed) revealed++;
            }
            return revealed;
        }
    }
    #endregion

    #region InitAndClear
    /// <summary>
    /// Rewards are taken in fill order, so rewardDefinitions needs an entry for each element
    /// placed. A spawner with no free sprite is skipped without using up an element. Example: with
    /// numElements 2, if the first shuffled spawner has no free sprite, the second and third take
    /// rewards 0 and 1.
    /// </summary>
    public int Init(int numElements, List<PNL_Scratchie.RewardDefinition> rewardDefinitions)
    {
        CurrentLayoutIndex = EdUtils.GetRandomIndex(layouts);
        for (int i = 0; i < layouts.Length; i++)
        {
            layouts[i].SetActive(i == CurrentLayoutIndex);
        }

        ScratchieObjectSpawner[] layoutSpawnersShuffled = EdUtils.Shuffled(layouts[CurrentLayoutIndex].GetComponentsInChildren<ScratchieObjectSpawner>());

        HashSet<Sprite> usedSprites = new HashSet<Sprite>();
        CurrentSpawners.Clear();
        for (int i = 0; i < layoutSpawnersShuffled.Length && numElements > 0; i++)
        {
            Sprite sprite = layoutSpawnersShuffled[i].CanSpawn(usedSprites);
            if (sprite)
            {
                usedSprites.Add(sprite);
                CurrentSpawners.Add(layoutSpawnersShuffled[i]);
                layoutSpawnersShuffled[i].SpawnObject(this, rewardDefinitions[CurrentSpawners.Count - 1], sprite);
                numElements--;
            }
        }

        return CurrentLayoutIndex;
    }

    public override void OnRecycle()
    {
        base.OnRecycle();
        for (int i = 0; i < CurrentSpawners.Count; i++)
        {
            CurrentSpawners[i].RecycleObject();
        }
    }
    #endregion
}

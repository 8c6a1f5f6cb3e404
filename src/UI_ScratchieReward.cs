/*
 * Result tile for a scratch-card reward: shows a collected or missed state, the type object for
 * the reward's type, and the quantity. Reveal later switches the tile to collected.
 */
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class UI_ScratchieReward : PooledObject
{
    public GameObject collectedObject;
    public GameObject missedObject;
    public GameObject[] typeObjects;
    public Text quantityText;

    public ScratchieObjectSpawner Spawner { get; private set; }

    public void Init(ScratchieObjectSpawner spawner, bool collected)
    {
        Spawner = spawner;

        PNL_Scratchie.RewardDefinition rewardDefinition = spawner.SpawnInstance.Reward;

        collectedObject.SetActive(collected);
        missedObject.SetActive(!collected);
        
        for (int i = 0; i < typeObjects.Length; i++)
        {
            // typeObjects is indexed by the enum's integer value, e.g. a type with value 1 turns
            // on only typeObjects[1].
            typeObjects[i].SetActive(i == (int)rewardDefinition.type);
        }

        quantityText.text = rewardDefinition.quantity.ToString();
    }

    internal void Reveal()
    {
        collectedObject.SetActive(true);
        missedObject.SetActive(false);
    }
}

/*
 * Switches from gameplay to a death cutscene: hides the level segment, spawns, registers and
 * triggers the cutscene, and silences looped and boulder sounds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Purchasing;

public class DeathSceneObject : MonoBehaviour
{
    public DeathCutscene deathCutscenePrefab;

    public void TriggerDeathScene()
    {
        DWTD4.Game.Inst.CurrentLevelSegment.gameObject.SetActive(false);
        // Read before Trigger, which recycles the player and clears PlayerInstance.
        MainCam.Inst.cam.backgroundColor = DWTD4.Game.PlayerInstance.CurrentArt.eorBgColor;

        var cutscene = Pooling.Spawn(deathCutscenePrefab.gameObject) as DeathCutscene;

        DWTD4.Game.CurrentDeathScene = cutscene;

        cutscene.Trigger();

        AudioController.StopCategory("Looped_SFX");
        AudioController.StopCategory("SFX_BoulderAudio");
        AudioController.SetCategoryVolume("SFX_BoulderAudio", 0.01f);
    }
}

/*
 * Thumbnail button for a colouring level: Init reads the level prefab's drawing sprite from
 * Resources and schedules a shared unused-asset unload. Pressing it stores the level index,
 * switches to the colouring screen and spawns the drawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DWTD4;
using UnityEngine.UI;

public class UI_ColourItButton : MonoBehaviour
{
    private int levelIndex;

    public Image thumbnailImage;
    
    /// <summary>
    /// Static, so all buttons share one pending unload and many Init calls in one frame cause a
    /// single UnloadUnusedAssets.
    /// </summary>
    static Coroutine clearingResources = null;

    public void Init(int _levelIndex)
    {
        levelIndex = _levelIndex;

        // Loads the prefab only to read its sprite; nothing is instantiated.
        thumbnailImage.sprite = Resources.Load<GameObject>(ColourIt.Inst.colouringPaths[_levelIndex].path).GetComponent<ColouringInDefinition>().drawingSprite;

        if (clearingResources == null)
        {
            // Runs on ColourIt, which outlives the buttons, so the flag is reset even when this
            // button goes before the next frame.
            clearingResources = ColourIt.Inst.StartCoroutine(ClearResources());
        }
    }

     IEnumerator ClearResources()
    {
        // Waits one frame so every button set up in the same frame has loaded its sprite before
        // the unload.
        yield return null;
        Resources.UnloadUnusedAssets();
        clearingResources = null;
    }

    public void BtnPlayLevel()
    {
        // The index is stored before the screen switch and SpawnDrawing.
        ColourIt.CurrentLevelIndex = levelIndex;
        PanelManager.Instance.SwitchToScreen(PanelID.ColourItSelect, PanelID.ColourIt);
        PanelManager.Instance.DisableScreen(PanelID.Nav);

        PNL_ColourIt.Inst.SpawnDrawing();
        
        AudioController.Play("UI_LevelStart");
    }
}

/*
 * Level-select button that shows the level number, screenshot, character art, star rating and
 * locked or unlocked state for a level of the current sketchbook. BtnPlayLevel starts the round if
 * the level is unlocked, and BtnUnlock hands off to the level-select panel.
 */
using DWTD4;
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelButton : MonoBehaviour
{
    /// <summary>
    /// Protected set lets the challenge subclass store a remapped index.
    /// </summary>
    public int LevelIndex {get; protected set;}

    public Text buttonText;
    public Image screenshotImage;
    public Image characterImage;
    public GameObject[] starFills;
    public GameObject[] lockedStateObjects;
    public GameObject[] unlockedStateObjects;

    public virtual void Init(int levelIndex)
    {
        LevelIndex = levelIndex;
        // The number is global across sketchbooks, e.g. a start level of 20 and index 0 shows
        // "21".
        buttonText.text = (Game.Inst.CurrentSketchbookStartLevel + levelIndex + 1).ToString();
        screenshotImage.sprite = Game.Inst.CurrentSketchbook.levelPaths[levelIndex].screenshotSprite;
        characterImage.sprite = Game.Inst.CurrentSketchbook.levelPaths[levelIndex].CharacterArt.sprite;
        // The rating is keyed by season, sketchbook and level index within that sketchbook.
        int starRating = Game.Inst.GetStarRating(Game.CurrentSeasonIndex, Game.Inst.CurrentSketchbookIndex, levelIndex);
        for (int i = 0; i < starFills.Length; i++)
        {
            starFills[i].SetActive(i < starRating);
        }

        for (int i = 0; i < lockedStateObjects.Length; i++)
        {
            // The locked and unlocked object sets are always set to opposite states.
            lockedStateObjects[i].SetActive(!Game.Inst.CurrentSketchbook.levelPaths[levelIndex].Unlocked);
        }

        for (int i = 0; i < unlockedStateObjects.Length; i++)
        {
            unlockedStateObjects[i].SetActive(Game.Inst.CurrentSketchbook.levelPaths[levelIndex].Unlocked);
        }
    }

    public void BtnPlayLevel()
    {
        // In the editor a locked level can still be played.
        if(Game.Inst.CurrentSketchbook.levelPaths[LevelIndex].Unlocked || Application.isEditor)
        {
            PanelManager.Instance.SwitchToScreen(PanelID.LevelSelect, PanelID.HUD);
            Game.Inst.StartRound(LevelIndex);
            AudioController.Play("UI_LevelStart");
        }
    }

    public void BtnUnlock()
    {
        PNL_LevelSelect.Inst.BtnManuallyUnlock();
    }
}

/*
 * Shows the current sketchbook's levels one page at a time and reuses level buttons across pages.
 * Page size depends on screen shape, and currentPage is the only navigation state. Paging and jump
 * methods adjust it, then call UpdateLevels to rebuild the buttons, arrows, star total and unlock
 * button. Menu music is started if needed, and looped game sounds are stopped when the panel
 * appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class PNL_LevelSelect : MonoBehaviour
{
    const int NumButtonsDefault = 6;
    const int NumButtonsIpad = 4;

    public UI_LevelButton levelButtonPrefab;
    public Transform levelButtonHolder;
    public GameObject leftButton, rightButton, unlockButton;
    public Text totalStarsText;
    public List<UI_LevelButton> LevelButtonInstances { get; private set; } = new List<UI_LevelButton>();

    public static PNL_LevelSelect Inst { get; private set; }

    int currentPage = 0;

    int NumButtons
    {
        get
        {
            // Screens narrower than 1.5:1 get 4 buttons, e.g. 1024x768 (1.33); wider ones get 6,
            // e.g. 1920x1080 (1.78).
            return (float)Screen.width / Screen.height < 1.5f ? NumButtonsIpad : NumButtonsDefault;
        }
    }

    void Awake()
    {
        Inst = this;

        AudioController.StopCategory("Looped_SFX");
        AudioController.StopCategory("SFX_BoulderAudio");
    }

    private void OnEnable()
    {
        // Music is started only if it isn't already playing, so re-enabling the panel doesn't
        // restart it.
        if (!AudioController.IsPlaying("Music_Menu_Lp"))
            AudioController.Play("Music_Menu_Lp");
        AudioController.StopCategory("Looped_SFX");
        AudioController.StopCategory("SFX_BoulderAudio");
        UpdateLevels();
    }

    public void GoToNextIncomplete()
    {
        for (int i = 0; i < Game.Inst.CurrentSketchbook.levelPaths.Count; i++)
        {
            if (Game.Inst.GetStarRating(Game.CurrentSeasonIndex, Game.Inst.CurrentSketchbookIndex, i) == 0)
            {
                // Jumps to the page of the first level with zero stars, e.g. level 8 with 6 per
                // page is page 1; if every level has stars it falls back to page 0.
                currentPage = i / NumButtons;
                UpdateLevels();
                return;
            }
        }
        currentPage = 0;
        UpdateLevels();
    }

    public void GoToCurrent()
    {
        currentPage = Game.Inst.CurrentLevelIndex / NumButtons;
        UpdateLevels();
    }

    public void PageUp()
    {
        int totalLevels = Game.Inst.CurrentSketchbook.levelPaths.Count;
        // The last page is (count - 1) / NumButtons, e.g. 14 levels at 6 per page gives page 2.
        // With zero levels this is 0, so the page stays 0.
        currentPage = Mathf.Min(currentPage + 1, (totalLevels - 1) / NumButtons);
        UpdateLevels();
    }

    public void PageDown()
    {
        currentPage = Mathf.Max(currentPage - 1, 0);
        UpdateLevels();
    }

    public void BtnManuallyUnlock()
    {
        AppicHub.ShowRewardVideo(() =>
        {
            Game.Inst.ManuallyUnlockCurrentSketchbook();
            UpdateLevels();
            AudioController.UnpauseAll();
        },
        () =>
        {
            AudioController.UnpauseAll();
        });
    }

    public void UpdateLevels()
    {
        int index = currentPage * NumButtons;
        int totalLevels = Game.Inst.CurrentSketchbook.levelPaths.Count;
        int? unlockIndex = null;
        for (int i = index; i < index + NumButtons; i++)
        {
            if (i < totalLevels)
            {
                // Slots fill in order, so a slot index equal to the list count means this page
                // needs one more button than ever before; the list only grows.
                if (i - index == LevelButtonInstances.Count)
                    LevelButtonInstances.Add(Instantiate(levelButtonPrefab, levelButtonHolder));
                else
                    LevelButtonInstances[i - index].gameObject.SetActive(true);
                LevelButtonInstances[i - index].Init(i);

                if (!Game.Inst.CurrentSketchbook.levelPaths[i].Unlocked)
                    unlockIndex = i - index;
            }
            else if (i - index < LevelButtonInstances.Count)
            {
                LevelButtonInstances[i - index].gameObject.SetActive(false);
            }
        }

        leftButton.SetActive(currentPage > 0);
        // The right arrow uses the same last-page bound as PageUp.
        rightButton.SetActive((currentPage) < (totalLevels - 1) / NumButtons);
        if (totalStarsText)
            totalStarsText.text = $"{Game.CurrentTotalStars}/{Game.CurrentTotalPossibleStars}";

        // Offered only when the season itself is unlocked and this page shows at least one locked
        // level.
        unlockButton.SetActive(Game.Inst.CurrentSeason.Unlocked && unlockIndex != null);
    }
}

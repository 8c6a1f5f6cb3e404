/*
 * Shows the level-select grid a page at a time, with page size set by screen aspect ratio, opening
 * on the page that holds the first level with no stars. Every paging method changes currentPage
 * and ends in UpdateLevels, which refreshes locked states, the range label, the arrow buttons and
 * a reused list of level buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class PNL_DrawInSelect : MonoBehaviour
{
    private const int NumButtonsDefault = 10;
    private const int NumButtonsIpad = 6;

    public static PNL_DrawInSelect Inst { get; private set; }

    public UI_DrawInButton levelButtonPrefab;
    public Transform levelButtonHolder;
    public UILocLabelText levelText;
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject unlockButton;

    public List<UI_DrawInButton> LevelButtonInstances { get; private set; } = new List<UI_DrawInButton>();

    private int currentPage;

    private int NumButtons
    {
        get
        {
            // Screens narrower than 3:2 get 6 per page: 2048x1536 gives 1.33, so 6; 1920x1080
            // gives 1.78, so 10.
            if ((float)Screen.width / Screen.height < 1.5f)
            {
                return NumButtonsIpad;
            }
            else
            {
                return NumButtonsDefault;
            }
        }
    }

    private void Awake()
    {
        Inst = this;

        // Audio
        AudioController.StopCategory("Looped_SFX");
        AudioController.StopCategory("SFX_BoulderAudio");
    }

    private void OnEnable()
    {
        if (!AudioController.IsPlaying("Music_Menu_Lp"))
        {
            AudioController.Play("Music_Menu_Lp");
        }
        AudioController.StopCategory("Looped_SFX");
        AudioController.StopCategory("SFX_BoulderAudio");

        // PNL_Currency may not exist yet when this panel enables, so hiding its star display waits
        // until it does.
        StartCoroutine(EdUtils.WaitForCondition(() => PNL_Currency.Inst, () =>
        {
            PNL_Currency.Inst.starDisplay.SetActive(false);
        }));

        GoToNextIncomplete();
    }

    public void GoToNextIncomplete()
    {
        var prizes = DrawIn.Inst.drawingPaths.Count;
        for (int i = 0; i < prizes; i++)
        {
            if (DrawIn.Inst.GetStarRating(i) == 0)
            {
                // The first zero-star level picks the page: index 13 at 10 per page lands on page
                // 1; with none, page 0.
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
        currentPage = DrawIn.CurrentLevelIndex / NumButtons;

        UpdateLevels();
    }

    public void PageUp()
    {
        var prizes = DrawIn.Inst.drawingPaths.Count;
        // The last page is (prizes - 1) / NumButtons, so 25 levels at 10 per page give pages 0 to
        // 2.
        currentPage = Mathf.Min(currentPage + 1, (prizes - 1) / NumButtons);

        UpdateLevels();
    }

    public void PageDown()
    {
        currentPage = Mathf.Max(currentPage - 1, 0);

        UpdateLevels();
    }

    public void UpdateLevels()
    {
        int prizeFrom = currentPage * NumButtons;
        var prizes = DrawIn.Inst.drawingPaths.Count;

        DrawIn.Inst.UpdateLockedStates();

        // The label is a one-based range clipped to the level count, such as 21-25 on the last
        // page of 25 levels.
        levelText.SetSubstituteStrings(new[] { string.Format("{0}-{1}", prizeFrom + 1, Mathf.Min(prizeFrom + NumButtons, prizes)) });

        // Runs over every button ever made, so those past a smaller page size are hidden too.
        for (int i = prizeFrom; i < prizeFrom + Mathf.Max(NumButtons, LevelButtonInstances.Count); i++)
        {
            if (i < prizes && i < prizeFrom + NumButtons)
            {
                // A button is made only when the slot is one past the list, so the list grows one
                // at a time and earlier buttons are reused and re-pointed by Init.
                if (i - prizeFrom == LevelButtonInstances.Count)
                    LevelButtonInstances.Add(Instantiate(levelButtonPrefab, levelButtonHolder));
                else
                    LevelButtonInstances[i - prizeFrom].gameObject.SetActive(true);
                LevelButtonInstances[i - prizeFrom].Init(i);
            }
            else if (i - prizeFrom < LevelButtonInstances.Count)
            {
                LevelButtonInstances[i - prizeFrom].gameObject.SetActive(false);
            }
        }

        leftButton.SetActive(currentPage > 0);
        rightButton.SetActive(currentPage < (prizes - 1) / NumButtons);
        unlockButton.SetActive(false);
    }
}

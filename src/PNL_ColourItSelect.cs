/*
 * Shows one page of colouring-picture buttons, creating them as needed and reusing them across
 * pages. The page size depends on the screen's aspect ratio. GoToCurrent, PageUp and PageDown set
 * currentPage and then call UpdateLevels, which clamps the page, labels the shown range,
 * initialises or hides the buttons, and shows only the arrows that can move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PNL_ColourItSelect : MonoBehaviour
{
    public static PNL_ColourItSelect Inst { get; private set; }
    public List<UI_ColourItButton> LevelButtonInstances { get; private set; } = new List<UI_ColourItButton>();

    const int NumButtonsDefault = 10;
    const int NumButtonsIpad = 6;

    int NumButtons
    {
        // 1920x1080 (1.78) gives 10 buttons; 2048x1536 (1.33) gives 6.
        get => ((float)Screen.width/Screen.height) >=1.5f ? NumButtonsDefault : NumButtonsIpad;
    }

    public UI_ColourItButton levelButtonPrefab;
    public Transform levelButtonHolder;
    public UILocLabelText levelText;
    public GameObject leftButton;
    public GameObject rightButton;

    private int currentPage;

    private void Awake()
    {
        Inst = this;
        AudioController.StopCategory("Looped_SFX", 0f);
        AudioController.StopCategory("SFX_BoulderAudio", 0f);
    }

    private void OnEnable()
    {
        if (!AudioController.IsPlaying("Music_Menu_Lp"))
        {
            AudioController.Play("Music_Menu_Lp");
        }

        AudioController.StopCategory("Looped_SFX", 0f);
        AudioController.StopCategory("SFX_BoulderAudio", 0f);

        // Waits with no time limit until the currency panel exists, then hides its star display.
        StartCoroutine(EdUtils.WaitForCondition(() => PNL_Currency.Inst, () =>
        {
            PNL_Currency.Inst.starDisplay.SetActive(false);
        }, float.PositiveInfinity));

        UpdateLevels();
    }

    public void GoToCurrent()
    {
        // With 10 per page, current level index 23 opens page 2.
        currentPage = ColourIt.CurrentLevelIndex / NumButtons;
        UpdateLevels();
    }

    public void PageUp() 
    {
        int numPictures = ColourIt.Inst.colouringPaths.Count;
        // The last page is (count - 1) / size, so 25 pictures at 10 per page give page 2.
        currentPage = Mathf.Min(currentPage + 1, (numPictures-1) / NumButtons);
        UpdateLevels();
    }

    public void PageDown()
    {
        currentPage = Mathf.Max(currentPage - 1, 0);
        UpdateLevels();
    }

    public void UpdateLevels() 
    {
        int numPictures = ColourIt.Inst.colouringPaths.Count;
        // The page size can grow with the aspect, so the page is kept within the last one.
        currentPage = Mathf.Min(currentPage, (numPictures - 1) / NumButtons);
        int firstPicture = currentPage * NumButtons;

        // Page 2 with 25 pictures shows "21-25".
        levelText.SetSubstituteStrings(new string[] {string.Format("{0}-{1}", firstPicture+1, Mathf.Min(firstPicture + NumButtons, numPictures))}, true);
        
        // Runs over every button made, so those past a page that shrank are hidden too.
        for (int i = firstPicture; i < firstPicture + Mathf.Max(NumButtons, LevelButtonInstances.Count); i++)
        {
            if (i < numPictures && i < firstPicture + NumButtons)
            {
                // A button is created only when the slot equals the list's count, so buttons are
                // appended in order and never skipped.
                if (i - firstPicture == LevelButtonInstances.Count)
                {
                    LevelButtonInstances.Add(Instantiate(levelButtonPrefab, levelButtonHolder));
                }
                else
                {
                    LevelButtonInstances[i - firstPicture].gameObject.SetActive(true);
                }

                LevelButtonInstances[i - firstPicture].Init(i);
            }
            else if (i - firstPicture < LevelButtonInstances.Count)
            {
                LevelButtonInstances[i - firstPicture].gameObject.SetActive(false);
            }
        }

        leftButton.SetActive(currentPage > 0);
        rightButton.SetActive(currentPage < (numPictures-1) / NumButtons);
    }
}

/*
 * Builds the daily challenge buttons once DailyChallenges exists, sizes their holder to fit them
 * in one row, and hands it to the ScrollSnap. Update shows a countdown to local midnight while
 * buttons exist. BtnNext, BtnPrev and ToggleAnims move or restore the snapped position held in
 * currentIndex.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class PNL_DailyChallenges : MonoBehaviour
{
    public static PNL_DailyChallenges Inst { get; private set; }
    /// <summary>
    /// The list is static so the game can read it; a new panel empties it in Awake, since the old
    /// panel's buttons went with it.
    /// </summary>
    public static List<UI_LevelButton> CurrentButtons { get; private set; } = new List<UI_LevelButton>();
    /// <summary>
    /// The overall level index of the last shown day.
    /// </summary>
    public static int CurrentMaxLevelIndex => DailyChallenges.Inst.GetOverallLevelIndex(DailyChallenges.Inst.daysToShow - 1);
    static bool lockedPopupShown = false;  
    
    public ScrollSnap scroll;
    public UI_LevelButton_Challenge levelButtonPrefab;
    public RectTransform buttonHolder;
    public GridLayoutGroup gridLayout;
    public Text comingSoonTimerText;
    private int currentIndex = 0;

    private void Awake()
    {
        Inst = this;
        CurrentButtons.Clear();
    }

    private void OnEnable()
    {
        // UpdateLevels waits, with no time limit, until DailyChallenges exists.
        StartCoroutine(EdUtils.WaitForCondition(() => DailyChallenges.Inst, UpdateLevels, float.PositiveInfinity));

        StartCoroutine(EdUtils.WaitForCondition(() => PNL_Currency.Inst, () =>
        {
            PNL_Currency.Inst.starDisplay.SetActive(false);
        }, float.PositiveInfinity));
        
        AudioController.Stop("Music_Splash_Lp");
        AudioController.Stop("Anim_Splash");

        if (!AudioController.IsPlaying("Music_Menu_Lp"))
        {
            AudioController.Play("Music_Menu_Lp");
        }
    }

    private void Update()
    {
        if (CurrentButtons.Count > 0)
        {
            // Time left until local midnight; at 18:30:15 it shows 5:29:45.
            TimeSpan diff = TimeSpan.FromHours(24) - DateTime.Now.TimeOfDay;
            comingSoonTimerText.text = string.Format("{0}:{1:D2}:{2:D2}", (int)diff.TotalHours, diff.Minutes, diff.Seconds);
        }
    }

    public void UpdateLevels()
    {
        for (int i = 0; i < DailyChallenges.Inst.daysToShow; i++)
        {
            int currentLevel = DailyChallenges.Inst.GetOverallLevelIndex(i);

            // Stops at the first day whose expiry is daysToShow days or more away, so that day and
            // later ones get no button.
            if (DailyChallenges.Inst.GetExpiryTime(currentLevel).TotalDays >= DailyChallenges.Inst.daysToShow)
            {
                break;
            }

            if (i == CurrentButtons.Count)
            {
                CurrentButtons.Add(Instantiate(levelButtonPrefab, buttonHolder));
                // The new button is already the last child, so childCount - 2 puts it just before
                // the child that was last. With children A, B, X and new button N, the order
                // becomes A, B, N, X.
                CurrentButtons.Last().transform.SetSiblingIndex(buttonHolder.childCount - 2);
            }

            CurrentButtons[i].Init(currentLevel);
        }

        // Three 200-wide buttons with spacing 20 and padding 10 + 10 give 600 + 40 + 20 = 660.
        float width = levelButtonPrefab.GetComponent<RectTransform>().rect.width * CurrentButtons.Count + 
                              gridLayout.spacing.x * (CurrentButtons.Count - 1) + gridLayout.padding.left + gridLayout.padding.right;

        buttonHolder.sizeDelta = new Vector2(width, buttonHolder.rect.height);

        // SetActiveBook is passed as the callback; it stores the index that BtnNext and BtnPrev
        // step from.
        scroll.Refresh(0, SetActiveBook, null);
    }

    public void Refresh()
    {
        scroll.SnapToIndex(0, false);
    }

    public void SetActiveBook(int index)
    {
        currentIndex = index;
    }

    public void BtnNext()
    {
        BtnNext(false);
    }

    /// <summary>
    /// Passing force moves even while the scroll's buttons are disabled; the index stays within the
    /// created buttons.
    /// </summary>
    public void BtnNext(bool force)
    {
        if (!scroll.buttonScroll.enabled && !force)
        {
            return;
        }
        currentIndex = Mathf.Min(currentIndex + 1, CurrentButtons.Count - 1);
        scroll.SnapToIndex(currentIndex, false);
    }

    public void BtnPrev()
    {
        if (!scroll.buttonScroll.enabled)
        {
            return;
        }
        currentIndex = Mathf.Max(currentIndex - 1, 0);
        scroll.SnapToIndex(currentIndex, false);
    }

    /// <summary>
    /// Shows or hides every button, and when showing snaps back to the last recorded index.
    /// </summary>
    public void ToggleAnims(bool on)
    {
        for (int i = 0; i < CurrentButtons.Count; i++)
        {
            CurrentButtons[i].gameObject.SetActive(on);
        }

        if (on)
        {
            scroll.SnapToIndex(currentIndex, false);
        }
    }
}

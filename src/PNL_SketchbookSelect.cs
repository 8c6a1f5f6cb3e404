/*
 * Lays out the current season's sketchbooks in a snap-scrolling row, adding a "coming soon" slot
 * only in the last season. When a newly unlocked book, or the first locked one, comes into view,
 * scrolling is locked while the unlock animation or locked popup plays. Update shows the
 * unlock-now button only when the player has stars, a real locked book is selected and the scroll
 * has stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using DWTD4;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class PNL_SketchbookSelect : MonoBehaviour
{
    public static PNL_SketchbookSelect Inst { get; private set; }

    public ScrollSnap scroll;
    public UI_SketchbookButton sketchbookButtonPrefab;
    public RectTransform buttonHolder;
    public GridLayoutGroup gridLayout;

    public GameObject leftButton;
    public GameObject rightButton;

    public GameObject unlockNowButton;

    [Header("Unlock Moment")]
    public float nextBookDelay = 0.5f;
    public float unlockDelay = 0.5f;
    
    private List<UI_SketchbookButton> currentButtons = new List<UI_SketchbookButton>();

    /// <summary>
    /// Static, so the locked popup shows at most once across every enable of this panel.
    /// </summary>
    private static bool lockedPopupShown;
    private int currentIndex;

    void Awake()
    {
        Inst = this;
    }

    void Update()
    {
        bool showUnlockNow =
            currentIndex < Game.Inst.CurrentSketchbookDefinitions.Count 
            && !Game.Inst.CurrentSketchbook.Unlocked
            && Game.TotalStars > 0
            && !scroll.Moving;

        // The button is only activated or deactivated when its desired state changes.
        if (unlockNowButton.activeSelf != showUnlockNow)
            unlockNowButton.SetActive(showUnlockNow);
    }

    void OnEnable()
    {
        StartCoroutine(EdUtils.WaitForCondition(() => Game.Inst, UpdateBooks));

        AudioController.Stop("Music_Splash_Lp");
        AudioController.Stop("Anim_Splash");

        if (!AudioController.IsPlaying("Music_Menu_Lp"))
            AudioController.Play("Music_Menu_Lp");

        UiHookup<TextField.DataField, Text, string>.UpdateUiElement(TextField.DataField.TotalStars,
            $"{Game.CurrentTotalStars}/{Game.CurrentTotalPossibleStars}");

        PNL_Currency.Inst.starDisplay.SetActive(true);
    }

    public void UpdateBooks()
    {
        // Star totals are refreshed before the buttons read unlock state.
        Game.Inst.UpdateStarSystem();

        // The trailing "coming soon" slot counts only in the last season, where it shows.
        int buttonsToShow = Game.Inst.CurrentSketchbookDefinitions.Count + (Game.CurrentSeasonIndex == Game.Inst.seasonDefinitions.Length - 1 ? 1 : 0);
        // Also walks buttons left from a larger season. For example, 7 existing buttons with 4
        // books outside the last season: buttons 0–3 are filled and buttons 4–6 are hidden.
        for (int i = 0; i < buttonsToShow || i < currentButtons.Count; i++)
        {
            if (i == currentButtons.Count)
                currentButtons.Add(Instantiate(sketchbookButtonPrefab, buttonHolder));
            else
                currentButtons[i].gameObject.SetActive(true);

            // Past the books, or at the books' count outside the last season.
            if (i > Game.Inst.CurrentSketchbookDefinitions.Count
                || (i == Game.Inst.CurrentSketchbookDefinitions.Count &&
                    Game.CurrentSeasonIndex != Game.Inst.seasonDefinitions.Length - 1))
            {
                currentButtons[i].gameObject.SetActive(false);
                continue;
            }

            if (i < Game.Inst.CurrentSketchbookDefinitions.Count)
                currentButtons[i].SetFields(i);

            currentButtons[i].comingSoonState.SetActive(i == Game.Inst.CurrentSketchbookDefinitions.Count);
        }

        // Uses buttonsToShow, not the list size, so hidden leftover buttons add no width.
        float wide = sketchbookButtonPrefab.GetComponent<RectTransform>().rect.width * buttonsToShow +
                     gridLayout.spacing.x * (buttonsToShow - 1) + gridLayout.padding.left + gridLayout.padding.right;
        buttonHolder.sizeDelta = new Vector2(wide, buttonHolder.rect.height);

        scroll.Refresh(Game.Inst.CurrentSketchbookIndex, SetActiveBook);
    }

    public void Refresh()
    {
        scroll.SnapToIndex(Game.Inst.CurrentSketchbookIndex);
    }

    public void SetActiveBook(int index)
    {
        currentIndex = index;

        // The "coming soon" slot has nothing to unlock.
        if (index >= Game.Inst.CurrentSketchbookDefinitions.Count)
        {
            unlockNowButton.SetActive(false);
            return;
        }

        Game.Inst.CurrentSketchbookIndex = index;

        bool unlock = Game.Inst.CurrentSketchbook.Unlocked
                      && !Game.Inst.GetSketchbookUnlockShown(Game.CurrentSeasonIndex, index);

        bool locked = !Game.Inst.CurrentSketchbook.Unlocked && !lockedPopupShown;

        // Two stages: while scrolling is enabled, the call locks it and snaps. A later call, made
        // while it is locked, runs UnlockBookCr, which re-enables scrolling.
        if (unlock || locked)
        {
            if (scroll.buttonScroll.enabled)
            {
                scroll.buttonScroll.enabled = false;
                scroll.SnapToIndex(index);
            }
            else
                StartCoroutine(UnlockBookCr(unlock));
        }
        else
            scroll.buttonScroll.enabled = true;
    }

    public void BtnNext()
    {
        BtnNext(false);
    }

    public void BtnNext(bool force)
    {
        if (!scroll.buttonScroll.enabled && !force) return;

        Game.Inst.CurrentSketchbookIndex =
            Mathf.Min(Game.Inst.CurrentSketchbookIndex + 1, Game.Inst.CurrentSketchbookDefinitions.Count - 1);
        scroll.SnapToIndex(Game.Inst.CurrentSketchbookIndex);
    }

    public void BtnPrev()
    {
        if (!scroll.buttonScroll.enabled) return;

        Game.Inst.CurrentSketchbookIndex =
            Mathf.Max(Game.Inst.CurrentSketchbookIndex - 1, 0);
        scroll.SnapToIndex(Game.Inst.CurrentSketchbookIndex);
    }

    public void BtnManuallyUnlock()
    {
        AppicHub.ShowRewardVideo(() =>
        {
            Game.Inst.ManuallyUnlockCurrentSketchbook();
            Refresh();
            AudioController.UnpauseAll(0);
        }, () =>
        {
            AudioController.UnpauseAll(0);
        });
    }

    public void BtnUnlockAll()
    {
        // Sets this season's star total to a fixed value, then rebuilds the buttons.
        Game.TotalStarsPerSeason[Game.CurrentSeasonIndex] = 99999;
        UpdateBooks();
    }

    internal void NextBook(bool unlockShown)
    {
        StartCoroutine(NextBookCr(unlockShown));
    }

    private IEnumerator NextBookCr(bool unlockShown)
    {
        scroll.buttonScroll.enabled = false;
        yield return new WaitForSeconds(nextBookDelay);
        BtnNext(true);
    }

    private IEnumerator UnlockBookCr(bool unlock)
    {
        scroll.buttonScroll.enabled = false;
        yield return new WaitForSeconds(unlockDelay);

        if (unlock)
        {
            currentButtons[Game.Inst.CurrentSketchbookIndex].anim.Play("Unlock");
            // Waits one frame so the animator reports the Unlock state before its length is read.
            yield return null;
            yield return new WaitForSeconds(currentButtons[Game.Inst.CurrentSketchbookIndex].anim.GetCurrentAnimatorStateInfo(0).length);

            // Recorded so SetActiveBook will not replay this unlock.
            Game.Inst.SetSketchbookUnlockShown(Game.CurrentSeasonIndex, Game.Inst.CurrentSketchbookIndex);

            scroll.buttonScroll.enabled = true;
        }
        else
        {
            lockedPopupShown = true;
            scroll.buttonScroll.enabled = true;
        }
    }
}

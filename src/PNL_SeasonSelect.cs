/*
 * Builds a horizontal, snap-scrolling row with one button per season plus a trailing "coming soon"
 * button. It keeps Game.CurrentSeasonIndex in step with the snapped position. Button and scroll
 * handlers move the index and snap, while the scroll reports landings back through SetActiveBook.
 * NextSeason locks manual scrolling for a delay before advancing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;
using DWTD4;
using Random = UnityEngine.Random;

public class PNL_SeasonSelect : MonoBehaviour
{
    public static PNL_SeasonSelect Inst { get; private set; }
    /// <summary>
    /// It can point at the "coming soon" slot, unlike Game.CurrentSeasonIndex.
    /// </summary>
    public static int SelectedIndex { get; private set; }

    public ScrollSnap scroll;
    public UI_SeasonButton seasonButtonPrefab;
    public RectTransform buttonHolder;
    public GridLayoutGroup gridLayout;

    public GameObject unlockNowButton;

    public float nextSeasonDelay = 0.5f;

    private List<UI_SeasonButton> currentButtons = new List<UI_SeasonButton>();

    private static bool lockedPopupShown;

    void Awake()
    {
        Inst = this;
    }

    void OnEnable()
    {
        // A next-season delay cut short by disabling the panel would leave scrolling locked.
        scroll.buttonScroll.enabled = true;
        // Both waits defer work until the singletons they touch exist.
        StartCoroutine(EdUtils.WaitForCondition(() => Game.Inst, UpdateSeasons));
        StartCoroutine(EdUtils.WaitForCondition(() => PNL_Currency.Inst, () => PNL_Currency.Inst.starDisplay.SetActive(false)));

        AudioController.Stop("Music_Splash_Lp");
        AudioController.Stop("Anim_Splash");

        if (!AudioController.IsPlaying("Music_Menu_Lp"))
            AudioController.Play("Music_Menu_Lp");
    }

    public void UpdateSeasons()
    {
        // Uses <= so there is one more button than seasons. The extra one is the "coming soon"
        // slot.
        for (int i = 0; i <= Game.Inst.seasonDefinitions.Length; i++)
        {
            // Existing buttons are reused, and one is created only when the list runs out.
            if (i == currentButtons.Count)
            {
                currentButtons.Add(Instantiate(seasonButtonPrefab, buttonHolder));
            }

            if (i < Game.Inst.seasonDefinitions.Length)
            {
                currentButtons[i].Init(i);
            }
            else
            {
                currentButtons[i].SetComingSoon(i);
            }
        }

        // For example, 3 seasons gives 4 buttons. At width 300, spacing 20 and padding 10 + 10,
        // that is 1200 + 60 + 20 = 1280.
        float wide = seasonButtonPrefab.GetComponent<RectTransform>().rect.width * currentButtons.Count +
                     gridLayout.spacing.x * (currentButtons.Count - 1) + gridLayout.padding.left + gridLayout.padding.right;
        buttonHolder.sizeDelta = new Vector2(wide, buttonHolder.rect.height);

        scroll.Refresh(Game.CurrentSeasonIndex, SetActiveBook);
    }

    public void Refresh()
    {
        scroll.SnapToIndex(Game.CurrentSeasonIndex);
    }

    public void SetActiveBook(int index)
    {
        SelectedIndex = index;

        // Landing on "coming soon" updates only SelectedIndex.
        if (index < Game.Inst.seasonDefinitions.Length)
        {
            Game.CurrentSeasonIndex = index;
            Game.Inst.FindSeasonEntryPoint();
        }
    }

    public void BtnNext()
    {
        BtnNext(false);
    }

    public void BtnNext(bool force)
    {
        // A forced call bypasses the lock set during NextSeasonCr.
        if (!scroll.buttonScroll.enabled && !force) return;

        // Clamped to the last real season, so the buttons never reach the "coming soon" slot.
        Game.CurrentSeasonIndex =
            Mathf.Min(Game.CurrentSeasonIndex + 1, Game.Inst.seasonDefinitions.Length - 1);

        Game.Inst.FindSeasonEntryPoint();
        scroll.SnapToIndex(Game.CurrentSeasonIndex);
    }

    public void BtnPrev()
    {
        if (!scroll.buttonScroll.enabled) return;

        Game.CurrentSeasonIndex =
            Mathf.Max(Game.CurrentSeasonIndex - 1, 0);
        Game.Inst.FindSeasonEntryPoint();
        scroll.SnapToIndex(Game.CurrentSeasonIndex);
    }

    internal void NextSeason()
    {
        StartCoroutine(NextSeasonCr());
    }

    private IEnumerator NextSeasonCr()
    {
        // Manual scrolling stays locked for the delay so the automatic advance cannot be
        // interrupted.
        scroll.buttonScroll.enabled = false;
        yield return new WaitForSeconds(nextSeasonDelay);
        scroll.buttonScroll.enabled = true;
        BtnNext(true);
    }

    public void ToggleAnims(bool on)
    {
        for (int i = 0; i < currentButtons.Count; i++)
        {
            currentButtons[i].gameObject.SetActive(on);
        }

        // Hidden buttons are re-enabled at the stored selection, so the scroll position matches.
        if (on)
            scroll.SnapToIndex(SelectedIndex);
    }

    public void OpenCurrentSeason()
    {
        currentButtons[SelectedIndex].BtnSelect();
    }

    internal void OpenSeason(int seasonIndex)
    {
        SelectedIndex = Game.CurrentSeasonIndex = seasonIndex;

        PanelManager.Instance.SwitchToScreen(PanelID.SeasonSelect, PanelID.SketchbookSelect);
    }
}

/*
 * Drives the shared navigation bar. Show applies a NavMenuPanel's button flags and remembers the
 * previous panel so a back override can restore it. Update shows the free pen button while its
 * timer runs and keeps its sprite in sync. Most buttons do nothing while the sketchbook select
 * scroll is disabled. BtnBack picks a route in a fixed order: a locked season, the panel's own
 * override, end-of-round, then normal back navigation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PNL_Nav : MonoBehaviour
{
    public GameObject homeButton;
    public GameObject settingsButton;
    public GameObject backButton;
    public GameObject coinBoostButton;
    public GameObject freePenButton;
    public Image freePenImage;
    public GameObject[] fppButtons;
    public GameObject penPackButton;

    public static PNL_Nav Inst { get; private set; }
    public static NavMenuPanel CurrentNavMenuPanel { get; private set; }

    private NavMenuPanel prevNavMenuPanel;

    private Animator pencilsButtonAnim;

    private bool SliderDisabled { get { return (PNL_SketchbookSelect.Inst && !PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled) || (PNL_SeasonSelect.Inst && !PNL_SeasonSelect.Inst.scroll.buttonScroll.enabled); } }
    void Awake()
    {
        Inst = this;
    }

    public void Show(NavMenuPanel navMenuPanel)
    {
        prevNavMenuPanel = CurrentNavMenuPanel;
        CurrentNavMenuPanel = navMenuPanel;

        // Home, coin boost and settings hide while the end-of-round panel is active, whatever the
        // panel's flags say; back follows only its flag.
        homeButton?.SetActive(navMenuPanel.showHomeButton && !PNL_EOR.Active);
        coinBoostButton?.SetActive(navMenuPanel.showCoinBoostButton && !PNL_EOR.Active);
        settingsButton?.SetActive(navMenuPanel.showSettingsButton && !PNL_EOR.Active);
        backButton?.SetActive(navMenuPanel.showBackButton);

        ShowPencilNotification(DWTD4.Game.Inst.GetSketchbookUnlockShown(0, 1) && !Pencil.AtLeastOneBought);
    }

    void Update()
    {
        // With no panel shown yet, the button depends only on the timer.
        var showFreePenButton = FreePens.Inst.TimerRunning && (!CurrentNavMenuPanel || CurrentNavMenuPanel.showFreePenButton);
        if (freePenButton.activeSelf != showFreePenButton)
            freePenButton.SetActive(showFreePenButton);
        // The sprite is written only when it differs, so it isn't reassigned every frame.
        if (showFreePenButton && freePenImage.sprite != FreePens.CurrentFreePen.spriteRenderer.sprite)
            freePenImage.sprite = FreePens.CurrentFreePen.spriteRenderer.sprite;


        var showFppButton = (!CurrentNavMenuPanel || CurrentNavMenuPanel.showFppButton) && !Store.PenPackBought;
    }

    #region Call from button
    public void BtnPencils()
    {
        // Presses are ignored while the sketchbook select scroll is disabled.
        if (PNL_SketchbookSelect.Inst && !PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled)
            return;

        PanelManager.Instance.SwitchToScreen(PanelManager.Instance.PeekLastScreen(), PanelID.PencilSelect);
    }

    public void BtnStore()
    {
        if (PNL_SketchbookSelect.Inst && !PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled)
            return;
        // The FPP button binding is set to whether that pack is still unbought before the store
        // opens.
        UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.FppButton, !Store.FppBought);

        PanelManager.Instance.SwitchToScreen(PanelManager.Instance.PeekLastScreen(), PanelID.Store);
    }

    public void BtnSettings()
    {
        if (PNL_SketchbookSelect.Inst && !PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled)
            return;
        // Settings open on top of the current screen, and the game select and season select
        // animations are paused under it.
        PanelManager.Instance.EnableScreen(PanelID.Settings);
        if (PanelManager.Instance.IsScreenEnabled(PanelID.GameSelect))
            PNL_GameSelect.Inst.ToggleAnims(false);
        if (PanelManager.Instance.IsScreenEnabled(PanelID.SeasonSelect))
            PNL_SeasonSelect.Inst.ToggleAnims(false);
    }

    public void BtnBack()
    {
        if (PNL_SketchbookSelect.Inst && PNL_SketchbookSelect.Inst.isActiveAndEnabled && !PNL_SketchbookSelect.Inst.scroll.buttonScroll.enabled)
            return;
        // With level select open and the season still locked, back goes to season select before
        // any override is considered.
        if (PanelManager.Instance.IsScreenEnabled(PanelID.LevelSelect) && !DWTD4.Game.Inst.CurrentSeason.Unlocked)
            PanelManager.Instance.SwitchToScreen(PanelID.LevelSelect, PanelID.SeasonSelect);
        else if (CurrentNavMenuPanel.overrideBackButton)
        {
            CurrentNavMenuPanel.backButtonEvent?.Invoke();
            // The previous panel is restored only when the current one asks for it.
            if (CurrentNavMenuPanel.usePrevNavPanelOnBack)
                Show(prevNavMenuPanel);
        }
        else
        {
            // Over the end-of-round panel, back closes the top screen and the nav bar, then
            // resumes the end-of-round animations.
            if (PanelManager.Instance.IsScreenEnabled(PanelID.EOR))
            {
                PanelManager.Instance.DisableScreen(PanelManager.Instance.PeekLastScreen());
                PanelManager.Instance.DisableScreen(PanelID.Nav);
                PNL_EOR.Inst.ToggleAnims(true);
            }
            else
            {
                PanelManager.Instance.NavigateBack();
            }
        }
    }

    public void BtnHome()
    {
        // Needs Show to have set CurrentNavMenuPanel, since its panelId names the screen to leave.
        PanelManager.Instance.SwitchToScreen(CurrentNavMenuPanel.panelId, PanelID.GameSelect);
    }
    #endregion

    public void ShowPencilNotification(bool notify)
    {
    }
}

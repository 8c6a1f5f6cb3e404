/*
 * Runs the in-level HUD: the level label, the lead slider with its 2- and 3-star markers, the hint
 * button, the draw and erase mode buttons, restart, an eraser FTUE and scratchie flyouts.
 * InitForLevel places the markers and sets prevStars to 3. After that, UpdateLeadDisplay can only
 * switch markers off as stars drop, and ResetLeadDisplay can switch them back on. The eraser FTUE
 * is a two-phase coroutine that shares the static EraserFtueActive flag and Time.timeScale with
 * the rest of the game. ClearEraserFtue stops it and undoes its effects, and Restart calls it
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using UnityEngine.UI;
using DWTD4;

public class PNL_HUD : MonoBehaviour
{
    public float flyoutFlyDuration = 0.333f;
    public float flyoutInterval = 0.1f;
    /// <summary>
    /// Range for the random sideways offset of the flyout's curve control point; float Random.Range
    /// can return either end, so with 2 and 5 the offset is between 2 and 5 units.
    /// </summary>
    public float flyoutMinStrayX = 2f;
    public float flyoutMaxStrayX = 5f;

    public Text countdownText;
    public UILocLabelText levelText;

    public Slider leadSlider;
    public RectTransform leadSliderRt;
    public Animator starMarkerAnim2;
    public RectTransform starMarkerRt2;
    public Animator starMarkerAnim3;
    public RectTransform starMarkerRt3;
    public Animator drawingBtnAnim, erasingBtnAnim, hintButtonAnim;

    public GameObject hintPfx;
    public GameObject hintQuantitiesDisplay;
    public GameObject freeHintsDisplay;

    [Header("Eraser FTUE")]
    public float eraserPulseScale;
    public float eraserPulseSpeed;
    public float eraserSpeed;

    [Header("Scratchie")]
    public GameObject scratchieDisplay;
    public GameObject scratchieFlyoutPrefab;

    /// <summary>
    /// Captured in Awake before any pulse runs; both FTUE exits write it back so the erase button
    /// is not left scaled up.
    /// </summary>
    Vector3 initEraserBtnScale;
    IEnumerator eraserFtueIe;

    public static PNL_HUD Inst { get; private set; }
    public static bool EraserFtueActive { get; set; }

    /// <summary>
    /// Star count seen on the last UpdateLeadDisplay call; starting at 3 matches InitForLevel
    /// turning both markers on.
    /// </summary>
    int prevStars = 3;
    bool hintNotification = false;

    void Awake()
    {
        Inst = this;
        initEraserBtnScale = erasingBtnAnim.transform.localScale;
        AudioController.SetCategoryVolume("SFX_BoulderAudio", 1f);
    }

    public void OnEnable()
    {
        AudioController.SetCategoryVolume("SFX_BoulderAudio", 1f);
        // The stored flag is reapplied because the button animation and hint effect are set again
        // whenever the panel is re-enabled.
        SetHintNotification(hintNotification);
    }

    public void SetHintNotification(bool notify)
    {
        hintNotification = notify;
        hintButtonAnim.PlayWhenEnabled(notify ? "Notification" : "OnIdle", Game.Inst);
        hintPfx.SetActive(notify);
        // The segment's extra prompt is only touched when a segment exists and the game asks for
        // prompting.
        if (Game.Inst.CurrentLevelSegment && Game.Inst.ShouldPromptHint)
            Game.Inst.CurrentLevelSegment.additionalHintPrompt.SetActive(notify);
    }

    public void InitForLevel()
    {
        drawingBtnAnim.Play("PressedState");
        levelText.enabled = true;
        levelText.isTranslated = true;
        if (Game.IsInDailyChallenge)
            levelText.SetCSVLineNo(191);
        else
        {
            levelText.SetCSVLineNo((int)LocIDs.Level_Number);
            // The displayed number is 1-based across sketchbooks, e.g. start level 12 and level
            // index 0 show "13".
            levelText.SetSubstituteStrings(new string[] { ( Game.Inst.CurrentSketchbookStartLevel + Game.Inst.CurrentLevelIndex + 1).ToString() }, true);
        }
        starMarkerAnim2.Play("On");
        // The marker sits at fraction 1 - m2/m3 of the slider width, shifted left by a quarter of
        // its own width; with width 400, m2 = 2 and m3 = 4 it lands at 200 minus that shift. The
        // 3-star marker below uses 1 - 1/m3, e.g. 300.
        starMarkerRt2.anchoredPosition = EdUtils.SetX(starMarkerRt2.anchoredPosition, leadSliderRt.rect.width * (1 - Game.Inst.leadMultiplierFor2Stars / Game.Inst.leadMultiplierFor3Stars) - starMarkerRt2.rect.width / 4);
        starMarkerAnim3.Play("On");
        starMarkerRt3.anchoredPosition = EdUtils.SetX(starMarkerRt3.anchoredPosition, leadSliderRt.rect.width * (1 - 1 / Game.Inst.leadMultiplierFor3Stars) - starMarkerRt3.rect.width / 4);
        prevStars = 3;
        RefreshHintDisplay();
    }

    public void RefreshHintDisplay()
    {
        // Hints are free only in season 0, sketchbook 0, outside the daily challenge. The counter
        // shows only when hints are not free and some are owned or unlimited hints were bought.
        var isFreeHints = Game.CurrentSeasonIndex == 0 && Game.Inst.CurrentSketchbookIndex == 0 && !Game.IsInDailyChallenge;
        hintQuantitiesDisplay.SetActive(!isFreeHints && (Game.HintsAvailable > 0 || Store.UnlimitedHintsBought));
        freeHintsDisplay.SetActive(isFreeHints);
        // The button stays visible before any segment exists and hides once the current segment's
        // hint has been used.
        SetHintButtonEnabled(!Game.Inst.CurrentLevelSegment || !Game.Inst.CurrentLevelSegment.HintUsed);
    }

    public void SetHintButtonEnabled(bool enable)
    {
        hintButtonAnim.gameObject.SetActive(enable);
    }

    #region Call from HUD UI
    public void BtnSetLocked(bool locked)
    {
        DrawingManager.Inst.LockedPosition = locked;
        // Choosing draw mode always leaves erase mode and resets the erase button's animation,
        // mirroring BtnSetErasing.
        DrawingManager.Inst.Erasing = false;
        DrawingManager.CanDraw = true;
        erasingBtnAnim.Play("OnIdle");
    }

    public void BtnSetErasing()
    {
        DrawingManager.Inst.Erasing = true;
        drawingBtnAnim.Play("OnIdle");
    }

    public void BtnHint()
    {
        // Hints in the FTUE sketchbook cost nothing. Otherwise an owned or unlimited hint is
        // required, and without one the free-hints popup opens instead.
        if (Game.Inst.IsFtueSketchbook || Game.HintsAvailable > 0 || Store.UnlimitedHintsBought)
        {
            // Ignored while the hint is already showing or the fader is active, so a press during
            // a fade spends nothing.
            if (!Game.Inst.CurrentLevelSegment.HintEnabled && !Fader.Inst.gameObject.activeSelf)
            {
                if (!Game.Inst.IsFtueSketchbook)
                    Game.HintsAvailable--;
                SetHintNotification(false);
                AnalyticsManager.LogHint();
                Game.Inst.CurrentLevelSegment.HintUsed = true;
                Game.Inst.SetPausedForHint(true);
                Game.Inst.CurrentLevelSegment.SetHintsEnabled(true);
            }
        }
        else
        {
            PanelManager.Instance.popupController.PopupOrQueue(PopupWindowContainer.PopupIDs.FreeHints);
        }
    }

    public void Restart()
    {
        ClearEraserFtue();
        // Pending fades, segment routines and a queued restart are stopped before the level is
        // removed, so none of them runs against a level that no longer exists.
        Fader.Inst.StopAllCoroutines();
        Game.Inst.CurrentLevelSegment?.StopAllCoroutines();
        if (Game.Inst.PendingRestart != null)
            Game.Inst.StopCoroutine(Game.Inst.PendingRestart);
        Game.LevelStarted = false;
        if (Game.PlayerInstance)
            Game.PlayerInstance.gameObject.SetActive(false);
        DrawingManager.Inst.FinishDrawing(true, false, true);
        DrawingManager.Inst.enabled = false;
        BtnSetLocked(false);
        Game.Inst.RemoveCurrentLevel();
        // Leaving a daily challenge restores the normal level index before returning to the daily
        // screen. Otherwise level select opens on the page holding the current level.
        if (Game.IsInDailyChallenge)
        {
            Game.IsInDailyChallenge = false;
            Game.Inst.CurrentLevelIndex = Game.PrevNormalLevel;
            PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.DailyChallenges);
        }
        else
        {
            PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.LevelSelect);
            PNL_LevelSelect.Inst.GoToCurrent();
        }
    }

    public void ResetLevel()
    {
        if (Game.PlayerInstance)
            Game.PlayerInstance.Kill(null);
    }
    #endregion

    #region Call from Level Segment
    public void ResetLeadDisplay()
    {
        // Unlike UpdateLeadDisplay, this can switch markers back on: 3 stars turns both on, 2
        // turns only the 2-star marker on, and 1 turns both off.
        int starsAwarded = Game.Inst.CurrentLevelSegment.CurrentStarsAwarded;
        starMarkerAnim3.Play(starsAwarded == 3 ? "On" : "Off");
        starMarkerAnim2.Play(starsAwarded >= 2 ? "On" : "Off");
    }

    internal void UpdateLeadDisplay(float _leadPct)
    {
        leadSlider.value = _leadPct;
        var starsAwarded = Game.Inst.CurrentLevelSegment.CurrentStarsAwarded;
        // Markers only switch off, one per star lost; a jump from 3 straight to 1 switches off
        // both.
        if (starsAwarded != prevStars)
        {
            switch (starsAwarded)
            {
                case 1:
                    starMarkerAnim2.Play("Off");
                    if (prevStars == 3)
                        starMarkerAnim3.Play("Off");
                    break;
                case 2:
                    starMarkerAnim3.Play("Off");
                    break;
                default:
                    break;
            }
        }
        // Stored even when nothing changed. A rise, e.g. 2 to 3, switches nothing on here; the
        // marker stays off until ResetLeadDisplay.
        prevStars = starsAwarded;
    }


    internal void StartEraserFtue(EraserHintTrigger eraserFtue)
    {
        // The enumerator is kept so ClearEraserFtue can stop this exact coroutine.
        StartCoroutine(eraserFtueIe = EraserFtueCr(eraserFtue));
    }

    IEnumerator EraserFtueCr(EraserHintTrigger eraserFtue)
    {
        EraserFtueActive = true;
        // Game time is frozen, so the pulse below is driven by Time.unscaledTime.
        Time.timeScale = 0;
        Fader.Inst.Darken(true);
        while (!DrawingManager.Inst.Erasing)
        {
            // (sin + 1) / 2 maps the wave to 0..1. With eraserPulseScale 0.2 the button swings
            // between 1.0 and 1.2 times its original scale until the player selects erase mode.
            var durationProgress = (Mathf.Sin(Time.unscaledTime * eraserPulseSpeed) + 1) / 2;
            erasingBtnAnim.transform.localScale = initEraserBtnScale * (1 + durationProgress * eraserPulseScale);
            yield return null;
        }
        Time.timeScale = 1;
        erasingBtnAnim.transform.localScale = initEraserBtnScale;
        Fader.Inst.Darken(false);
        DrawingManager.Inst.ftueEraserInstance.gameObject.SetActive(true);
        // The second phase moves the demo eraser along the trigger's path using the same 0..1
        // wave. It runs until EraserFtueActive is set false.
        while (EraserFtueActive)
        {
            var durationProgress = (Mathf.Sin(Time.unscaledTime * eraserSpeed) + 1) / 2;
            DrawingManager.Inst.ftueEraserInstance.transform.position = eraserFtue.GetEraserPos(durationProgress);
            yield return null;
        }
        // ClearEraserFtue stops the coroutine, so this tail only runs when the flag is cleared
        // some other way.
        Game.Inst.SetPausedForHint(false);
        DrawingManager.Inst.ftueEraserInstance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each reset runs unconditionally, so it also works when no FTUE was started; it restores time
    /// scale, button scale, fader and demo eraser.
    /// </summary>
    public void ClearEraserFtue()
    {
        if (eraserFtueIe != null)
            StopCoroutine(eraserFtueIe);
        Time.timeScale = 1;
        erasingBtnAnim.transform.localScale = initEraserBtnScale;
        Fader.Inst.Darken(false);
        DrawingManager.Inst.ftueEraserInstance.gameObject.SetActive(false);
        EraserFtueActive = false;
    }

    public void ScratchieFlyout(Vector3 origin)
    {
        // The offset point acts as a control point that pulls the flight path sideways before it
        // reaches the display.
        var strayedOrigin = origin.AddX(Random.Range(flyoutMinStrayX, flyoutMaxStrayX));
        var scratchieFlyoutInstance = Pooling.Spawn(scratchieFlyoutPrefab.gameObject, null, origin);
        // Nested lerps form a quadratic Bezier from origin, through the offset point, to the
        // scratchie display: t = 0 gives origin and t = 1 gives the display position. On finish
        // the instance is recycled and the display is shown.
        scratchieFlyoutInstance.StartCoroutine(EdUtils.TimerLoop(flyoutFlyDuration, t =>
            scratchieFlyoutInstance.transform.position = Vector3.Lerp(Vector3.Lerp(origin, strayedOrigin, t), Vector3.Lerp(strayedOrigin, scratchieDisplay.transform.position, t), t),
            () =>
            {
                AudioController.Play("UI_Coin_CountUp");
                Pooling.Recycle(scratchieFlyoutInstance);
                scratchieDisplay.SetActive(true);
            }));
    }
    #endregion

    public void OnDisable()
    {
        if (AudioController.IsPlaying("Player_Footstep"))
            AudioController.Stop("Player_Footstep");
    }
}

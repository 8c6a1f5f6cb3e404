/*
 * Checks components driven by stepping the test Engine. It covers the App's FPS figure and
 * on-screen log, play-time saving, UiHookup fields, the share reward across cultures, PinchZoom
 * panning and pinching, and ItemScroller scrolling. Objects built by hand are set up while their
 * GameObject is inactive and activated afterwards, so code that runs on activation sees the fields
 * filled. PinchZoom's private camera field is set through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    static void Steps(int count, float dt)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(dt);
    }

    static void Throw(int depth)
    {
        if (depth == 0)
            throw new InvalidOperationException("boom");
        Throw(depth - 1);
    }

    /// <summary>
    /// The stored play time is a string of seconds, parsed here with the current culture.
    /// </summary>
    static double StoredPlayTime => double.Parse(PlayerPrefs.GetString("StoredGlobalPlayTime"));

    [Fact]
    public void TheFpsFigureAveragesTheFrameRatesOfEachIntervalAndIsColouredByBand()
    {
        Launch();
        var app = App.Inst;
        app.showFPS = true;
        app.logLogs = app.logWarnings = app.logErrors = false;
        app.fpsUpdateInterval = 0.25f;
        // One long step comes first, so the intervals measured below start after it.
        Engine.Step(0.5f);

        Steps(8, 1 / 64f);
        Steps(2, 1 / 16f);
        // One 0.25 s interval of 8 frames at 64 fps and 2 at 16 fps. The mean of the frame rates
        // is (8 × 64 + 2 × 16) / 10 = 54.4, not 10 frames / 0.25 s = 40.
        Assert.Equal(54.4f, App.FPS, 3);
        Assert.Equal("54.40 FPS", Engine.GuiLabels.Single());
        Assert.Equal(Color.yellow, GUI.color);

        // A single 0.25 s frame is a whole interval at 4 fps, which falls in the red band.
        Engine.Step(0.25f);
        Assert.Equal(4f, App.FPS);
        Assert.Equal(Color.red, GUI.color);

        // Sixteen frames of 1/64 s fill one interval at a steady 64 fps, which falls in the green
        // band.
        Steps(16, 1 / 64f);
        Assert.Equal(64f, App.FPS);
        Assert.Equal(Color.green, GUI.color);
    }

    [Fact]
    public void TheOnScreenLogKeepsMaxLogsPlusOneEntriesWithStackLinesForExceptions()
    {
        Launch();
        App.Inst.maxLogs = 4;
        for (int i = 0; i < 10; i++)
            Debug.Log("m" + i);
        try
        {
            Throw(3);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Engine.Step(1 / 60f);

        var labels = Engine.GuiLabels;
        // With maxLogs 4, the oldest messages drop. Only m6–m9 remain, plus the exception that
        // follows them.
        Assert.Equal(new[] { "Log: m6", "Log: m7", "Log: m8", "Log: m9" }, labels.Take(4));
        var lines = labels[4].Split('\n');
        Assert.Equal("Exception: InvalidOperationException: boom", lines[0]);
        // The exception entry is its type and message on the first line, then stackTraceLines
        // lines of stack.
        Assert.Equal(1 + App.Inst.stackTraceLines, lines.Length);
        Assert.Contains("Throw", lines[1]);
    }

    [Fact]
    public void PlayTimeIsSavedOnLosingFocusAndAddsUpAcrossSessions()
    {
        Launch(() => PlayerPrefs.SetString("StoredGlobalPlayTime", "600"));
        // 200 ms of real time pass before focus is lost, which saves 600.2 s or more before the
        // quit.
        Thread.Sleep(200);
        Engine.SendFocus(false);
        Engine.Quit();

        Launch();
        Assert.InRange(StoredPlayTime, 600.2, 602);
        Thread.Sleep(100);
        // A second focus loss in the new session adds that session's time, at least 100 ms more.
        Engine.SendFocus(false);

        Assert.InRange(StoredPlayTime, 600.3, 602);
        Assert.InRange(PlayTimeTracker.GlobalPlayTime.TotalSeconds, 600.3, 602);
    }

    [Fact]
    public void AColourFieldWithItsGraphicSetByHandTakesTheColour()
    {
        Launch();
        var go = new GameObject("Field");
        go.SetActive(false);
        var image = go.AddComponent<Image>();
        go.AddComponent<ColourField>().fieldGraphic = image;
        go.SetActive(true);

        // The static call reaches the field registered under the Popup key and sets its graphic's
        // colour.
        UiHookup<ColourField.DataField, Graphic, Color?>.UpdateUiElement(ColourField.DataField.Popup, Color.red);

        Assert.Equal(Color.red, image.color);
    }

    [Fact]
    public void AnActionReachesTheFieldsOfItsKeyOnly()
    {
        Launch();
        var text = new GameObject("Multiplier").AddComponent<Text>();
        text.gameObject.AddComponent<FloatField>().type = FloatField.DataField.SelectedCharMulti;
        var reached = new System.Collections.Generic.List<Text>();

        // Sending to a key with no field reaches nothing. Only the CharMulti text is passed to the
        // action.
        UiHookup<FloatField.DataField, Text, float>.SendAction(FloatField.DataField.SelectedBoatMulti, reached.Add);
        UiHookup<FloatField.DataField, Text, float>.SendAction(FloatField.DataField.SelectedCharMulti, reached.Add);

        Assert.Equal(new[] { text }, reached);
    }

    [Fact]
    public void TheShareRewardTimeReadsBackAfterTheLanguageChanges()
    {
        Launch();
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.ColourItSelect);
        Wait(0.5f);
        PNL_ColourItSelect.Inst.LevelButtonInstances[0].BtnPlayLevel();
        Wait(0.5f);
        var share = UnityEngine.Object.FindObjectOfType<ShareScreenButton>();
        // The share runs once under each culture. The last-share time saved under German
        // formatting must read back under US formatting, so the second share is not paid.
        UnderCultures(() =>
        {
            share.ShareScreenshot();
            Wait(0.5f);
        }, "de-DE", "en-US");

        Assert.Equal(250, DWTD4.Game.TotalCoins);
        Assert.Equal(2, NativeShare.Shared.Count);
    }

    static PinchZoom MakePinchZoom(out Camera cam)
    {
        var rig = new GameObject("Rig");
        rig.SetActive(false);
        cam = new GameObject("Cam").AddComponent<Camera>();
        cam.transform.SetParent(rig.transform, false);
        cam.orthographic = true;
        cam.orthographicSize = 20;
        var zoom = rig.AddComponent<PinchZoom>();
        typeof(PinchZoom).GetField("childCamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(zoom, cam);
        // The camera is set while the rig is inactive, so PinchZoom finds it when it enables.
        rig.SetActive(true);
        return zoom;
    }

    [Fact]
    public void APanGlidesOnAfterReleaseAndStopsAtTheLimit()
    {
        Launch();
        var zoom = MakePinchZoom(out _);
        zoom.SetCameraLimits(new PinchZoom.CameraLimits { left = -100, right = 6, top = -100, bottom = 100 });

        // The drag runs from x 1000 to 900 in 20 px steps, leaving the rig at about x 3.5–3.8 at
        // release.
        Engine.SetMouse(1000, 540, true);
        Engine.Step(1 / 60f);
        for (int x = 1000; x >= 900; x -= 20)
        {
            Engine.SetMouse(x, 540);
            Engine.Step(1 / 60f);
        }
        float released = zoom.transform.position.x;
        Engine.SetMouseButton(false);
        // After release the pan keeps gliding the same way, then stops at the right limit of 6
        // with y unchanged.
        Steps(3, 1 / 60f);

        Assert.InRange(released, 3.5f, 3.8f);
        Assert.InRange(zoom.transform.position.x, released + 0.5f, 5.9f);
        Wait(1);
        Assert.Equal(6f, zoom.transform.position.x);
        Assert.Equal(0f, zoom.transform.position.y);
    }

    [Fact]
    public void PinchingZoomsWithinTheLimitsAndTheGlideStaysInside()
    {
        Launch();
        MakePinchZoom(out var cam);

        Engine.SetTouches(new Vector2(900, 540), new Vector2(1100, 540));
        Engine.Step(1 / 60f);
        Engine.SetTouches(new Vector2(880, 540), new Vector2(1120, 540));
        Engine.Step(1 / 60f);
        // The touch spread grows from 200 to 240 px, so the size scales by 200/240: 20 → 16.67.
        Assert.Equal(20f * 200 / 240, cam.orthographicSize, 3);
        Engine.SetTouches(null);
        Steps(2, 1 / 60f);
        // The zoom goes on gliding after the touches lift.
        Assert.True(cam.orthographicSize < 20f * 200 / 240);

        Engine.SetTouches(new Vector2(900, 540), new Vector2(1100, 540));
        Engine.Step(1 / 60f);
        Engine.SetTouches(new Vector2(600, 540), new Vector2(1400, 540));
        Engine.Step(1 / 60f);
        Engine.SetTouches(null);
        Wait(1);
        // A spread to 800 px would give 20 × 200/800 = 5, but the size settles at 12.
        Assert.Equal(12f, cam.orthographicSize);

        Engine.SetTouches(new Vector2(900, 540), new Vector2(1100, 540));
        Engine.Step(1 / 60f);
        Engine.SetTouches(new Vector2(990, 540), new Vector2(1010, 540));
        Engine.Step(1 / 60f);
        Engine.SetTouches(null);
        Wait(1);
        // Pinching in to a 20 px spread would give 200, but the size settles at 30.
        Assert.Equal(30f, cam.orthographicSize);
    }

    [Fact]
    public void TheItemScrollerMovesTheFirstItemToTheEndEachScrollDepth()
    {
        Launch();
        var strip = new GameObject("Strip", typeof(RectTransform)).AddComponent<HorizontalLayoutGroup>();
        foreach (var name in new[] { "A", "B", "C" })
            new GameObject(name, typeof(RectTransform)).transform.SetParent(strip.transform, false);
        var scroller = new GameObject("Scroller").AddComponent<ItemScroller>();
        scroller.layoutGroup = strip;
        scroller.speed = 100;
        scroller.scrollDepth = 50;

        Wait(0.6f);

        var rt = (RectTransform)strip.transform;
        Assert.Equal(new[] { "B", "C", "A" }, Enumerable.Range(0, 3).Select(i => rt.GetChild(i).name));
        // At speed 100, 0.6 s moves the strip 60. One scroll depth of 50 sends A to the end,
        // leaving an offset of −10.
        Assert.Equal(-10f, rt.anchoredPosition.x, 1);
    }
}

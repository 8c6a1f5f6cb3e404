/*
 * Drives the draw-in minigame through the shared launch helpers. Each test opens the drawing
 * chooser with the tutorial flag set before load, starts a drawing by its button, then holds the
 * mouse for a counted number of 60 Hz frames, so the line's length follows from the frame count.
 * Ratings, coins, saved stars, fail restarts and unlocks are then read after the engine steps on.
 * The steps must run in order: launch and chooser, then Play, then Hold, then a wait or a restart.
 */
using DWTD4;
using UnityEngine;
using Xunit;

public class DrawInTests : GameTest
{
    /// <summary>
    /// One 60 Hz step; Hold counts these, so at growth speed 1 a hold of n frames gives a line
    /// about n/60 long.
    /// </summary>
    const float Frame = 1f / 60f;

    void LaunchChooser()
    {
        // The flag is set inside beforeLoad, so it is in place before Bootstrap loads the game.
        Launch(() => PNL_DrawIn.DrawInTutorialShown = true);
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.DrawInSelect);
        // Gives the screen switch time to finish before the chooser's buttons are read.
        Wait(0.1f);
    }

    static void Play(int drawing)
    {
        // The index picks the drawing's button in the chooser; one step lets the press take effect
        // before the caller holds.
        PNL_DrawInSelect.Inst.LevelButtonInstances[drawing].BtnPlayLevel();
        Engine.Step(Frame);
    }

    // Holds for the given frames (the line grows each frame, lineGrowthSpeed 1) and lets go.
    static void Hold(int frames)
    {
        Engine.SetMouse(960, 540, true);
        for (int i = 0; i < frames; i++)
            Engine.Step(Frame);
        // The release is followed by one more step, so it is processed before the caller reads the
        // rating.
        Engine.SetMouseButton(false);
        Engine.Step(Frame);
    }

    [Fact]
    public void RatingsChangeAtEachBoundary()
    {
        LaunchChooser();
        Play(0);

        // The first drawing is 2 long: TooShort below 1.2, Poor below 1.6, Good below 1.8, Great
        // below 2, Perfect within 0.1 of 2, then TooLong.
        var expected = new[]
        {
            (71, DrawIn.Rating.TooShort), (73, DrawIn.Rating.Poor), (95, DrawIn.Rating.Poor), (97, DrawIn.Rating.Good),
            (107, DrawIn.Rating.Good), (109, DrawIn.Rating.Great), (113, DrawIn.Rating.Great), (115, DrawIn.Rating.Perfect),
            (125, DrawIn.Rating.Perfect), (127, DrawIn.Rating.TooLong),
        };
        // Each pair sits one frame either side of a boundary: 1.2 × 60 = 72, so 71 frames gives
        // about 1.18 (TooShort) and 73 about 1.22 (Poor). Likewise 96, 108, 114 (2 − 0.1) and 126
        // (2 + 0.1) are the other edges.
        foreach (var (frames, rating) in expected)
        {
            Hold(frames);
            Assert.Equal(rating, PNL_DrawIn.Inst.GetCurrentRating());
            // Each try starts again from an empty line, so the holds do not add up.
            PNL_DrawIn.Inst.BtnRestart();
            Engine.Step(Frame);
        }
    }

    [Fact]
    public void EveryGuideLineScrollsWhileWaiting()
    {
        LaunchChooser();
        Play(0);
        // At dottedLineSpeed 1, half a second moves each texture half a unit.
        Wait(0.5f);

        var lines = PNL_DrawIn.Inst.objectHolder.GetComponentInChildren<DrawInDefinition>().lineRenderers;
        // Half a second at speed 1 should give an offset near −0.5; the −0.4 bound leaves room for
        // frame timing.
        Assert.All(lines, l => Assert.True(l.material.GetTextureOffset("_MainTex").x < -0.4f));
    }

    [Fact]
    public void CoinsArePaidOnlyForAnImprovement()
    {
        LaunchChooser();
        Play(0);

        // 100 frames is about 1.67, a Good rating, which pays 20 coins and saves 2 stars.
        Hold(100);
        Wait(5);
        Assert.Equal(20, Game.TotalCoins);
        Assert.Equal(2, DrawIn.Inst.GetStarRating(0));

        PNL_DrawIn.Inst.BtnRestart();
        Engine.Step(Frame);
        // 80 frames is about 1.33, only Poor, so neither the coins nor the saved rating change.
        Hold(80);
        Wait(5);
        Assert.Equal(20, Game.TotalCoins);
        Assert.Equal(2, DrawIn.Inst.GetStarRating(0));

        PNL_DrawIn.Inst.BtnRestart();
        Engine.Step(Frame);
        // 120 frames is exactly 2, Perfect, which raises the saved rating to 4 and the total to
        // 50.
        Hold(120);
        Wait(5);
        Assert.Equal(50, Game.TotalCoins);
        Assert.Equal(4, DrawIn.Inst.GetStarRating(0));
    }

    [Fact]
    public void ATapWhileCoinsFlyPaysThemOnce()
    {
        LaunchChooser();
        Play(0);

        Hold(120);
        var flyouts = PNL_Currency.Inst.flyoutContainer;
        // Steps up to 600 frames (10 s) until a pooled coin flyout exists, so the tap below lands
        // while coins are still in flight.
        for (int i = 0; i < 600 && flyouts.GetComponentsInChildren<PooledObject>().Length == 0; i++)
            Engine.Step(Frame);
        Assert.NotEmpty(flyouts.GetComponentsInChildren<PooledObject>());
        // Zero frames held makes a plain press and release, a tap.
        Hold(0);
        Wait(3);

        Assert.Equal(50, Game.TotalCoins);
    }

    [Fact]
    public void CoinsSpentAfterAWinStaySpentWhenALaterTryFails()
    {
        LaunchChooser();
        Play(0);
        Hold(100);
        Wait(5);
        Assert.Equal(20, Game.TotalCoins);

        // Spent in the shop.
        Game.TotalCoins -= 20;
        PNL_DrawIn.Inst.BtnRestart();
        Engine.Step(Frame);
        Hold(60);
        // 60 frames is about 1.0, TooShort, so the try fails; the wait covers the fail screen and
        // its restart delay.
        Wait(1 + PNL_DrawIn.Inst.failRestartDelay);

        Assert.True(PNL_DrawIn.Inst.playerLine.enabled);
        Assert.Equal(0, Game.TotalCoins);
    }

    [Fact]
    public void EachDrawingUnlocksAfterTheOneBeforeIsRated()
    {
        LaunchChooser();
        var buttons = PNL_DrawInSelect.Inst.LevelButtonInstances;
        // Ten drawings, and only the first starts unlocked.
        Assert.Equal(10, buttons.Count);
        Assert.False(buttons[0].lockedStateObjects[0].activeSelf);
        Assert.True(buttons[1].lockedStateObjects[0].activeSelf);

        Play(1);
        // The play button of a locked drawing leaves the chooser on screen.
        Assert.True(Shown(PanelID.DrawInSelect));

        Play(0);
        Hold(120);
        Wait(5);
        PNL_DrawIn.Inst.BtnBack();
        Wait(0.1f);

        Assert.False(buttons[1].lockedStateObjects[0].activeSelf);
        Assert.True(buttons[2].lockedStateObjects[0].activeSelf);
        Play(1);
        Assert.True(Shown(PanelID.DrawIn));
        Assert.Equal(1, DrawIn.CurrentLevelIndex);
    }

    [Fact]
    public void AFailedTryRestartsTheDrawing()
    {
        LaunchChooser();
        Play(0);

        // 60 frames is about 1.0, below the 1.2 TooShort bound, so this try fails.
        Hold(60);
        Wait(1);
        Assert.True(PNL_DrawIn.Inst.failContainer.activeInHierarchy);

        Wait(PNL_DrawIn.Inst.failRestartDelay);
        // After the delay the end-of-round view is gone and the line can be drawn again, with no
        // stars or coins given.
        Assert.False(PNL_DrawIn.Inst.mainEorContainer.activeSelf);
        Assert.True(PNL_DrawIn.Inst.playerLine.enabled);
        Assert.Equal(0, DrawIn.Inst.GetStarRating(0));
        Assert.Equal(0, Game.TotalCoins);

        Hold(120);
        Wait(5);
        Assert.Equal(4, DrawIn.Inst.GetStarRating(0));
    }
}

/*
 * Plays the main game: each test launches, taps to play, waits for the level and draws along the
 * hint height. The tests check lead spent by line length, the collider and decals built for a
 * line, the star count at its lead thresholds, a reward paid once at the goal, leaving right after
 * a death, Next across a sketchbook's end, and where a later launch's tap-to-play goes.
 */
using DWTD4;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    void PlayLevelOne(float length)
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        // The line starts at x = −4, so the length sets where it ends.
        Draw(-4, -4 + length);
    }

    [Fact]
    public void ADrawnLineSpendsLeadByItsLengthAndStartsTheLevel()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);

        // A stroke 0.08 long makes no line and does not start the level.
        Draw(0, 0.08f);
        Assert.Empty(DrawingManager.Inst.LineInstances);
        Assert.False(Game.LevelStarted);

        // A line from −4 to 2 is 6 long and spends about that much lead.
        Draw(-4, 2);

        var line = Assert.Single(DrawingManager.Inst.LineInstances);
        Assert.InRange(Game.LeadUsed, 5.8f, 6f);
        Assert.Equal(line.LeadUsed, Game.LeadUsed, 3);
        // The slider shows the lead left as a fraction of 24.
        Assert.Equal(Game.LeadLeft / 24f, PNL_HUD.Inst.leadSlider.value, 3);
        int verts = line.lineRenderers[0].positionCount;
        // A line of n points gets 2n + 1 collider points and one decal per ten points, rounded up:
        // 25 points give 51 collider points and 3 decals.
        Assert.Equal(2 * verts + 1, line.polygonCollider.points.Length);
        Assert.Equal((verts + 9) / 10, line.GetComponentsInChildren<LineDecal>().Length);
        Assert.True(Game.LevelStarted);
        Assert.True(Game.Inst.CurrentLevelSegment.PhysicsEnabled);
        Assert.False(line.polygonCollider.isTrigger);
        Assert.True(Game.PlayerInstance.rb.velocity.x > 0);
        Assert.True(Game.PlayerInstance.CurrentArt.Anim.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
    }

    [Fact]
    public void ALineOfTheMostVerticesFinishesWithItsDecals()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        Game.Inst.StartQuickPlay(0, 1, 3);
        Wait(3);

        // The zigzag runs past the point limit, so the line stops at MaxVerts and drawing ends
        // even before the release.
        Engine.SetMouse(100, 950, true);
        Wait(0.1f);
        foreach (var (x, y) in new[] { (1800, 950), (1800, 750), (100, 750) })
        {
            Engine.SetMouse(x, y);
            Wait(0.1f);
        }
        Engine.SetMouseButton(false);
        Wait(0.1f);

        var line = Assert.Single(DrawingManager.Inst.LineInstances);
        Assert.Equal(DrawnLine.MaxVerts, line.lineRenderers[0].positionCount);
        Assert.Equal(52, line.GetComponentsInChildren<LineDecal>().Length);
        Assert.False(DrawingManager.Drawing);
    }

    [Fact]
    public void DrawingOverLevelSelectStartsNoStroke()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        PanelManager.Instance.SwitchToScreen(PanelID.HUD, PanelID.LevelSelect);
        Wait(1);

        // A press over the UI starts no stroke.
        Engine.SetPointerOverUI(true);
        Draw(-4, 3);

        Assert.Empty(DrawingManager.Inst.LineInstances);
        Assert.False(Game.LevelStarted);
    }

    [Fact]
    public void ReachingTheGoalSavesTheRatingAndPaysTheCoinsOnce()
    {
        // A 7-long line earns 3 stars and 200 coins.
        PlayLevelOne(7);
        ReachGoal();

        Assert.True(Shown(PanelID.EOR));
        Assert.Equal(3, Game.Inst.GetStarRating(0, 0, 0));
        Assert.Equal(200, Game.TotalCoins);
        Assert.Equal(3, Game.TotalStars);
        Assert.All(PNL_EOR.Inst.starFillAnims, a => Assert.True(a.gameObject.activeSelf));

        PNL_EOR.Inst.BtnRetry();
        Wait(2);
        // The retry's 18-long line changes neither the saved 3 stars nor the coins.
        Draw(-4, 14);
        ReachGoal();

        Assert.Equal(3, Game.Inst.GetStarRating(0, 0, 0));
        Assert.Equal(200, Game.TotalCoins);
    }

    [Fact]
    public void TheStarCountFollowsTheLeadUsedAtBothThresholds()
    {
        // A 10-long line falls to 2 stars; the 7-long second line brings the lead to about 17 and
        // one star.
        PlayLevelOne(10);
        Assert.Equal(2, Game.Inst.CurrentLevelSegment.CurrentStarsAwarded);
        Assert.True(PNL_HUD.Inst.starMarkerAnim3.GetCurrentAnimatorStateInfo(0).IsName("Off"));
        Assert.True(PNL_HUD.Inst.starMarkerAnim2.GetCurrentAnimatorStateInfo(0).IsName("On"));

        Draw(-4, 3);
        Assert.Equal(1, Game.Inst.CurrentLevelSegment.CurrentStarsAwarded);
        Assert.True(PNL_HUD.Inst.starMarkerAnim2.GetCurrentAnimatorStateInfo(0).IsName("Off"));

        ReachGoal();
        Assert.Equal(1, Game.Inst.GetStarRating(0, 0, 0));
        Assert.Equal(50, Game.TotalCoins);
    }

    [Fact]
    public void LeavingRightAfterADeathEndsOnLevelSelectAndTheRestartNeverRuns()
    {
        PlayLevelOne(4);
        // Counts only exception-level log messages raised during the death and restart.
        int exceptions = 0;
        Application.LogCallback count = (c, s, type) => exceptions += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += count;

        // The restart is pressed right after the spike contact; the test then expects level
        // select, no level and no exceptions.
        Touch("Player", "Spikes");
        PNL_HUD.Inst.Restart();
        Wait(3);
        Application.logMessageReceived -= count;

        Assert.True(Shown(PanelID.LevelSelect));
        Assert.False(Shown(PanelID.HUD));
        Assert.Null(Game.Inst.CurrentLevelSegment);
        Assert.Equal(0, exceptions);
    }

    [Fact]
    public void NextLevelCrossesASketchbookBoundary()
    {
        Launch(() =>
        {
            // The first three levels are rated, so the current level is the fourth, the first
            // book's last.
            for (int l = 0; l < 3; l++)
                PlayerPrefs.SetInt("StarRating_0_0_" + l, 3);
        });
        PNL_MainMenu.Inst.BtnTapToPlay();
        // On game select the popup is confirmed before the current level opens.
        PanelManager.Instance.popupController.PopupConfirmed();
        PNL_GameSelect.Inst.BtnOpenCurrentLevel();
        Wait(3);
        Assert.Equal("Level 4", PNL_HUD.Inst.levelText.textLabel.text);

        Draw(-4, 3);
        ReachGoal();
        PNL_EOR.Inst.BtnNextLevel();
        Wait(3);

        Assert.True(Shown(PanelID.HUD));
        Assert.Equal(1, Game.Inst.CurrentSketchbookIndex);
        // Next moves to the second book's first level, shown as Level 5.
        Assert.Equal(0, Game.Inst.CurrentLevelIndex);
        Assert.Equal("Level 5", PNL_HUD.Inst.levelText.textLabel.text);
    }

    [Fact]
    public void ALaterLaunchsTapToPlayGoesToGameSelect()
    {
        PlayLevelOne(7);
        ReachGoal();
        // The relaunch keeps the coins, and tap-to-play now goes to game select with level index 1
        // current.
        Engine.Quit();

        Launch();
        Assert.Equal(200, Game.TotalCoins);
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);
        Assert.True(Shown(PanelID.GameSelect));

        PanelManager.Instance.popupController.PopupConfirmed();
        PNL_GameSelect.Inst.BtnOpenCurrentLevel();
        Wait(3);
        Assert.Equal(1, Game.Inst.CurrentLevelIndex);
        Assert.Equal("Level 2", PNL_HUD.Inst.levelText.textLabel.text);
    }
}

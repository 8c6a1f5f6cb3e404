/*
 * Checks deaths, restarts, hints, erasing, line mass, chains and breakables in the drawing levels.
 * StartLevel launches the game, taps to play, can switch level with StartRound, and draws a line
 * at y 1.6 from x −4 to 0. Each test then drives the level and checks the HUD, the saved prefs,
 * the line instances of the DrawingManager, or the parts of the level.
 */
using DWTD4;
using UnityEngine;
using Xunit;

public class DeathTests : GameTest
{
    // Level 3 of a sketchbook holds the boulder, its chain and the breakable crate.
    const int BoulderLevel = 2;

    // Plays level 1 and starts it with a line in the air.
    void StartLevel(int level = 0)
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        if (level != 0)
        {
            Game.Inst.StartRound(level);
            Wait(3);
        }
        Draw(-4, 1.6f, 0, 1.6f);
    }

    [Fact]
    public void AKillRestartsWithLeadAndBodiesResetAndCountsTheDeath()
    {
        StartLevel(BoulderLevel);
        var level = Game.Inst.CurrentLevelSegment;
        var boulder = Part("Boulder").transform;
        var start = boulder.localPosition;
        // The boulder is moved out of place before the kill, so the restart can be seen putting it
        // back.
        boulder.localPosition = new Vector3(0, -4, 0);

        Touch("Player", "Spikes");
        // The kill leaves exactly one blood splat on the spikes.
        Assert.Single(Part("Spikes").GetComponentsInChildren<BloodSplat>());
        Wait(3);

        // The restart keeps the same segment instance, counts the death both per level and in the
        // saved total, and refills the lead. It also clears the lines and puts the player back at
        // spawn, with the level not started.
        Assert.Same(level, Game.Inst.CurrentLevelSegment);
        Assert.Equal(1, Game.levelDeaths);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalDeaths"));
        Assert.Equal(1f, PNL_HUD.Inst.leadSlider.value);
        Assert.Empty(DrawingManager.Inst.LineInstances);
        Assert.Equal(start, boulder.localPosition);
        Assert.Equal(level.playerSpawnPos, Game.PlayerInstance.transform.localPosition);
        Assert.False(Game.LevelStarted);
    }

    [Fact]
    public void TheDeathCountdownKillsABlockedPlayerAndStopsWhenItMovesAgain()
    {
        StartLevel();
        // A held player cannot move; after 1.1 s the countdown is showing "2".
        Engine.HoldBody(Game.PlayerInstance.rb, true);
        Wait(1.1f);

        Assert.True(PNL_HUD.Inst.countdownText.enabled);
        Assert.Equal("2", PNL_HUD.Inst.countdownText.text);
        Assert.Equal(0, Game.levelDeaths);

        Engine.HoldBody(Game.PlayerInstance.rb, false);
        Wait(0.1f);
        Assert.False(PNL_HUD.Inst.countdownText.enabled);
        // Freeing the player hides the countdown, and holding again starts it from the top. After
        // 2.5 s, less than a full 1.1 + 2.5, there is still no death, and the next second brings
        // it.
        Engine.HoldBody(Game.PlayerInstance.rb, true);
        Wait(2.5f);
        Assert.Equal(0, Game.levelDeaths);

        Wait(1);
        Assert.Equal(1, Game.levelDeaths);
        Assert.False(PNL_HUD.Inst.countdownText.enabled);
    }

    [Fact]
    public void AHintIsFreeInTheFirstSketchbookSpendsOneElsewhereAndALineAlongItSnaps()
    {
        Launch(() => PlayerPrefs.SetInt("HintsAvailable", 2));
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);

        // In the first sketchbook a hint costs nothing, so 2 remain. It pauses the game and turns
        // the segment's hint on.
        PNL_HUD.Inst.BtnHint();
        Assert.Equal(2, Game.HintsAvailable);
        Assert.True(Game.Paused);
        Assert.True(Game.Inst.CurrentLevelSegment.HintEnabled);

        // A line drawn just above the hint snaps onto it at y −2.4 from end to end.
        Draw(-4, -2.2f, 4, -2.3f);
        Wait(0.2f);
        var line = Assert.Single(DrawingManager.Inst.LineInstances);
        var points = new Vector3[line.lineRenderers[0].positionCount];
        line.lineRenderers[0].GetPositions(points);
        Assert.All(points, p => Assert.Equal(-2.4f, p.y, 3));
        Assert.Equal(-4f, points[0].x, 3);
        Assert.Equal(4f, points.Last().x, 3);
        // One decal per ten points, rounded up: 25 points give 3.
        Assert.Equal((points.Length + 9) / 10, line.GetComponentsInChildren<LineDecal>().Length);
        Assert.All(line.GetComponentsInChildren<LineEffect>(), d => Assert.Equal(-2.4f, d.transform.position.y, 3));
        // The lead used equals the hint's length, and drawing starts the level and unpauses it.
        Assert.Equal(Game.Inst.CurrentLevelSegment.hintLength, Game.LeadUsed, 2);
        Assert.True(Game.LevelStarted);
        Assert.False(Game.Paused);

        // In another sketchbook the hint spends one, leaving 1.
        Game.Inst.StartQuickPlay(0, 1, 0);
        Wait(3);
        PNL_HUD.Inst.BtnHint();
        Assert.Equal(1, Game.HintsAvailable);
        Assert.True(Game.Inst.CurrentLevelSegment.HintEnabled);
    }

    [Fact]
    public void ErasingTheMiddleOfALineSplitsIt()
    {
        StartLevel();
        Assert.Single(DrawingManager.Inst.LineInstances);

        PNL_HUD.Inst.BtnSetErasing();
        // A vertical erase stroke at x −2 crosses the line at y 1.6.
        Draw(-2, 2.5f, -2, 0.5f);

        var lines = DrawingManager.Inst.LineInstances;
        Assert.Equal(2, lines.Count);
        foreach (var line in lines)
        {
            var points = new Vector3[line.lineRenderers[0].positionCount];
            line.lineRenderers[0].GetPositions(points);
            Assert.True(points.Length >= 3);
            // Each piece keeps at least three points, none within eraseRadius of the erase stroke.
            Assert.All(points, p => Assert.True(Mathf.Abs(p.x + 2) > DrawingManager.Inst.eraseRadius));
        }

        // Locking turns erasing off.
        PNL_HUD.Inst.BtnSetLocked(false);
        Assert.False(DrawingManager.Inst.Erasing);
    }

    [Fact]
    public void WithDynamicMassALineWeighsItsSegmentsOnceAfterAnErase()
    {
        Launch();
        // Mass settings are set before play starts, so the drawn lines use them.
        DrawingManager.Inst.dynamicMass = true;
        DrawingManager.Inst.massScale = 2;
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        Draw(-4, 1.6f, 0, 1.6f);

        PNL_HUD.Inst.BtnSetErasing();
        Draw(-2, 2.5f, -2, 0.5f);

        var lines = DrawingManager.Inst.LineInstances;
        Assert.Equal(2, lines.Count);
        // Mass is segments × massScale, counted once after the split: 21 points give 20 × 2 = 40.
        Assert.All(lines, l => Assert.Equal((l.lineRenderers[0].positionCount - 1) * 2f, l.rigidbody.mass, 3));
    }

    [Fact]
    public void TheLinksOfAChainWithACornerMeetEndToEnd()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        var prefab = Resources.Load<GameObject>(Game.Inst.CurrentSketchbook.levelPaths[BoulderLevel].path);
        // The loaded prefab is changed before StartRound, so the spawned chain bends at (2, 2.5).
        prefab.GetComponentInChildren<ChainSpawner>(true).verts = new[] { new Vector2(2, 3.75f), new Vector2(2, 2.5f), new Vector2(3, 1.5f) };
        Game.Inst.StartRound(BoulderLevel);
        Wait(3);

        var links = Game.Inst.CurrentLevelSegment.GetComponentsInChildren<ChainLink>();
        Assert.True(links.Length > 3);
        // Half a link's sprite width along x. Each link's rotated end must meet the next link's
        // rotated start within 0.001.
        var half = Vector3.right * links[0].sprite.bounds.size.x / 2;
        for (int i = 1; i < links.Length; i++)
        {
            var end = links[i - 1].transform.position + links[i - 1].transform.rotation * half;
            var start = links[i].transform.position - links[i].transform.rotation * half;
            Assert.True((end - start).magnitude < 0.001f, "link " + i);
        }
    }

    [Fact]
    public void ABreakableBreaksOnAHardHitOnlyAndReturnsOnRestart()
    {
        StartLevel(BoulderLevel);
        var crate = Part("Crate").gameObject;

        // A touch at 0.5 leaves the crate whole, while one at 5 breaks it into a single debris
        // object.
        Touch("Boulder", "Crate", 0.5f);
        Assert.True(crate.activeSelf);

        Touch("Boulder", "Crate", 5);
        Assert.False(crate.activeSelf);
        Assert.Single(Object.FindObjectsOfType<TimedDestroy>(), t => t.name.StartsWith("CrateDebris"));

        // Resetting the level brings the crate back and removes its debris.
        PNL_HUD.Inst.ResetLevel();
        Wait(3);
        Assert.True(crate.activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<TimedDestroy>(), t => t.name.StartsWith("CrateDebris"));
    }
}

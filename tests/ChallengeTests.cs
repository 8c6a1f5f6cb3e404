/*
 * Checks the daily challenges screen. OpenChallenges saves prefs that skip the season popup and
 * give level 1 a star, then taps to play and dismisses any popups. It then writes the private
 * FirstExpiry field of DailyChallenges.Inst through reflection, so the day count behaves as if
 * that much time had passed, and switches to the challenges screen. The tests read the buttons
 * that PNL_DailyChallenges.CurrentButtons holds. They check the slot indices, the countdown units,
 * the buttons a rebuilt panel makes, and what a challenge win saves or restores.
 */
using System;
using System.Linq;
using System.Reflection;
using DWTD4;
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    // The challenges' clock: the day count starts at FirstExpiry, so moving it back moves the date on.
    static void SetFirstExpiry(DateTime firstExpiry)
    {
        // A null FieldInfo here would throw, so renaming the field breaks every test in this
        // class. The short wait lets the buttons refresh from the new value.
        typeof(DailyChallenges).GetField("FirstExpiry", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(DailyChallenges.Inst, firstExpiry);
        Wait(0.1f);
    }

    // A later launch at game select (level 1 has a star), then the daily challenges screen with
    // FirstExpiry that long ago.
    void OpenChallenges(TimeSpan sinceFirstExpiry)
    {
        Launch(() =>
        {
            // These prefs are written inside the launch callback, before the game starts, so its
            // startup reads them.
            PlayerPrefs.SetInt("SeasonPopupShown", 2);
            PlayerPrefs.SetInt("StarRating_0_0_0", 1);
        });
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);
        // Cancels one popup per pass until the controller is no longer active, because several may
        // be stacked.
        while (PanelManager.Instance.popupController.isActiveAndEnabled)
            PanelManager.Instance.popupController.PopupCancelled();
        SetFirstExpiry(DateTime.Now - sinceFirstExpiry);
        PanelManager.Instance.SwitchToScreen(PanelID.GameSelect, PanelID.DailyChallenges);
        Wait(1);
    }

    /// <summary>
    /// Cast throws if any current button is not a challenge button.
    /// </summary>
    static UI_LevelButton_Challenge[] Buttons => PNL_DailyChallenges.CurrentButtons.Cast<UI_LevelButton_Challenge>().ToArray();

    [Fact]
    public void ChallengeSlotsFollowTheDateAndWrap()
    {
        OpenChallenges(TimeSpan.FromDays(4.5));
        // At 4.5 days, the three slots are overall levels 5 to 7. Their level index is the overall
        // index mod 3: 5 → 2, 6 → 0, 7 → 1.
        Assert.Equal(new[] { 5, 6, 7 }, Buttons.Select(b => b.OverallLevelIndex));
        Assert.Equal(new[] { 2, 0, 1 }, Buttons.Select(b => b.LevelIndex));
        Assert.Equal(new[] { "40%", "20%", "30%" }, Buttons.Select(b => b.pctPlayersBeatenText.text));

        // One more day shifts every slot by one: 6, 7, 8 map to 0, 1, 2, showing the wrap.
        SetFirstExpiry(DateTime.Now - TimeSpan.FromDays(5.5));
        Assert.Equal(new[] { 6, 7, 8 }, Buttons.Select(b => b.OverallLevelIndex));
        Assert.Equal(new[] { 0, 1, 2 }, Buttons.Select(b => b.LevelIndex));
    }

    [Fact]
    public void APanelBuiltAgainMakesItsOwnButtons()
    {
        OpenChallenges(TimeSpan.FromDays(4.5));
        PanelManager.Instance.SwitchToScreen(PanelID.DailyChallenges, PanelID.GameSelect);
        Wait(1);
        // The panel as a scene load brings it again: without the buttons made at run time.
        var old = PNL_DailyChallenges.Inst.gameObject;
        // The copy is taken while the old panel still exists. Its buttons go with
        // DestroyImmediate, because Destroy would leave them until the frame ends.
        var rebuilt = UnityEngine.Object.Instantiate(old, old.transform.parent);
        foreach (var button in rebuilt.GetComponentsInChildren<UI_LevelButton_Challenge>(true))
            UnityEngine.Object.DestroyImmediate(button.gameObject);
        UnityEngine.Object.Destroy(old);
        Wait(0.1f);

        // Activating the copy must make fresh buttons under its own buttonHolder rather than reuse
        // the destroyed panel's.
        rebuilt.SetActive(true);
        Wait(1);

        Assert.Equal(new[] { 5, 6, 7 }, Buttons.Select(b => b.OverallLevelIndex));
        Assert.All(Buttons, b => Assert.Same(PNL_DailyChallenges.Inst.buttonHolder, b.transform.parent));
    }

    [Fact]
    public void AChallengeWinSavesTheChallengeRatingOnlyAndLeavingRestoresTheCampaignLevel()
    {
        OpenChallenges(TimeSpan.FromDays(4.5));
        int campaignLevel = Game.Inst.CurrentLevelIndex;
        // The second slot is overall level 6, whose level index is 0, so its rating is stored at
        // index 0.
        Buttons[1].BtnPlayLevel();
        Wait(3);
        Assert.Equal("Daily Challenge", PNL_HUD.Inst.levelText.textLabel.text);
        Draw(-4, 3);
        ReachGoal();

        Assert.Equal("Daily challenge complete!", PNL_EOR.Inst.levelNumtext.textLabel.text);
        // The win writes 3 stars to the challenge rating only. The campaign rating for level 1
        // keeps the single star saved at launch.
        Assert.Equal(3, DailyChallenges.Inst.GetStarRating(0));
        Assert.Equal(1, Game.Inst.GetStarRating(0, 0, 0));
        Assert.Equal(200, Game.TotalCoins);

        // Next level stays inside the challenges and moves on to the third challenge file.
        PNL_EOR.Inst.BtnNextLevel();
        Wait(3);
        Assert.True(Game.IsInDailyChallenge);
        Assert.Equal("Levels/Challenge_2", Game.Inst.CurrentLevelData.path);
        // Escape is held for exactly one frame, then released, which leaves the challenge.
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Step(1f / 60);
        Engine.SetKey(KeyCode.Escape, false);
        Wait(1);

        Assert.True(Shown(PanelID.DailyChallenges));
        Assert.False(Game.IsInDailyChallenge);
        // Leaving must put back the campaign level index noted before the challenge started.
        Assert.Equal(campaignLevel, Game.Inst.CurrentLevelIndex);
        Assert.All(Buttons[1].starFills, s => Assert.True(s.activeSelf));
        Assert.All(Buttons[0].starFills, s => Assert.False(s.activeSelf));
    }

    [Fact]
    public void TheCountdownPicksItsUnit()
    {
        // This start leaves 2.5 hours on the first slot, shown as whole hours: "2". The second
        // slot runs a day longer, so it counts in days.
        OpenChallenges(TimeSpan.FromDays(5) - TimeSpan.FromHours(2.5));
        Assert.Equal("2", Buttons[0].timerText.text);
        Assert.Equal(LocManager.instance.Get(LocIDs.HrsLeft), Buttons[0].timeframeText.text);
        Assert.Equal(LocManager.instance.Get(LocIDs.DaysLeft), Buttons[1].timeframeText.text);

        // With 150 seconds left the unit drops to minutes, again truncated: 2.
        SetFirstExpiry(DateTime.Now - TimeSpan.FromDays(5) + TimeSpan.FromSeconds(150));
        Assert.Equal("2", Buttons[0].timerText.text);
        Assert.Equal(LocManager.instance.Get(LocIDs.MinsLeft), Buttons[0].timeframeText.text);

        // At 30.9 seconds the figure is whole seconds, so the fraction is dropped: "30".
        SetFirstExpiry(DateTime.Now - TimeSpan.FromDays(5) + TimeSpan.FromSeconds(30.9));
        Assert.Equal("30", Buttons[0].timerText.text);
        Assert.Equal(LocManager.instance.Get(LocIDs.SecsLeft), Buttons[0].timeframeText.text);
    }
}

/*
 * Drives the game through its launch path and checks which panel, level and saved state each start
 * leads to. Each test calls Launch, optionally with a callback that seeds PlayerPrefs, then
 * presses menu buttons and waits so the transition can finish before asserting.
 */
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsTheMainMenu()
    {
        Launch();

        Assert.True(Shown(PanelID.MainMenu));
        Assert.False(Shown(PanelID.HUD));
        Assert.Null(Game.Inst.CurrentLevelSegment);
    }

    [Fact]
    public void TapToPlayOnAFreshInstallGoesStraightIntoLevelOne()
    {
        Launch();

        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);

        Assert.True(Shown(PanelID.HUD));
        Assert.False(Shown(PanelID.MainMenu));
        Assert.NotNull(Game.Inst.CurrentLevelSegment);
        Assert.Equal(0, Game.Inst.OverallLevelIndex);
        Assert.True(Game.PlayerInstance.gameObject.activeInHierarchy);
        Assert.True(Game.LeadLeft > 0);
        Assert.Equal(1f, PNL_HUD.Inst.leadSlider.value);
        Assert.Equal("Level 1", PNL_HUD.Inst.levelText.textLabel.text);
    }

    [Fact]
    public void WithAStarOnLevelOneTapToPlayOpensGameSelectWithWhatsNew()
    {
        // A single star on the first level's rating key is enough to stop TapToPlay from going
        // straight into a level.
        Launch(() => PlayerPrefs.SetInt("StarRating_0_0_0", 1));

        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);

        Assert.True(Shown(PanelID.GameSelect));
        Assert.Null(Game.Inst.CurrentLevelSegment);
        var popups = PanelManager.Instance.popupController;
        Assert.True(popups.isActiveAndEnabled);
        Assert.Equal(PopupWindowContainer.PopupIDs.WhatsNew, popups.popups.Single(p => p.gameObject.activeSelf).id);
        // Showing the WhatsNew popup records its version as the season popup already seen.
        Assert.Equal(PNL_MainMenu.Inst.whatsNewVersion, PNL_MainMenu.SeasonPopupShown);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Launch();
        Game.TotalCoins = 123;
        // Quitting between the two launches means the second one only sees what was saved, so the
        // 123 coins must be read back.
        Engine.Quit();

        Launch();

        Assert.Equal(123, Game.TotalCoins);
        Assert.True(Shown(PanelID.MainMenu));
    }
}

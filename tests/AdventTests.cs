/*
 * Checks the advent calendar panel against today's day of the month. Each test launches the game,
 * sometimes saving "HighestClaimedDay" first, and opens the calendar through OpenCalendar. It then
 * checks which cards count as claimed, what ClaimPrize grants, and whether CheckForShowOnLaunch
 * shows the panel. Expected rewards are worked out from DateTime.Now.Day, so the tests hold on any
 * day.
 */
using System;
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;

public class AdventTests : GameTest
{
    /// <summary>
    /// Looks the panel up again on every read, through the panels array indexed by PanelID, so it
    /// finds the live instance after a relaunch.
    /// </summary>
    static UI_AdventCalendar Calendar => PanelManager.Instance.panels[(int)PanelID.AdventCalendar].GetComponent<UI_AdventCalendar>();

    static AdventCard[] OpenCalendar()
    {
        PanelManager.Instance.EnableScreen(PanelID.AdventCalendar);
        // Half a second of stepping lets the panel enable and build its cards before they are
        // read.
        Wait(0.5f);
        return Calendar.GetComponentsInChildren<AdventCard>();
    }

    [Fact]
    public void TheDataFileParsesIntoOneCardPerDay()
    {
        Launch(() => PlayerPrefs.SetInt("HighestClaimedDay", 31));
        var cards = OpenCalendar();

        Assert.Equal(31, cards.Length);
        Assert.All(cards, c => Assert.True(c.isClaimed));
        Assert.Equal(new[] { false, true, false }, cards.Take(3).Select(c => c.transform.GetChild(0).gameObject.activeSelf));
        Assert.Equal("Day 2", cards[1].GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "redDayTitle").text);
        // The scroll snap opens on today's card, indexed from zero: on the 10th it is 9.
        Assert.Equal(DateTime.Now.Day - 1, Calendar.GetComponentInChildren<TorvaRia.HorizontalScrollSnap>().snapIndex);
    }

    [Fact]
    public void AClaimGrantsEachRewardTypeOnce()
    {
        Launch();
        // Rewards follow the day. On the 10th, 10 % 2 is 0, which gives the red pencil, 250 coins
        // (index 10 % 3 = 1) and 2 hints (index 0).
        var pen = Game.PencilLookup[DateTime.Now.Day % 2 == 0 ? LocIDs.Red_Pencil : LocIDs.Blue_Pencil];
        int coins = new[] { 100, 250, 500 }[DateTime.Now.Day % 3], hints = new[] { 2, 3 }[DateTime.Now.Day % 2];
        var cards = OpenCalendar();
        var today = cards[DateTime.Now.Day - 1];
        Assert.Equal(DateTime.Now.Day - 1, cards.Count(c => c.isClaimed));
        Assert.False(pen.Unlocked);

        Calendar.ClaimPrize();
        // The second claim in the same session must grant nothing more, as the totals below show.
        Calendar.ClaimPrize();
        Assert.Equal(coins, Game.TotalCoins);
        Assert.Equal(hints, Game.HintsAvailable);
        Assert.True(pen.Unlocked);
        Assert.True(today.isClaimed);
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("HighestClaimedDay"));

        Engine.Quit();
        // A relaunch with the saved day reset lets today be claimed again; that claim adds the
        // day's coins once more plus 2000.
        Launch(() => PlayerPrefs.SetInt("HighestClaimedDay", 0));
        OpenCalendar();
        Calendar.ClaimPrize();
        Assert.Equal(2 * coins + 2000, Game.TotalCoins);
    }

    [Fact]
    public void ShowOnLaunchFollowsTheSavedDay()
    {
        Launch(() => PlayerPrefs.SetInt("HighestClaimedDay", DateTime.Now.Day));
        Calendar.CheckForShowOnLaunch();
        Assert.False(Shown(PanelID.AdventCalendar));

        // The panel shows only when the saved day is behind today.
        PlayerPrefs.SetInt("HighestClaimedDay", DateTime.Now.Day - 1);
        Calendar.CheckForShowOnLaunch();
        Assert.True(Shown(PanelID.AdventCalendar));
    }
}

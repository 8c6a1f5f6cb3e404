/*
 * Walks the menu screens from game select through seasons, sketchbooks and level pages, plus the
 * nav bar, the escape key and the coin field. LaunchToGameSelect seeds prefs before load, taps to
 * play and cancels popups until none is active, so most tests start on game select with chosen
 * star ratings. Open switches screens and waits a second for the change to finish. Buttons keeps
 * only active children, so indexes follow the buttons that are visible. The tests check lock
 * states, an unlock animation that plays once, paging that follows the screen size, back history,
 * the order of escape actions and shortened coin amounts.
 */
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    // A later launch (a star on level 1) goes from tap to play to game select; its popups are closed.
    void LaunchToGameSelect(params int[] bookOneStars)
    {
        Launch(() =>
        {
            PlayerPrefs.SetInt("SeasonPopupShown", 2);
            for (int i = 0; i < bookOneStars.Length; i++)
                PlayerPrefs.SetInt("StarRating_0_0_" + i, bookOneStars[i]);
        });
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);
        // Cancels in a loop rather than once, so the test goes on only when the popup controller
        // is inactive.
        while (PanelManager.Instance.popupController.isActiveAndEnabled)
            PanelManager.Instance.popupController.PopupCancelled();
    }

    static void Open(PanelID from, PanelID to)
    {
        PanelManager.Instance.SwitchToScreen(from, to);
        Wait(1);
    }

    static T[] Buttons<T>(Transform holder) where T : Component
    {
        // Inactive children are dropped, so only the buttons shown are counted and indexed.
        return holder.GetComponentsInChildren<T>().Where(b => b.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void SeasonsScrollAndOpenByTheirLockState()
    {
        LaunchToGameSelect(1);
        Open(PanelID.GameSelect, PanelID.SeasonSelect);
        var buttons = Buttons<UI_SeasonButton>(PNL_SeasonSelect.Inst.buttonHolder);
        // Four seasons are listed, and the last one shows its coming-soon text.
        Assert.Equal(4, buttons.Length);
        Assert.True(buttons[3].comingSoonText[1].activeSelf);
        Assert.Equal(1, Game.Inst.CurrentLevelIndex);

        PNL_SeasonSelect.Inst.BtnNext();
        Wait(1);
        // Paging to the next season makes it current and puts the level index back to 0.
        Assert.Equal(1, Game.CurrentSeasonIndex);
        Assert.Equal(0, Game.Inst.CurrentLevelIndex);
        buttons[1].BtnSelect();
        Wait(1);
        Assert.True(Shown(PanelID.LevelSelect));
        // Selecting the second season opens level select with the SeasonUnlock popup on top.
        Assert.True(PanelManager.Instance.popupController.popups.Single(p => p.id == PopupWindowContainer.PopupIDs.SeasonUnlock).gameObject.activeSelf);

        PanelManager.Instance.popupController.PopupCancelled();
        PNL_Nav.Inst.BtnBack();
        Wait(1);
        Assert.True(Shown(PanelID.SeasonSelect));
        // The first select of season 0 only makes it current again (level index back to 1) and
        // stays on season select; a second select opens the sketchbooks.
        buttons[0].BtnSelect();
        Wait(1);
        Assert.Equal(0, Game.CurrentSeasonIndex);
        Assert.Equal(1, Game.Inst.CurrentLevelIndex);
        Assert.True(Shown(PanelID.SeasonSelect));
        buttons[0].BtnSelect();
        Wait(1);
        Assert.True(Shown(PanelID.SketchbookSelect));
        Assert.False(Shown(PanelID.SeasonSelect));
    }

    [Fact]
    public void ASketchbookUnlocksAtItsStarRequirementAndPlaysItsUnlockMomentOnce()
    {
        LaunchToGameSelect(2, 2, 1);
        Open(PanelID.GameSelect, PanelID.SketchbookSelect);
        var book = Buttons<UI_SketchbookButton>(PNL_SketchbookSelect.Inst.buttonHolder)[1];
        // The second book holds levels 5 to 12 and needs 6 stars; the seeded 2 + 2 + 1 = 5 leaves
        // 1 still needed, as the popup reports.
        Assert.Equal("5-12", book.levelTexts[0].text);
        Assert.Equal("0/24", book.starsEarnedText.text);
        Assert.Equal("6", book.starsRequredText.text);
        PNL_SketchbookSelect.Inst.BtnNext();
        Wait(2);
        book.BtnSelect();
        Assert.Equal("1", PanelManager.Instance.popupController.popupPanel.starsNeededText.text);
        PanelManager.Instance.popupController.PopupCancelled();

        // One more rated level brings the total to 6, the requirement, so the book unlocks on the
        // next update.
        Game.Inst.SetStarRating(0, 0, 3, 1);
        PNL_SketchbookSelect.Inst.UpdateBooks();
        Wait(3);
        Assert.True(Game.Inst.CurrentSketchbook.Unlocked);
        // The saved unlock-shown flag is what makes the next update show the Unlocked state
        // instead of playing Unlock again.
        Assert.True(Game.Inst.GetSketchbookUnlockShown(0, 1));
        Assert.True(book.anim.GetCurrentAnimatorStateInfo(0).IsName("Unlock"));

        PNL_SketchbookSelect.Inst.UpdateBooks();
        Wait(3);
        Assert.True(book.anim.GetCurrentAnimatorStateInfo(0).IsName("Unlocked"));
        book.BtnSelect();
        Wait(1);
        Assert.True(Shown(PanelID.LevelSelect));
    }

    [Fact]
    public void LevelSelectPagesAndLocks()
    {
        LaunchToGameSelect(3);
        Game.Inst.CurrentSketchbookIndex = 1;
        Open(PanelID.GameSelect, PanelID.LevelSelect);
        var select = PNL_LevelSelect.Inst;
        var page = Buttons<UI_LevelButton>(select.levelButtonHolder);
        // The page shows six levels; with 3 stars the first three are open and the rest locked.
        Assert.Equal(new[] { "5", "6", "7", "8", "9", "10" }, page.Select(b => b.buttonText.text));
        Assert.Equal(new[] { false, false, false, true, true, true }, page.Select(b => b.lockedStateObjects[0].activeSelf));
        Assert.True(select.unlockButton.activeSelf);
        Assert.Equal("3/36", select.totalStarsText.text);

        // A locked level's button does not start play, so the HUD stays hidden.
        page[3].BtnPlayLevel();
        Wait(1);
        Assert.False(Shown(PanelID.HUD));
        // The second page holds the last two levels, with only the left arrow shown.
        select.PageUp();
        Assert.Equal(new[] { "11", "12" }, Buttons<UI_LevelButton>(select.levelButtonHolder).Select(b => b.buttonText.text));
        Assert.True(select.leftButton.activeSelf);
        Assert.False(select.rightButton.activeSelf);

        // At 1440 × 1080 the page fits four buttons when it is laid out again.
        Engine.SetScreenSize(1440, 1080);
        select.PageDown();
        Assert.Equal(4, Buttons<UI_LevelButton>(select.levelButtonHolder).Length);
        // After the manual unlock, the earlier button array still plays the fourth level, index 3.
        select.BtnManuallyUnlock();
        Assert.False(select.unlockButton.activeSelf);
        page[3].BtnPlayLevel();
        Wait(2);
        Assert.True(Shown(PanelID.HUD));
        Assert.Equal(3, Game.Inst.CurrentLevelIndex);
    }

    [Fact]
    public void TheNewFirstSketchbookKeepsItsRatedLevelsUnlocked()
    {
        // With these prefs the current sketchbook is newFtueSketchbook, as checked next, and its
        // rated first level stays playable.
        Launch(() =>
        {
            PlayerPrefs.SetInt("FirstBoot", 0);
            PlayerPrefs.SetInt("NewFtueSketchbookGroup", 1);
            PlayerPrefs.SetInt("StarRating_0_0_0", 3);
        });
        Assert.Same(Game.Inst.newFtueSketchbook, Game.Inst.CurrentSketchbook);
        Open(PanelID.GameSelect, PanelID.LevelSelect);

        Buttons<UI_LevelButton>(PNL_LevelSelect.Inst.levelButtonHolder)[0].BtnPlayLevel();
        Wait(2);
        Assert.True(Shown(PanelID.HUD));
        Assert.Equal(0, Game.Inst.CurrentLevelIndex);
    }

    [Fact]
    public void TheNavBarsBackFollowsTheHistory()
    {
        LaunchToGameSelect(1);
        // Back is hidden on game select and appears once another screen is opened.
        Assert.False(PNL_Nav.Inst.backButton.activeSelf);
        Open(PanelID.GameSelect, PanelID.SeasonSelect);
        Assert.True(PNL_Nav.Inst.backButton.activeSelf);
        Buttons<UI_SeasonButton>(PNL_SeasonSelect.Inst.buttonHolder)[0].BtnSelect();
        Wait(2);
        Buttons<UI_SketchbookButton>(PNL_SketchbookSelect.Inst.buttonHolder)[0].BtnSelect();
        Wait(1);
        Assert.True(Shown(PanelID.LevelSelect));

        // Back retraces the screens opened, one at a time; home jumps straight to game select.
        PNL_Nav.Inst.BtnBack();
        Wait(1);
        Assert.True(Shown(PanelID.SketchbookSelect));
        PNL_Nav.Inst.BtnBack();
        Wait(1);
        Assert.True(Shown(PanelID.SeasonSelect));
        PNL_Nav.Inst.BtnHome();
        Wait(1);
        Assert.True(Shown(PanelID.GameSelect));
        Assert.False(Shown(PanelID.SeasonSelect));

        // Showing Choose hides the game select animation; back closes Choose and brings the
        // animation back.
        PanelManager.Instance.EnableScreen(PanelID.Choose);
        Assert.False(PNL_GameSelect.Inst.mainAnim.gameObject.activeSelf);
        PNL_Nav.Inst.BtnBack();
        Wait(1);
        Assert.False(Shown(PanelID.Choose));
        Assert.True(Shown(PanelID.GameSelect));
        Assert.True(PNL_GameSelect.Inst.mainAnim.gameObject.activeSelf);

        PanelManager.Instance.EnableScreen(PanelID.Choose);
        // Opening another screen also closes Choose, and back then returns to game select, which
        // stays last in the history.
        Open(PanelID.GameSelect, PanelID.SeasonSelect);
        Assert.False(Shown(PanelID.Choose));
        PNL_Nav.Inst.BtnBack();
        Assert.True(Shown(PanelID.GameSelect));
        Assert.Equal(PanelID.GameSelect, PanelManager.Instance.PeekLastScreen());
    }

    [Fact]
    public void EscapeClosesAPopupThenGoesBackThenAsksToQuit()
    {
        LaunchToGameSelect(1);
        var popups = PanelManager.Instance.popupController;
        Open(PanelID.GameSelect, PanelID.SeasonSelect);
        popups.PopupOrQueue(PopupWindowContainer.PopupIDs.SketchbookLocked);

        // Each escape does one thing: close the popup, go back, close Choose, then with nothing
        // left open show the quit popup.
        Escape();
        Assert.False(popups.isActiveAndEnabled);
        Assert.True(Shown(PanelID.SeasonSelect));
        Escape();
        Assert.True(Shown(PanelID.GameSelect));
        Assert.False(Shown(PanelID.SeasonSelect));
        PanelManager.Instance.EnableScreen(PanelID.Choose);
        Escape();
        Assert.False(Shown(PanelID.Choose));
        Assert.False(popups.isActiveAndEnabled);
        Escape();
        Assert.True(popups.popups.Single(p => p.id == PopupWindowContainer.PopupIDs.Quit).gameObject.activeSelf);
    }

    /// <summary>
    /// Holds the key for one frame and releases it, then waits for the screen change to finish.
    /// </summary>
    static void Escape()
    {
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Step(1f / 60);
        Engine.SetKey(KeyCode.Escape, false);
        Wait(0.5f);
    }

    [Fact]
    public void TheCoinFieldShortensLargeAmounts()
    {
        LaunchToGameSelect(1);
        var coins = PNL_Currency.Inst.coinIcon.GetComponentInChildren<UnityEngine.UI.Text>();
        // Add-currency turns 8999 into 9,999, still shown in full; the field updates when
        // TotalCoins is set, with 25000 shown as 25.00k and 2,500,000 as 2.50M.
        Game.TotalCoins = 8999;
        PNL_Currency.Inst.BtnAddCurrency();
        Assert.Equal("9,999", coins.text);
        Game.TotalCoins = 25000;
        Assert.Equal("25.00k", coins.text);
        Game.TotalCoins = 2500000;
        Assert.Equal("2.50M", coins.text);
    }
}

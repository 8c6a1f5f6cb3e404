/*
 * Tests the end-of-round rewards. Play launches and, when tap-to-play lands on game select,
 * confirms the popup and opens the current level. Win draws a bridge and reaches the goal, and its
 * wait sets how far the end-of-round runs before the test acts. The tests cover an early Next, the
 * bonus star, the jackpot wheel and when rate-me appears.
 */
using System;
using DWTD4;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
    // Opens the current level from a fresh launch.
    void Play(Action beforeLoad = null)
    {
        Launch(beforeLoad);
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);
        // A first launch goes straight into the level; seeded ratings lead to game select instead.
        if (Shown(PanelID.GameSelect))
        {
            PanelManager.Instance.popupController.PopupConfirmed();
            PNL_GameSelect.Inst.BtnOpenCurrentLevel();
        }
        Wait(2);
    }

    // Draws the bridge with the given length (7 gives three stars, 10 two) and reaches the goal.
    static void Win(float length, float wait = 5)
    {
        Draw(-4, -4 + length);
        ReachGoal(wait);
    }

    [Fact]
    public void TheEarlyNextAfterAWinKeepsEveryCoinOfTheRound()
    {
        Play();
        // Only two seconds pass, so Next comes while the round's coins may still be flying; all
        // 200 must still be paid.
        Win(7, 2);
        // The finger that taps Next goes down on the button first.
        Engine.SetPointerOverUI(true);
        Engine.SetMouse(0, 0, true);
        Wait(0.15f);
        Engine.SetMouseButton(false);
        PNL_EOR.Inst.BtnNextLevel();
        Wait(1);

        Assert.Equal(200, Game.TotalCoins);
        Assert.Equal(1, Game.Inst.CurrentLevelIndex);
    }

    [Fact]
    public void ABonusStarRaisesTheSavedRatingByOne()
    {
        Play();
        // 10 long gives 2 stars and offers the third as a bonus button.
        Win(10);
        Assert.Equal(2, Game.Inst.GetStarRating(0, 0, 0));
        Assert.True(PNL_EOR.Inst.bonusStarButtons[2].activeSelf);
        Assert.False(PNL_EOR.Inst.starFillAnims[2].gameObject.activeSelf);

        PNL_EOR.Inst.Btn3Stars();
        Wait(1);

        Assert.Equal(3, Game.Inst.GetStarRating(0, 0, 0));
        Assert.True(PNL_EOR.Inst.starFillAnims[2].gameObject.activeSelf);
        Assert.False(PNL_EOR.Inst.bonusStarButtons[2].activeSelf);
        // The bonus star also counts toward the jackpot, which starts at 0 on a fresh save.
        Assert.Equal(3, PNL_EOR.Inst.JackpotStars);
    }

    [Fact]
    public void TheJackpotPaysTheMultipliedDifferenceOnceAndResetsTheBar()
    {
        // 15 jackpot stars are seeded, so this 3-star win shows the jackpot button.
        Play(() => PlayerPrefs.SetInt("JackpotStars", 15));
        Win(7);
        Assert.Equal(200, Game.TotalCoins);
        Assert.True(PNL_EOR.Inst.jackpotButtonAnim.gameObject.activeSelf);

        PNL_EOR.Inst.BtnJackpot();
        PNL_Jackpot.Inst.BtnSpin();
        Wait(3);

        var won = int.Parse(PNL_Jackpot.Inst.coinsWonText.text);
        // The payout is 200 times one multiplier, truncated, and the wheel must stop at one of
        // that multiplier's angles, within 0.01.
        var spec = Array.Find(PNL_Jackpot.Inst.multipliers, m => (int)(200 * m.multiplier) == won);
        var angle = PNL_Jackpot.Inst.spinTransform.rotation.eulerAngles.z;
        Assert.Contains(spec.wheelRotations, r => Math.Abs(r - angle) < 0.01f);
        Assert.Equal(0, PNL_EOR.Inst.JackpotStars);
        Assert.False(PNL_EOR.Inst.jackpotButtonAnim.gameObject.activeSelf);
        // Nothing is paid until the panel closes, when the flyouts add the difference.
        Assert.Equal(200, Game.TotalCoins);

        // The extra coins fly in, one flyout each 0.1 s, at most 60.
        PNL_Jackpot.Inst.BtnClose();
        Wait(7);
        Assert.False(Shown(PanelID.Jackpot));
        Assert.Equal(won, Game.TotalCoins);

        // Opening the jackpot again pays nothing more.
        PNL_EOR.Inst.BtnJackpot();
        PNL_Jackpot.Inst.BtnClose();
        Wait(3);
        Assert.Equal(won, Game.TotalCoins);
    }

    [Fact]
    public void RateMeShowsOncePastItsLevel()
    {
        // The current level is the eighth of the game, one before RemoteSync.RateMeLevel.
        Play(() =>
        {
            // Four rated levels in the first book and three in the second make the current level
            // the eighth overall.
            for (int l = 0; l < 4; l++)
                PlayerPrefs.SetInt("StarRating_0_0_" + l, 3);
            for (int l = 0; l < 3; l++)
                PlayerPrefs.SetInt("StarRating_0_1_" + l, 3);
        });
        Assert.Equal(RemoteSync.RateMeLevel - 1, Game.Inst.OverallLevelIndex);
        // The first Next comes before the rate-me level, so play goes straight on.
        Win(7, 0.5f);
        PNL_EOR.Inst.BtnNextLevel();
        Assert.False(PNL_Popups.RateMeShown);
        Assert.True(Shown(PanelID.HUD));

        Wait(3);
        Win(7, 0.5f);
        PNL_EOR.Inst.BtnNextLevel();
        // Past that level, Next shows rate-me and stays on the round; a second Next moves on.
        Assert.True(PNL_Popups.RateMeShown);
        Assert.True(Shown(PanelID.EOR));
        PNL_EOR.Inst.BtnNextLevel();
        Assert.True(Shown(PanelID.HUD));

        Wait(3);
        Win(7);
        PNL_EOR.Inst.BtnNextLevel();
        // Once shown, rate-me does not come back.
        Assert.True(Shown(PanelID.HUD));
    }
}

/*
 * Exercises the pencil screen and the free pen. Select finds a pencil's index in the game's pencil
 * list and presses the child button at that same index, so it depends on the buttons following the
 * list order, which the first test checks. Pen reads a pencil from the lookup by its id. The tests
 * cover the preview lines, buying with coins and keeping it across a relaunch, unlocking by
 * videos, drawing with the equipped pencil in a level, how the free pen is chosen, and its popup.
 */
using System;
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;

public class PencilTests : GameTest
{
    static PNL_PencilSelect Screen => PNL_PencilSelect.Inst;

    static void OpenPencils()
    {
        PNL_Nav.Inst.BtnPencils();
        Wait(2);
    }

    static void Select(LocIDs id)
    {
        // FindIndex gives −1 for an id not in the list, and GetChild would then throw.
        int index = Game.Inst.Pencils.FindIndex(p => p.nameId == id);
        Screen.buttonHolder.GetChild(index).GetComponent<UI_PencilButton>().BtnSelectPencil();
        Wait(1);
        Assert.Equal(id, Screen.SelectedPencil.nameId);
    }

    static Pencil Pen(LocIDs id) => Game.PencilLookup[id];

    [Fact]
    public void TheScreenListsThePencilsInTheGamesOrderAndOpensOnTheFreeOne()
    {
        Launch();
        OpenPencils();

        var order = new[] { LocIDs.Grey_Pencil, LocIDs.Red_Pencil, LocIDs.Orange_Pencil, LocIDs.Blue_Pencil, LocIDs.Green_Pencil, LocIDs.Gold_Pencil, LocIDs.Rainbow_Pencil };
        Assert.Equal(order, Game.Inst.Pencils.Select(p => p.nameId));
        Assert.Equal(order, Screen.buttonHolder.GetComponentsInChildren<UI_PencilButton>().Select(b => b.pencil.nameId));
        // The screen opens on the red pencil, marked as the free newbie one.
        Assert.Equal("Red Pencil", Screen.nameText.textLabel.text);
        Assert.True(Screen.rarityBanners[(int)StoreItemRarity.Newbie].activeSelf);
        Assert.True(Screen.buyCoinsButton.activeSelf);
        Assert.Equal("Free", Screen.textCoinPrice.text);
        Wait(10);
        // After ten seconds the preview has numLines lines, or one fewer while the last is still
        // being drawn, each with more than two points.
        Assert.InRange(DrawingManager.Inst.LineInstances.Count, Screen.numLines - 1, Screen.numLines);
        Assert.True(DrawingManager.Inst.LineInstances[0].lineRenderers[0].positionCount > 2);

        PNL_Nav.Inst.BtnBack();
        Wait(1);
        // Leaving the screen removes the preview lines.
        Assert.Empty(DrawingManager.Inst.LineInstances);
    }

    [Fact]
    public void AButtonShowsItsPencilsMenuSprite()
    {
        Launch();
        // A 4 × 4 texture at 4 pixels per unit, set before the screen opens so its button is built
        // with it.
        var menuSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        Game.Inst.Pencils[2].menuSprite = menuSprite;
        OpenPencils();

        Assert.Same(menuSprite, Screen.buttonHolder.GetChild(2).GetComponent<UI_PencilButton>().buttonImage.sprite);
    }

    [Fact]
    public void CoinsBuyAPencilOnlyWhenThereAreEnough()
    {
        Launch();
        Game.TotalCoins = 300;
        OpenPencils();

        Select(LocIDs.Orange_Pencil);
        // 300 − 150 leaves 150; the blue pencil costs more than that, so its purchase is refused
        // with a popup and the coins stay put.
        Screen.BtnBuyCoins();
        Assert.Equal(150, Game.TotalCoins);
        Assert.True(Pen(LocIDs.Orange_Pencil).Unlocked);
        Assert.True(Pencil.AtLeastOneBought);
        Assert.True(Screen.equipButton.activeSelf);

        Select(LocIDs.Blue_Pencil);
        Screen.BtnBuyCoins();
        Assert.Equal(150, Game.TotalCoins);
        Assert.False(Pen(LocIDs.Blue_Pencil).Unlocked);
        Assert.True(PanelManager.Instance.popupController.isActiveAndEnabled);

        // Relaunching with the same save folder shows the purchase was stored.
        Engine.Quit();
        Launch();
        Assert.True(Pen(LocIDs.Orange_Pencil).Unlocked);
    }

    [Fact]
    public void VideosUnlockAPencilAtItsAdCost()
    {
        Launch();
        OpenPencils();
        Select(LocIDs.Green_Pencil);

        // Three videos are needed; two leave the count at 2/3 and the pencil locked.
        Screen.BtnWatchAd();
        Screen.BtnWatchAd();
        Wait(0.5f);
        Assert.Equal("2/3", Screen.adWatchRequirement.text);
        Assert.False(Pen(LocIDs.Green_Pencil).Unlocked);

        Screen.BtnWatchAd();
        Wait(0.5f);
        Assert.True(Pen(LocIDs.Green_Pencil).Unlocked);
        Assert.True(Screen.equipButton.activeSelf);
        Assert.False(Screen.watchAdsButton.activeSelf);
    }

    [Fact]
    public void TheEquippedPencilDrawsTheNextLineInALevelAfterARestart()
    {
        Launch();
        Game.TotalCoins = 2000;
        OpenPencils();
        Select(LocIDs.Gold_Pencil);
        Screen.BtnBuyCoins();
        Screen.BtnEquip();
        Assert.True(Screen.equippedButton.activeSelf);
        // Relaunching shows the equipped choice is stored and used by the drawing manager.
        Engine.Quit();

        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        Assert.Equal(LocIDs.Gold_Pencil, DrawingManager.Inst.PencilInstance.nameId);
        // Same stroke as Draw at the hint height, but 300 pixels long in screen space.
        var from = Camera.main.WorldToScreenPoint(new Vector3(-4, -2.4f, 0));
        Engine.SetMouse(from.x, from.y, true);
        Wait(0.1f);
        Engine.SetMouse(from.x + 300, from.y);
        Wait(0.1f);
        Engine.SetMouseButton(false);
        Wait(0.1f);

        var line = Assert.Single(DrawingManager.Inst.LineInstances);
        Assert.StartsWith("Line_Gold", line.name);
        Assert.Equal(Pen(LocIDs.Gold_Pencil).gradient.Evaluate(0), line.lineRenderers[0].colorGradient.Evaluate(0));
    }

    [Fact]
    public void TheFreePenIsALockedPencilOutsideThePacksAndNotTheLastOne()
    {
        Launch(() =>
        {
            // The refresh is a day overdue, so on load the stored free pen is replaced and the
            // timer restarts more than six days ahead.
            PlayerPrefs.SetString("LastPenRefresh", DateTime.Now.AddDays(-8).ToString());
            PlayerPrefs.SetString("NextPenRefresh", DateTime.Now.AddDays(-1).ToString());
            PlayerPrefs.SetInt("CurrentFreePenCode", (int)LocIDs.Rainbow_Pencil);
        });

        Assert.Equal(LocIDs.Orange_Pencil, FreePens.CurrentFreePen.nameId);
        Assert.True(FreePens.Inst.TimerRunning);
        Assert.True(FreePens.Inst.NextPenRefresh > DateTime.Now.AddDays(6));

        // Once the rainbow pencil is unlocked it can't be picked, and the search gives red
        // instead.
        Pen(LocIDs.Rainbow_Pencil).Unlocked = true;
        Assert.Equal(LocIDs.Red_Pencil, FreePens.Inst.FindNewFreePen().nameId);
    }

    [Fact]
    public void TapToPlayShowsTheFreePenWhoseVideoUnlocksAndEquipsIt()
    {
        Launch(() =>
        {
            // A rated level sends tap-to-play to game select, where the free pen popup is the only
            // active one.
            PlayerPrefs.SetInt("StarRating_0_0_0", 1);
            PlayerPrefs.SetInt("SeasonPopupShown", 2);
        });
        var pen = FreePens.CurrentFreePen;
        Assert.False(pen.Unlocked);

        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(1);
        var popups = PanelManager.Instance.popupController;
        Assert.Equal(PopupWindowContainer.PopupIDs.FreePen, popups.popups.Single(p => p.gameObject.activeSelf).id);
        // The timer shows just under 24 hours left.
        Assert.StartsWith("23:59:", PNL_Nav.Inst.freePenButton.GetComponentInChildren<TimeField>().GetComponent<UnityEngine.UI.Text>().text);

        // Its video unlocks the pen, equips it, closes the popup and hides the nav bar's free pen
        // button.
        popups.popupPanel.BtnFreePen();
        Wait(0.5f);
        Assert.True(pen.Unlocked);
        Assert.Equal(pen.nameId, Game.Inst.CurrentPencilId);
        Assert.Equal(pen.nameId, DrawingManager.Inst.PencilInstance.nameId);
        Assert.False(popups.isActiveAndEnabled);
        Assert.False(PNL_Nav.Inst.freePenButton.activeSelf);
    }
}

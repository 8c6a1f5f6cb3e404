using System;
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;

public class ScratchieTests : GameTest
{
    // Wins the third level (the one with the ticket, shown every third round) after collecting
    // the ticket, then opens the scratch card with a seeded draw of card, layout, items and rewards.
    void OpenCard(int seed)
    {
        Launch(() =>
        {
            for (int l = 0; l < 2; l++)
                PlayerPrefs.SetInt("StarRating_0_0_" + l, 3);
            PlayerPrefs.SetInt("EorProgress", 3);
        });
        PNL_MainMenu.Inst.BtnTapToPlay();
        PanelManager.Instance.popupController.PopupConfirmed();
        PNL_GameSelect.Inst.BtnOpenCurrentLevel();
        Wait(3);
        var from = Camera.main.WorldToScreenPoint(new Vector3(-4, -2.4f, 0));
        var to = Camera.main.WorldToScreenPoint(new Vector3(3, -2.4f, 0));
        Stroke(from, to);
        var player = Game.PlayerInstance.GetComponent<Collider2D>();
        var level = Game.Inst.CurrentLevelSegment;
        Engine.ReportContact(player, level.scratchiePickup.GetComponent<Collider2D>());
        Engine.ReportContact(player, level.GetComponentInChildren<GoalArea>().GetComponent<Collider2D>());
        Wait(5);
        UnityEngine.Random.InitState(seed);
        PNL_EOR.Inst.BtnNextLevel();
        Wait(0.5f);
        Assert.True(Shown(PanelID.Scratchie));
    }

    // A stroke across an item at a height above its bottom edge, in screen pixels (canvas units).
    static void StrokeAcross(UI_ScratchieObject item, float height)
    {
        var corners = new Vector3[4];
        item.image.rectTransform.GetWorldCorners(corners);
        var bottomLeft = (Vector2)corners[0] + new Vector2(Screen.width, Screen.height) / 2;
        Stroke(bottomLeft + new Vector2(-20, height), bottomLeft + new Vector2(180, height));
    }

    // Horizontal strokes over the whole card, which is centred on the screen.
    static void ScratchAll()
    {
        for (float y = 280; y < 840; y += 80)
            Stroke(new Vector2(340, y), new Vector2(1580, y));
    }

    static UI_ScratchieObject[] Items => PNL_Scratchie.CurrentScratchie.CurrentSpawners.Select(s => s.SpawnInstance).ToArray();

    static int Sum(UI_ScratchieObject[] items, PNL_Scratchie.RewardType type)
    {
        return items.Where(i => i.Reward.type == type).Sum(i => i.Reward.quantity);
    }

    static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
            Wait(0.1f);
        Assert.True(condition());
    }

    [Fact]
    public void RevealedRewardsArePaidOnceWhenTheFlyoutsAreCutShort()
    {
        OpenCard(1);
        int coins = Game.TotalCoins, hints = Game.HintsAvailable;
        ScratchAll();
        var items = Items;
        Assert.All(items, i => Assert.True(i.IsRevealed));
        int wonCoins = Sum(items, PNL_Scratchie.RewardType.Coins), wonHints = Sum(items, PNL_Scratchie.RewardType.Hints);

        // The surface fades for two seconds, then the rewards fly one after another.
        Wait(2.5f);
        Assert.InRange(Game.TotalCoins, coins + 1, coins + wonCoins - 1);
        PNL_Scratchie.Inst.BtnNextLevel();
        Assert.Equal(coins + wonCoins, Game.TotalCoins);
        Assert.Equal(hints + wonHints, Game.HintsAvailable);

        Wait(5);
        Assert.Equal(coins + wonCoins, Game.TotalCoins);
        Assert.Equal(hints + wonHints, Game.HintsAvailable);
        Assert.True(Shown(PanelID.HUD));
        Assert.Equal(3, Game.Inst.CurrentLevelIndex);
    }

    [Fact]
    public void AnItemIsRevealedOnceItsHiddenShareFallsToTheThresholdNotCountingCoveredCells()
    {
        OpenCard(5);
        var spawners = PNL_Scratchie.CurrentScratchie.CurrentSpawners;
        // The sticker covers the top 60 of the 160 units of the item of the lower row's middle spawner.
        var covered = spawners.Single(s => s.name == "Spawner2").SpawnInstance;
        var open = spawners.Single(s => s.name == "Spawner3").SpawnInstance;

        // A stroke 80 wide from 15 to 95 above the bottom leaves 43% of a disc hidden, 13% of its
        // part that is not covered.
        StrokeAcross(open, 55);
        StrokeAcross(covered, 55);
        Assert.False(open.IsRevealed);
        Assert.True(covered.IsRevealed);

        StrokeAcross(open, 125);
        Assert.True(open.IsRevealed);
        Assert.Equal("2/4", PNL_Scratchie.Inst.rewardsFoundText.text);
    }

    [Fact]
    public void AStrokePastTheCardsRightEdgeLeavesItsLeftEdgeCovered()
    {
        OpenCard(1);
        var mask = PNL_Scratchie.Inst.mask.scratchMask.sprite.texture;

        Stroke(new Vector2(1300, 540), new Vector2(1700, 560));

        Assert.Equal(Color.clear, mask.GetPixel(mask.width - 1, 155));
        for (int y = 0; y < mask.height; y++)
            Assert.Equal(Color.white, mask.GetPixel(0, y));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheVideoDoublesWhenAllWereFoundAndOtherwiseCompletes(bool findAll)
    {
        OpenCard(3);
        int coins = Game.TotalCoins, hints = Game.HintsAvailable;
        if (findAll)
            ScratchAll();
        else
        {
            StrokeAcross(Items[0], 40);
            StrokeAcross(Items[0], 120);
        }
        var items = Items;
        Assert.Equal(findAll ? 4 : 1, items.Count(i => i.IsRevealed));

        WaitFor(() => PNL_Scratchie.Inst.watchAdsButton.activeSelf);
        Assert.Equal(findAll, PNL_Scratchie.Inst.watchAdsDouble.activeSelf);
        Assert.Equal(!findAll, PNL_Scratchie.Inst.watchAdsUnlockAll.activeSelf);
        PNL_Scratchie.Inst.BtnWatchAd();
        WaitFor(() => Shown(PanelID.HUD));

        int times = findAll ? 2 : 1;
        Assert.Equal(coins + times * Sum(items, PNL_Scratchie.RewardType.Coins), Game.TotalCoins);
        Assert.Equal(hints + times * Sum(items, PNL_Scratchie.RewardType.Hints), Game.HintsAvailable);
    }
}

/*
 * Exercises store purchases, rewarded and interstitial video ads, the popup queue and saved
 * settings. Purchases go straight through Purchaser.ProcessPurchase, and APSDKHost.NextAdResult
 * picks how the next video ends. Tests then check coins, hints, unlocks, audio volumes and the
 * calls recorded in APSDKHost.Calls. The helpers read the single active popup, store buttons by
 * product id and Text labels by object name.
 */
using System;
using System.Linq;
using AppicPlay;
using DWTD4;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using PopupIDs = PopupWindowContainer.PopupIDs;

public class StoreTests : GameTest
{
    static PopupWindowUI Popups => PanelManager.Instance.popupController;

    static PopupIDs? ShownPopup()
    {
        // Single throws if more than one popup is active while the controller is enabled, so every
        // call also checks that only one popup shows at a time.
        return Popups.isActiveAndEnabled ? Popups.popups.Single(p => p.gameObject.activeSelf).id : null;
    }

    static UI_StoreButton StoreButton(string id)
    {
        // Passing true includes inactive children, so buttons hidden after a purchase can still be
        // found; each product id must match exactly one button.
        return PanelManager.Instance.panels[(int)PanelID.Store].GetComponentsInChildren<UI_StoreButton>(true).Single(b => b.productId == id);
    }

    static string Text(string name)
    {
        return Engine.FindComponents(typeof(UnityEngine.UI.Text), false).Single(t => t.name == name).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void APurchaseWithoutAnInitialisedStoreGrantsNothingAndShowsTheFailurePopup()
    {
        Launch();
        PNL_Nav.Inst.BtnStore();
        Wait(0.1f);
        var button = StoreButton(Store.SmallCoinPackCode);
        // With no initialised store the price label reads "Unavailable", yet the button can still
        // be pressed.
        Assert.Equal("Unavailable", button.priceTxt.text);

        button.BtnPurchase();
        Wait(0.1f);

        Assert.Equal(PopupIDs.Default, ShownPopup());
        Assert.Equal("Failed", Text("titleText"));
        Assert.Equal("Purchase failed", Text("bodyText"));
        Assert.Equal(0, Game.TotalCoins);
        ((PopupMessageBase)Popups.popups[0]).BtnOption(0);
        Assert.Null(ShownPopup());
    }

    [Fact]
    public void AnAwardedPackGrantsWhatItListsOnce()
    {
        Launch();
        PNL_Nav.Inst.BtnStore();
        Wait(0.1f);
        var fpp = StoreButton(Store.FppStarterPackCode);
        Assert.True(fpp.gameObject.activeSelf);

        // Calling ProcessPurchase directly stands in for a completed store purchase, and the
        // expected coins are the starter pack's coins plus the small pack's quantity.
        Purchaser.Inst.ProcessPurchase(new PurchaseEventArgs(new Product(Store.FppStarterPackCode)));
        Purchaser.Inst.ProcessPurchase(new PurchaseEventArgs(new Product(Store.SmallCoinPackCode)));
        Wait(0.1f);

        Assert.Equal(Store.Inst.fppCoins + Store.QtyLookup[Store.SmallCoinPackCode], Game.TotalCoins);
        Assert.Equal(Store.Inst.fppHints, Game.HintsAvailable);
        Assert.True(Game.PencilLookup[LocIDs.Blue_Pencil].Unlocked);
        Assert.False(Game.PencilLookup[LocIDs.Gold_Pencil].Unlocked);
        Assert.True(Game.Inst.GetSketchbookManuallyUnlocked(0, 1));
        Assert.True(Store.NoAdsBought);
        // After the starter pack is bought, its button and the NoAds button hide, while the pen
        // pack button stays.
        Assert.False(fpp.gameObject.activeSelf);
        Assert.False(StoreButton(Store.NoAdsCode).gameObject.activeSelf);
        Assert.True(StoreButton(Store.PenPackCode).gameObject.activeSelf);
    }

    [Fact]
    public void TheMuteChoiceSurvivesARestart()
    {
        Launch();
        PNL_Nav.Inst.BtnSettings();
        PNL_Settings.Inst.BtnToggleMusicMute();
        Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
        Engine.Quit();

        Launch();
        PNL_Nav.Inst.BtnSettings();
        Wait(0.1f);

        Assert.True(Settings.Inst.MusicMuted);
        Assert.False(Settings.Inst.SoundMuted);
        Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal("off", Text("Off"));
        Assert.Equal("on", Text("On"));
    }

    [Fact]
    public void PopupsShowOneAtATimeAndTheRestQueue()
    {
        Launch();

        // The second call only queues, because NoCoins is already showing.
        Popups.PopupOrQueue(PopupIDs.NoCoins);
        Popups.PopupOrQueue(PopupIDs.FreeHints);
        Assert.Equal(PopupIDs.NoCoins, ShownPopup());

        Popups.PopupConfirmed();
        Assert.Equal(PopupIDs.FreeHints, ShownPopup());

        Popups.PopupCancelled();
        Assert.Null(ShownPopup());
    }

    [Fact]
    public void FreeCoinsAreRolledOnceAndPaidOnce()
    {
        Launch();
        Popups.PopupOrQueue(PopupIDs.NoCoins);
        // The label holds the rolled amount, and it must read the same after reopening, so the
        // roll happens only once.
        var shown = Text("coinQtyLabel");
        Popups.PopupCancelled();
        Popups.PopupOrQueue(PopupIDs.NoCoins);
        Assert.Equal(shown, Text("coinQtyLabel"));
        // The amount is the only all-digit word, so a label of "Get 25 coins" gives 25.
        int amount = int.Parse(shown.Split(' ').Single(w => w.All(char.IsDigit)));
        Assert.InRange(amount, RemoteSync.AdCoinsMin, RemoteSync.AdCoinsMax);

        Popups.popupPanel.BtnFreeCoins();
        Wait(0.1f);

        Assert.Equal(amount, Game.TotalCoins);
        Assert.Null(ShownPopup());
        Assert.False(AudioController.Paused);
    }

    [Fact]
    public void ASkippedVideoPaysNothing()
    {
        Launch();
        // With Skip, neither button pays, the NoCoins popup stays and the SFX volume comes back to
        // 1. A later Reward still activates the boost.
        APSDKHost.NextAdResult = AdResult.Skip;
        Popups.PopupOrQueue(PopupIDs.NoCoins);

        Popups.popupPanel.BtnFreeCoins();
        Popups.popupPanel.BtnCoinBoostAd();
        Wait(1);

        Assert.Equal(0, Game.TotalCoins);
        Assert.Equal(PopupIDs.NoCoins, ShownPopup());
        Assert.False(Store.Inst.CoinBoostActive);
        Assert.False(AudioController.Paused);
        Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));

        APSDKHost.NextAdResult = AdResult.Reward;
        Popups.popupPanel.BtnCoinBoostAd();
        Wait(1);
        Assert.True(Store.Inst.CoinBoostActive);
    }

    [Fact]
    public void AVideoThatIsNotThereGivesNothingAndGivesTheSoundBack()
    {
        Launch();
        // None stands for no video being available; no boost, ad flag or muted audio may be left
        // behind.
        APSDKHost.NextAdResult = AdResult.None;
        Popups.PopupOrQueue(PopupIDs.NoCoins);

        Popups.popupPanel.BtnCoinBoostAd();
        Wait(1);

        Assert.False(Store.Inst.CoinBoostActive);
        Assert.False(AdManager.AdActive);
        Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
    }

    [Fact]
    public void AnInterstitialRespectsEachOfItsConditions()
    {
        Launch();
        int shown = 0;
        // Runs the check, counts the showInterstitial calls, asserts the count grew only when
        // expected, then keeps the new count as the baseline.
        void Check(bool expected)
        {
            AdManager.CheckForInterstitial();
            Wait(1);
            int now = APSDKHost.Calls.Count(c => c.StartsWith("showInterstitial"));
            Assert.Equal(expected, now > shown);
            shown = now;
        }
        // Stores the last interstitial time an hour back, formatted with the current culture's
        // DateTime.ToString.
        void LongAgo() => PlayerPrefs.SetString("LastInterstitital", DateTime.Now.AddHours(-1).ToString());

        LongAgo();
        // An old last time alone is not enough; RateMeShown must also be set before one shows.
        Check(false);
        PNL_Popups.RateMeShown = true;
        Check(true);
        Assert.False(AdManager.AdActive);
        Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
        // Right after one has shown, another is refused until the time is moved back again.
        Check(false);
        LongAgo();
        PNL_MainMenu.Inst.BtnTapToPlay();
        Wait(3);
        Game.Inst.CurrentLevelSegment.HintUsed = true;
        // A used hint in the current level blocks the interstitial, and so does owning NoAds
        // below.
        Check(false);
        Game.Inst.CurrentLevelSegment.HintUsed = false;
        Purchaser.Inst.ProcessPurchase(new PurchaseEventArgs(new Product(Store.NoAdsCode)));
        Check(false);
    }

    [Fact]
    public void TheLastInterstitialTimeReadsBackAfterTheLanguageChanges()
    {
        Launch();
        PNL_Popups.RateMeShown = true;
        // The check runs under each listed culture, and no run may reach showInterstitial, so the
        // stored time must still read back as recent after the language changes.
        UnderCultures(AdManager.CheckForInterstitial, "de-DE", "en-US");
        Wait(1);

        Assert.DoesNotContain(APSDKHost.Calls, c => c.StartsWith("showInterstitial"));
    }
}

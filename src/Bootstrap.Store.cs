/*
 * Builds the store screen, the settings screen and parts of the popups once the managers and
 * panels exist. MakeStoreAndSettings first fills product codes, amounts and defaults on the Store,
 * RemoteSync, AppicHub and FreePens components, then builds the two screens. Each product is a
 * UI_StoreButton named after its product id, made by StoreButton, and usually put under an
 * EnableSwitch from SwitchOf that holds the objects for the switch's enabled and disabled states.
 * The popup steps depend on MakePopups having run, since they look windows up in popups.popups by
 * id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PopupIDs = PopupWindowContainer.PopupIDs;
using Switch = EnableSwitch.DataField;

public static partial class Bootstrap
{
    static partial void MakeStoreAndSettings(Panel[] panels, PopupWindowUI popups)
    {
        // Takes the first Store that Engine.FindComponents returns, which is expected to be the
        // one Load added under Managers; Load adds it before MakeUi calls this method.
        var store = (Store)Engine.FindComponents(typeof(Store), true)[0];
        store.fppPencilCodes = new[] { LocIDs.Blue_Pencil };
        store.s2pPencilCodes = new[] { LocIDs.Green_Pencil };
        store.s3pPencilCodes = new[] { LocIDs.Gold_Pencil };
        store.penPackCodes = new[] { LocIDs.Blue_Pencil, LocIDs.Green_Pencil, LocIDs.Gold_Pencil };
        store.fppCoins = 1000;
        store.fppHints = 5;
        // Set writes fields by name through reflection, private ones included. A name that no
        // field has makes GetField return null, and the call then throws.
        var remote = Engine.FindComponents(typeof(RemoteSync), true)[0];
        Set(remote, "bannerEnabled", true);
        Set(remote, "interstitialInterval", 90f);
        Set(remote, "coinBoostDurationHrs", 1f);
        Set(remote, "coinBoostDurationMultiplier", 0.5f);
        // A new AppicConfig with one interstitial id replaces the empty one that Load gave
        // AppicHub.
        var ads = ScriptableObject.CreateInstance<AppicConfig>();
        ads.interstitialIds = new[] { "Interstitial" };
        Set(Engine.FindComponents(typeof(AppicHub), true)[0], "appicConfig", ads);
        ((FreePens)Engine.FindComponents(typeof(FreePens), true)[0]).notificationLocId = LocIDs.FreePen_Notification;

        // MakeUi creates one panel per PanelID value, in enum order, so the enum value cast to int
        // is the panel's index.
        MakeStore(panels[(int)PanelID.Store].transform);
        MakeSettings(panels[(int)PanelID.Settings]);

        // The message popup's button captions, the free-coins amount and the season price.
        PopupWindowContainer Window(PopupIDs id) => Array.Find(popups.popups, p => p.id == id);
        // MakePopups gives only the Default window a PopupMessageBase, with Button1 and Button2.
        // Each of those buttons gets a UILocLabelText named Label.
        foreach (var button in ((PopupMessageBase)Window(PopupIDs.Default)).buttons)
            Counter<UILocLabelText>(button.transform, "Label");
        var panel = popups.popupPanel;
        // coinQtyLabel was created by Fill under the Popups object and is moved into the NoCoins
        // window. Passing false keeps its local position and scale.
        panel.coinQtyLabel.transform.SetParent(Window(PopupIDs.NoCoins).transform, false);
        panel.coinQtyLabel.csvLineNo = (int)LocIDs.Free_Coins;
        // Fill skipped seasonUnlockPriceText in MakePopups so that this Text can be created inside
        // the SeasonUnlock window.
        panel.seasonUnlockPriceText = Add<Text>("SeasonUnlockPrice", Window(PopupIDs.SeasonUnlock).transform);
    }

    static void MakeStore(Transform panel)
    {
        var nav = panel.gameObject.AddComponent<NavMenuPanel>();
        nav.showBackButton = nav.showHomeButton = true;
        // Only the three season and starter offers get a countdown. The pen pack and no-ads offers
        // pass null and have no Timer child.
        Offer(panel, Store.FppStarterPackCode, Switch.FppButton, TimeField.DataField.FppTimer);
        Offer(panel, Store.Season2PackCode, Switch.Season2PackButton, TimeField.DataField.S2pTimer);
        Offer(panel, Store.Season3PackCode, Switch.Season3PackButton, TimeField.DataField.S3pTimer);
        Offer(panel, Store.PenPackCode, Switch.PenPackButton, null);
        Offer(panel, Store.NoAdsCode, Switch.NoAdsButton, null);
        var unlimited = Child("UnlimitedHints", panel);
        // Under UnlimitedHints, the Bought marker is the enabled-state object and the buy button
        // is the disabled-state one. A quantity of 0 gives the button no Qty text.
        SwitchOf(unlimited.transform, Switch.UnlimitedHints, Child("Bought", unlimited.transform), StoreButton(unlimited.transform, Store.InfiniteHintpackCode, 0).gameObject);
        StoreButton(panel, Store.SmallHintPackCode, 3);
        StoreButton(panel, Store.MediumHintPackCode, 10);
        StoreButton(panel, Store.LargeHintPackCode, 15);
        var coins = new[] { Store.SmallCoinPackCode, Store.MediumCoinPackCode, Store.LargeCoinPackCode, Store.HugeCoinPackCode, Store.MassiveCoinPackCode, Store.MegaCoinPackCode };
        for (int i = 0; i < coins.Length; i++)
            StoreButton(panel, coins[i], 500 << i);

        // The coin boost: its ad button (PNL_Popups.BtnCoinBoostAd) while off, its timer while on.
        var boost = Child("CoinBoost", panel);
        var timer = Counter<TimeField>(boost.transform, "Timer");
        timer.type = TimeField.DataField.CoinBoostTimer;
        // The timer is listed for the enabled state and the ad button for the disabled state.
        SwitchOf(boost.transform, Switch.CoinBoostActive, timer.gameObject, Child("BtnCoinBoostAd", boost.transform));
    }

    // A pack button that hides once bought, with its offer timer.
    static void Offer(Transform panel, string id, Switch type, TimeField.DataField? timerType)
    {
        // The wrapper is named "<id>_Offer". The switch sits on the wrapper, with the button as
        // its only enabled-state object and nothing for the disabled state.
        var offer = Child(id + "_Offer", panel);
        var button = StoreButton(offer.transform, id, 0);
        if (timerType != null)
            Counter<TimeField>(button.transform, "Timer").type = timerType.Value;
        SwitchOf(offer.transform, type, button.gameObject, null);
    }

    /// <summary>
    /// The button's object is named after the product id and always gets a Price text. Only a
    /// positive qty adds a Qty text and a defaultQty; otherwise qtyText stays unset.
    /// </summary>
    static UI_StoreButton StoreButton(Transform parent, string id, int qty)
    {
        var button = Add<UI_StoreButton>(id, parent);
        button.productId = id;
        button.priceTxt = Add<Text>("Price", button.transform);
        if (qty > 0)
        {
            button.qtyText = Add<Text>("Qty", button.transform);
            button.defaultQty = qty;
        }
        return button;
    }

    static EnableSwitch SwitchOf(Transform parent, Switch type, GameObject on, GameObject off)
    {
        var s = parent.gameObject.AddComponent<EnableSwitch>();
        s.type = type;
        // A null object (tested through Unity's bool conversion) gives an empty array rather than
        // an array holding null.
        s.enabledStateObjects = on ? new[] { on } : new GameObject[0];
        s.disabledStateObjects = off ? new[] { off } : new GameObject[0];
        return s;
    }

    static void MakeSettings(Panel panel)
    {
        // Screen adds and fills PNL_Settings and copies only showBackButton onto a new
        // NavMenuPanel on the panel.
        var settings = Screen<PNL_Settings>(panel, new NavMenuPanel { showBackButton = true });
        // Back closes the settings over the screen below.
        var nav = panel.GetComponent<NavMenuPanel>();
        nav.overrideBackButton = true;
        // Back hides the settings panel and then calls CheckSeasonSelect, in that order.
        nav.backButtonEvent.AddListener(() =>
        {
            PanelManager.Instance.DisableScreen(PanelID.Settings);
            settings.CheckSeasonSelect();
        });
        foreach (var (name, type) in new[] { ("Sound", Switch.MuteSoundButton), ("Music", Switch.MuteMusicButton) })
        {
            var button = Child(name, panel.transform);
            // Settings updates the mute switches with the negation of the muted flag, so "on" is
            // the text shown while that sound is not muted.
            var on = Add<Text>("On", button.transform);
            var off = Add<Text>("Off", button.transform);
            on.text = "on";
            off.text = "off";
            SwitchOf(button.transform, type, on.gameObject, off.gameObject);
        }
        var restore = Child("Restore", panel.transform);
        // Restore shows its button only while RestorePurchases is enabled and shows nothing
        // otherwise.
        SwitchOf(restore.transform, Switch.RestorePurchases, Child("BtnRestorePurchases", restore.transform), null);
    }
}

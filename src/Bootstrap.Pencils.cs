/*
 * Builds the pencil select screen and finishes the pencil prefabs. MakePencilLooks runs first,
 * giving every Pencil under prefabs a single-colour gradient and the gold pencil a copied line.
 * The panel then gets its price and ad texts, one banner per rarity, a scroll of pencil buttons
 * and the preview drawing settings. Free pen timers go on the nav bar's button and in the free pen
 * popup, so the nav panel's PNL_Nav and the popup controller must already exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Bootstrap
{
    static partial void MakePencilSelect(Panel[] panels)
    {
        MakePencilLooks();
        var panel = panels[(int)PanelID.PencilSelect];
        var select = Screen<PNL_PencilSelect>(panel, new NavMenuPanel { showBackButton = true, showHomeButton = true },
            "buttonHolder", "textCoinPrice", "adCostObject", "adWatchRequirement");
        select.lightBgSprite = select.darkBgSprite = blank;
        select.buyIapButton.SetActive(false);
        Label(select.equippedButton, "Equipped");
        Label(select.equipButton, "Equip");
        select.textCoinPrice = Add<Text>("textCoinPrice", select.buyCoinsButton.transform);
        select.adCostObject = Child("adCostObject", select.watchAdsButton.transform);
        select.adWatchRequirement = Add<Text>("adWatchRequirement", select.adCostObject.transform);
        // One banner per rarity value, in the order Enum.GetValues returns them.
        var rarities = (StoreItemRarity[])Enum.GetValues(typeof(StoreItemRarity));
        select.rarityBanners = new GameObject[rarities.Length];
        for (int i = 0; i < rarities.Length; i++)
            Label(select.rarityBanners[i] = Child("Banner_" + rarities[i], panel.transform), rarities[i].ToString());

        var scroll = select.scroll = Add<ScrollSnap>("Scroll", panel.transform);
        scroll.buttonScroll = scroll.gameObject.AddComponent<ScrollRect>();
        // One RectTransform serves as the ScrollRect content, the scroll's button holder and the
        // screen's button holder.
        scroll.buttonScroll.content = scroll.buttonHolder = select.buttonHolder = Child("buttonHolder", scroll.transform).GetComponent<RectTransform>();
        scroll.snapCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        select.gridLayout = select.buttonHolder.gameObject.AddComponent<GridLayoutGroup>();
        var button = Child("UI_PencilButton", prefabs).AddComponent<UI_PencilButton>();
        // The button takes the grid's cell size as it stands just after the grid is added.
        button.GetComponent<RectTransform>().sizeDelta = select.gridLayout.cellSize;
        Fill(button);
        select.pencilButtonPrefab = button;

        // The preview draws S-curves across an oval of 3 by 2 units.
        select.drawingSize = new Vector2(3, 2);
        select.drawingRotationRandomisation = 20;
        select.drawingMinSkewRandomisation = 10;
        select.drawingMaxSkewRandomisation = 30;
        select.drawingTime = 1;
        select.numLines = 3;

        // The free pen's claim timer on the nav bar's button and in its popup, with the pen's image.
        var nav = panels[(int)PanelID.Nav].GetComponent<PNL_Nav>();
        Counter<TimeField>(nav.freePenButton.transform, "Timer").type = TimeField.DataField.FreePenTimer;
        var popups = panel.transform.parent.GetComponent<PanelManager>().popupController;
        // Array.Find returns null when no popup has the FreePen ID, and reading .transform would
        // then throw.
        var window = Array.Find(popups.popups, p => p.id == PopupWindowContainer.PopupIDs.FreePen).transform;
        Counter<TimeField>(window, "Timer").type = TimeField.DataField.FreePenTimer;
        popups.popupPanel.freePenImage.transform.SetParent(window, false);
    }

    // Each pencil's line colour, and the gold pencil's own line.
    static void MakePencilLooks()
    {
        var pencils = prefabs.GetComponentsInChildren<Pencil>(true);
        for (int i = 0; i < pencils.Length; i++)
        {
            // Hues spread evenly round the colour wheel: with 7 pencils, pencil 3 gets hue 3/7,
            // about 0.43. Equal keys at 0 and 1 make the gradient one flat colour.
            var colour = Color.HSVToRGB((float)i / pencils.Length, 0.8f, 0.9f);
            pencils[i].gradient.colorKeys = new[] { new GradientColorKey(colour, 0), new GradientColorKey(colour, 1) };
            if (pencils[i].nameId != LocIDs.Gold_Pencil)
                continue;
            var manager = (DrawingManager)Engine.FindComponents(typeof(DrawingManager), true)[0];
            // The copy is parented under prefabs and takes the gold gradient, so the default line
            // prefab is left unchanged.
            var line = Object.Instantiate(manager.defaultLinePrefab, prefabs);
            line.name = "Line_Gold";
            line.lineRenderers[0].colorGradient = pencils[i].gradient;
            pencils[i].linePrefab = line;
        }
    }
}

/*
 * Builds the scratch card screen and its prefabs in canvas units. MakeScratchie sets up the
 * screen, the mask sized to the card, two card definitions sharing one item prefab, the reward
 * table, the flyouts and the reward marker. ScratchieItem makes the item with six disc sprites,
 * and ScratchCard lays out spawners from corner coordinates and adds the sticker. The constants
 * tie them together: the card is 1200 by 600 and an item is 160 square.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    const float CardWidth = 1200, CardHeight = 600, ScratchieItemSize = 160;

    // The scratch card screen. The mask is centred on the screen in canvas units (screen pixels at
    // 1080 high), as ScratchieMask maps the pointer without a camera. Anchors sit at the centre
    // here, so the card's holder sits at the card's bottom-left corner and an item's image is
    // offset by half its size: sums of anchored positions then measure from bottom-left corners,
    // as the mask's texture does.
    static partial void MakeScratchie(Panel[] panels)
    {
        var panel = panels[(int)PanelID.Scratchie];
        var screen = Screen<PNL_Scratchie>(panel, new NavMenuPanel(), "revealPfx");
        ((RectTransform)screen.scratchieHolder).anchoredPosition = new Vector2(-CardWidth / 2, -CardHeight / 2);
        screen.timerText.transform.SetParent(screen.timerObject.transform, false);
        screen.timerDial.SetParent(screen.timerObject.transform, false);
        screen.watchAdsUnlockAll.transform.SetParent(screen.watchAdsButton.transform, false);
        screen.watchAdsDouble.transform.SetParent(screen.watchAdsButton.transform, false);
        Label(screen.watchAdsUnlockAll, "Watch a video to reveal the rest");
        Label(screen.watchAdsDouble, "Watch a video to double");
        screen.spriteRevealPixelThreshold = 0.2f;
        screen.scratchRadius = 40;
        screen.watchAdsCountdownTime = 5;

        screen.mask = Add<ScratchieMask>("Mask", panel.transform);
        ((RectTransform)screen.mask.transform).sizeDelta = new Vector2(CardWidth, CardHeight);
        screen.mask.scratchMask = Add<Image>("ScratchMask", screen.mask.transform);
        screen.mask.scratchMask.rectTransform.sizeDelta = new Vector2(CardWidth, CardHeight);
        // Runs once the mask's child image exists and both are sized to the card.
        Engine.Validate(screen.mask.gameObject);

        var item = ScratchieItem();
        screen.scratchieDefinitions = new[] { ScratchCard("Scratchie_1", Color.yellow, item), ScratchCard("Scratchie_2", Color.cyan, item) };
        // The coin probabilities add to 1.0 (0.3 + 0.25 + 0.2 + 0.15 + 0.1) and the hint
        // probabilities to 0.3.
        screen.rewardDefinitions = new[]
        {
            Reward(PNL_Scratchie.RewardType.Coins, 10, 0.3f), Reward(PNL_Scratchie.RewardType.Coins, 20, 0.25f),
            Reward(PNL_Scratchie.RewardType.Coins, 30, 0.2f), Reward(PNL_Scratchie.RewardType.Coins, 50, 0.15f),
            Reward(PNL_Scratchie.RewardType.Coins, 100, 0.1f), Reward(PNL_Scratchie.RewardType.Hints, 1, 0.2f),
            Reward(PNL_Scratchie.RewardType.Hints, 2, 0.1f),
        };
        screen.revealPfx = Child("RevealPfx", prefabs).AddComponent<TimedDestroy>().gameObject;
        // The coin flyout comes first, then the hint flyout, the same order as the marker's
        // typeObjects below.
        screen.flyoutPrefabs = new[] { Prefab("ScratchieCoinFlyout").AddComponent<PooledObject>(), Prefab("ScratchieHintFlyout").AddComponent<PooledObject>() };

        var marker = Child("ScratchieReward", prefabs).AddComponent<UI_ScratchieReward>();
        Fill(marker);
        Label(marker.collectedObject, "Found");
        Label(marker.missedObject, "Missed");
        marker.typeObjects = new[] { Child("Coins", marker.transform), Child("Hints", marker.transform) };
        screen.scratchieRewardPrefab = marker;
    }

    static PNL_Scratchie.RewardDefinition Reward(PNL_Scratchie.RewardType type, int quantity, float probability)
    {
        return new PNL_Scratchie.RewardDefinition { type = type, quantity = quantity, probability = probability };
    }

    // An item: a character sprite (a disc of its own colour, clear around it) that plays "On" when revealed.
    static UI_ScratchieObject ScratchieItem()
    {
        var go = Child("ScratchieItem", prefabs);
        ((RectTransform)go.transform).sizeDelta = new Vector2(ScratchieItemSize, ScratchieItemSize);
        var item = go.AddComponent<UI_ScratchieObject>();
        item.image = Add<Image>("Image", go.transform);
        item.image.rectTransform.sizeDelta = new Vector2(ScratchieItemSize, ScratchieItemSize);
        // Offset by half of 160, the image's bottom-left corner sits at the item's anchored
        // position.
        item.image.rectTransform.anchoredPosition = new Vector2(ScratchieItemSize / 2, ScratchieItemSize / 2);
        item.anim = go.AddComponent<Animator>();
        Engine.SetAnimatorClips(item.anim, "Off", new AnimClip("Off", 0.5f), new AnimClip("On", 0.5f));
        item.characterSprites = new Sprite[6];
        var colours = Colours(item.characterSprites.Length);
        for (int i = 0; i < item.characterSprites.Length; i++)
        {
            var texture = new Texture2D(32, 32);
            for (int x = 0; x < 32; x++)
                for (int y = 0; y < 32; y++)
                    texture.SetPixel(x, y, (x - 15.5f) * (x - 15.5f) + (y - 15.5f) * (y - 15.5f) < 256 ? colours[i] : Color.clear);
            texture.Apply();
            // 32 pixels at 32 per unit make a one-unit sprite pivoting at its centre.
            item.characterSprites[i] = Sprite.Create(texture, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 32);
        }
        return item;
    }

    // Two layouts: a row of four spawners, and two rows of five under an opaque sticker that covers
    // the top of the middle one of the lower row. A spawner's area is where an item's corner falls.
    static ScratchieDefinition ScratchCard(string name, Color colour, UI_ScratchieObject item)
    {
        var card = Child(name, prefabs).AddComponent<ScratchieDefinition>();
        card.scratchImage = Add<Image>("Card", card.transform);
        card.scratchImage.rectTransform.sizeDelta = new Vector2(CardWidth, CardHeight);
        // Centred at (600, 300), the card image has its bottom-left corner at the holder's origin.
        card.scratchImage.rectTransform.anchoredPosition = new Vector2(CardWidth / 2, CardHeight / 2);
        card.scratchImage.sprite = blank;
        card.scratchImage.color = colour;
        // Flattened x, y pairs of item corners: layout 1 has four at y 300, and layout 2 has three
        // at y 60 and two at y 380.
        float[][] corners =
        {
            new float[] { 50, 300, 350, 300, 650, 300, 940, 300 },
            new float[] { 100, 60, 500, 60, 900, 60, 300, 380, 700, 380 },
        };
        card.layouts = new GameObject[corners.Length];
        for (int l = 0; l < corners.Length; l++)
        {
            var layout = card.layouts[l] = Child("Layout" + (l + 1), card.transform);
            for (int i = 0; i < corners[l].Length; i += 2)
            {
                var spawner = Add<ScratchieObjectSpawner>("Spawner" + (i / 2 + 1), layout.transform);
                ((RectTransform)spawner.transform).anchoredPosition = new Vector2(corners[l][i] + 50, corners[l][i + 1]);
                ((RectTransform)spawner.transform).sizeDelta = new Vector2(100, 0);
                spawner.possibleSpawns = new[] { item };
            }
        }
        var sticker = Add<Image>("Sticker", card.layouts[1].transform);
        sticker.rectTransform.sizeDelta = new Vector2(400, 120);
        // Centre y 220 with height 120 spans y 160 to 280. The middle lower item, corner (500,
        // 60), spans y 60 to 220, so the sticker covers its top 60 units, and x 400 to 800 covers
        // its full 500 to 660 width.
        sticker.rectTransform.anchoredPosition = new Vector2(600, 60 + 100 + 60);
        var texture = new Texture2D(4, 4);
        // Pixel i lands at column i % 4 and row i / 4, filling all 16 pixels red.
        for (int i = 0; i < 16; i++)
            texture.SetPixel(i % 4, i / 4, Color.red);
        sticker.sprite = Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        Engine.Validate(card.gameObject);
        return card;
    }
}

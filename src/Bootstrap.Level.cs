/*
 * Builds the game's data objects and gameplay prefabs: the Game component's character art,
 * seasons, sketchbooks and pencils, the level prefabs, the drawing manager with its line and
 * erasers, and the HUD and end-of-round screens. MakeGame makes two levels with MakeLevel and lets
 * MakeLevelObjects append more to the same list. Only then does it build sketchbooks, because
 * MakeSketchbook picks levels by index modulo the list's length and registers each level path with
 * Engine.RegisterResource. MakePencil serves both the store pencils and the drawing manager's two
 * erasers, and Block supplies every collider-bearing piece of a level.
 */
using System;
using System.Collections.Generic;
using DWTD4;
using UnityEngine;
using UnityEngine.UI;
using Environment = DWTD4.Environment;

public static partial class Bootstrap
{
    // Adds level prefabs with the level objects; the sketchbooks take their levels in turn from the list.
    static partial void MakeLevelObjects(List<GameObject> levels);

    // ---- Game data and prefabs ----

    static void MakeGame(Transform parent)
    {
        var game = Add<Game>("Game", parent);
        // One art set per environment, with slot i built for (Environment)i, so the array is
        // indexed by the environment's integer value.
        game.characterArtAssignments = new CharacterArt[EnvironmentCount];
        for (int i = 0; i < EnvironmentCount; i++)
            game.characterArtAssignments[i] = MakeCharacterArt((Environment)i);
        game.levelTransitionTime = 1f;
        game.countdownTime = 3f;
        // One colour per rarity value, sized from the enum itself, so a new rarity gets a colour
        // without edits here.
        game.rarityColors = Colours(Enum.GetValues(typeof(StoreItemRarity)).Length);
        game.playerPrefab = MakePlayer();

        // The list must be complete before the first MakeSketchbook call. With the three levels
        // appended by MakeLevelObjects it holds five, so a book's level l uses levels[l % 5]; for
        // example, l = 6 wraps to index 1, Level_Gap.
        var levels = new List<GameObject> { MakeLevel("Level_Bridge", Environment.Metro), MakeLevel("Level_Gap", Environment.Outdoor) };
        MakeLevelObjects(levels);
        // Index s also picks the unlock product from the three-entry array below, so the season
        // count has to match that array.
        game.seasonDefinitions = new SeasonDefinition[3];
        for (int s = 0; s < game.seasonDefinitions.Length; s++)
        {
            var season = ScriptableObject.CreateInstance<SeasonDefinition>();
            season.name = "Season_" + (s + 1);
            // Season s + 1 gets title ID Season_1_Title + s, which treats the season titles as
            // consecutive LocIDs values.
            season.titleId = LocIDs.Season_1_Title + s;
            season.backgroundColorAssignments = Colours(EnvironmentCount);
            season.unlockProductId = new[] { "season1", Store.Season2UnlockCode, Store.Season3UnlockCode }[s];
            // Book 1 needs 0 stars and has 4 levels, and book 2 needs 6 stars and has 8. Names
            // such as S2_B1 keep every level path distinct across seasons.
            for (int b = 0; b < 2; b++)
                season.sketchbookDefinitions.Add(MakeSketchbook("S" + (s + 1) + "_B" + (b + 1), b * 6, 4 + b * 4, levels));
            season.menuAnim = Prefab("SeasonAnim_" + (s + 1));
            game.seasonDefinitions[s] = season;
        }
        // The challenge season gets background colours only, with no sketchbooks and no unlock
        // product.
        game.challengeSeasonDefinition = ScriptableObject.CreateInstance<SeasonDefinition>();
        game.challengeSeasonDefinition.backgroundColorAssignments = Colours(EnvironmentCount);
        // Its paths start with Levels/FTUE_, so they differ from every season book's paths.
        game.newFtueSketchbook = MakeSketchbook("FTUE", 0, 4, levels);

        // Only the grey pencil starts unlocked and only the red one is marked free. Each pencil
        // here has a coin cost, an ad cost or neither, never both.
        Set(game, "pencils", new[]
        {
            MakePencil(LocIDs.Rainbow_Pencil, StoreItemRarity.Legendary, 0, 5),
            MakePencil(LocIDs.Orange_Pencil, StoreItemRarity.Common, 150, 0),
            MakePencil(LocIDs.Grey_Pencil, StoreItemRarity.Newbie, 0, 0, initiallyUnlocked: true),
            MakePencil(LocIDs.Red_Pencil, StoreItemRarity.Newbie, 100, 0, free: true),
            MakePencil(LocIDs.Blue_Pencil, StoreItemRarity.Common, 500, 0),
            MakePencil(LocIDs.Green_Pencil, StoreItemRarity.Rare, 0, 3),
            MakePencil(LocIDs.Gold_Pencil, StoreItemRarity.Epic, 2000, 0),
        });
    }

    /// <summary>
    /// Builds one sketchbook whose levelCount entries cycle through levels. The list must not be
    /// empty, because l % 0 throws DivideByZeroException, and each level needs a LevelSegment for
    /// its environment to be read.
    /// </summary>
    static SketchbookDefinition MakeSketchbook(string name, int starsRequired, int levelCount, List<GameObject> levels)
    {
        var book = ScriptableObject.CreateInstance<SketchbookDefinition>();
        book.name = name;
        book.starsRequired = starsRequired;
        book.sprite = blank;
        for (int l = 0; l < levelCount; l++)
        {
            var level = levels[l % levels.Count];
            var data = new LevelData
            {
                path = "Levels/" + name + "_L" + (l + 1),
                environment = level.GetComponent<LevelSegment>().environment,
                screenshotSprite = blank,
                pctPlayersBeaten = 50 + l,
            };
            // A level prefab used by several books is registered under several paths, one per
            // LevelData.
            Engine.RegisterResource(data.path, level);
            book.levelPaths.Add(data);
        }
        return book;
    }

    // A platform on each side of a gap with spikes at its bottom; the hint is the bridge.
    static GameObject MakeLevel(string name, Environment environment)
    {
        var root = Prefab(name);
        var segment = root.AddComponent<LevelSegment>();
        segment.environment = environment;
        // Spawns at x = -7, above the left platform, which spans x -9 to -4 with its top at y
        // -2.5.
        segment.playerSpawnPos = new Vector3(-7, -1.5f, 0);
        Block("GroundLeft", root.transform, new Vector2(-6.5f, -3), new Vector2(5, 1));
        Block("GroundRight", root.transform, new Vector2(6.5f, -3), new Vector2(5, 1));
        // The spikes span x -4 to 4, exactly the gap between the platforms, and sit 1.5 units
        // below the platform tops.
        Block("Spikes", root.transform, new Vector2(0, -5), new Vector2(8, 1)).tag = "Kill";
        var goal = Block("Goal", root.transform, new Vector2(7.5f, -1.5f), new Vector2(2, 2));
        // A trigger collider reports overlaps without pushing bodies back. The goal spans x 6.5 to
        // 8.5 and rests on the right platform's top at y -2.5.
        goal.GetComponent<Collider2D>().isTrigger = true;
        goal.AddComponent<GoalArea>();
        var hint = Add<LineRenderer>("Hint", root.transform);
        hint.positionCount = 2;
        // The hint runs from x -4 to 4 at y -2.4, spanning the whole gap just above the platform
        // tops.
        hint.SetPositions(new[] { new Vector3(-4, -2.4f, 0), new Vector3(4, -2.4f, 0) });
        // Slot 0 holds this bridge line; MakeCastleLevel keeps it there and appends a second line.
        segment.hintLines = new[] { hint };
        segment.additionalHintPrompt = Child("AdditionalHintPrompt", root.transform);
        segment.additionalHintPrompt.SetActive(false);
        return root;
    }

    static GameObject Block(string name, Transform parent, Vector2 position, Vector2 size)
    {
        // Every block carries a blank sprite and a box collider of the given size, placed relative
        // to its parent.
        var go = Child(name, parent, false);
        go.transform.localPosition = position;
        go.AddComponent<SpriteRenderer>().sprite = blank;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    static Player MakePlayer()
    {
        var go = Prefab("Player");
        go.tag = "Player";
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
        var player = go.AddComponent<Player>();
        player.rb = go.AddComponent<Rigidbody2D>();
        var splat = Prefab("BloodSplat").AddComponent<BloodSplat>();
        splat.spriteRenderer = splat.gameObject.AddComponent<SpriteRenderer>();
        // Equal minimum and maximum leave the splat at one fixed scale.
        splat.minScale = splat.maxScale = 1;
        player.bloodSplatPrefab = splat;
        return player;
    }

    static CharacterArt MakeCharacterArt(Environment environment)
    {
        var go = Prefab("Character_" + environment);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Spine.Unity.SkeletonRenderer>();
        var anim = go.AddComponent<Animator>();
        // Idle is the default state. Idle and Walk loop, while Win and Death play once.
        Engine.SetAnimatorClips(anim, "Idle", new AnimClip("Idle", 1f) { loop = true }, new AnimClip("Walk", 1f) { loop = true },
            new AnimClip("Win", 1f), new AnimClip("Death", 1f));
        var art = go.AddComponent<CharacterArt>();
        art.sprite = art.eorSprite = art.eorScratchieSprite = blank;
        art.eorBgColor = art.eorTitleColor = art.eorJackpotColor = Color.white;
        // The audio ID and the prefab names carry the environment name, such as Win_Metro and
        // WinAnim_Metro.
        art.winAudioId = "Win_" + environment;
        art.winAnim = Prefab("WinAnim_" + environment).AddComponent<PooledObject>();
        return art;
    }

    static Pencil MakePencil(LocIDs id, StoreItemRarity rarity, int coinCost, int adCost, bool initiallyUnlocked = false, bool free = false)
    {
        // The prefab is named after the LocIDs value; both erasers pass LocIDs.None and are
        // renamed afterwards.
        var go = Prefab(id.ToString());
        var pencil = go.AddComponent<Pencil>();
        pencil.nameId = id;
        pencil.rarity = rarity;
        pencil.coinCost = coinCost;
        pencil.adCost = adCost;
        pencil.initiallyUnlocked = initiallyUnlocked;
        pencil.free = free;
        pencil.menuSprite = blank;
        // An empty gradient; MakePencilLooks later gives it a single colour for every pencil found
        // under prefabs.
        pencil.gradient = new Gradient();
        pencil.spriteRenderer = Add<SpriteRenderer>("Sprite", go.transform);
        pencil.spriteRenderer.sprite = blank;
        return pencil;
    }

    static void MakeDrawingManager(Transform parent)
    {
        var manager = Add<DrawingManager>("DrawingManager", parent);
        var pointer = Child("MousePointer", manager.transform, false);
        pointer.AddComponent<CircleCollider2D>().radius = 0.5f;
        // A kinematic body is not moved by forces, and the TargetJoint2D on the same object pulls
        // this body toward a target point.
        pointer.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        pointer.AddComponent<TargetJoint2D>();
        manager.mousePointer = pointer;
        manager.massCenter = Child("MassCenter", manager.transform, false);
        manager.averageHintClosenessRequired = 0.5f;
        manager.gravityScale = 1;
        manager.massScale = 1;
        manager.forceEqualVertDistance = true;

        var line = Prefab("Line");
        var drawn = line.AddComponent<DrawnLine>();
        // One renderer only: MakePencilLooks colours lineRenderers[0] of a copy of this prefab for
        // the gold pencil.
        drawn.lineRenderers = new[] { line.AddComponent<LineRenderer>() };
        drawn.polygonCollider = line.AddComponent<PolygonCollider2D>();
        drawn.rigidbody = line.AddComponent<Rigidbody2D>();
        drawn.decalInterval = 10;
        drawn.startDecalPrefab = Effect<LineEffect>("LineStart");
        drawn.endDecalPrefab = Effect<LineEffect>("LineEnd");
        drawn.decalPrefab = Effect<LineDecal>("LineDecal");
        drawn.decalPrefab.spriteRenderer = drawn.decalPrefab.GetComponent<SpriteRenderer>();
        drawn.decalPrefab.randomColorGradient = new Gradient();
        drawn.decalPrefab.randomRotationTransforms = new[] { drawn.decalPrefab.transform };
        // MakePencilLooks looks this manager up to copy defaultLinePrefab, so the manager has to
        // exist before MakePencilSelect runs.
        manager.defaultLinePrefab = drawn;
        manager.eraserTrailPrefab = Prefab("EraserTrail").AddComponent<TrailRenderer>();
        manager.eraserTrailPrefab.gameObject.AddComponent<TimedDestroy>();
        manager.eraseRadius = 0.2f;
        manager.ballMassMultiplier = manager.ballMassEraseRate = 1;
        manager.ballPrefab = Prefab("Ball");
        // The erasers are pencil objects moved under the manager; the tutorial eraser starts
        // inactive.
        manager.eraserInstance = MakePencil(LocIDs.None, StoreItemRarity.Newbie, 0, 0, initiallyUnlocked: true);
        manager.eraserInstance.transform.SetParent(manager.transform, false);
        manager.eraserInstance.name = "Eraser";
        manager.ftueEraserInstance = MakePencil(LocIDs.None, StoreItemRarity.Newbie, 0, 0, initiallyUnlocked: true);
        manager.ftueEraserInstance.transform.SetParent(manager.transform, false);
        manager.ftueEraserInstance.name = "TutorialEraser";
        manager.ftueEraserInstance.gameObject.SetActive(false);
    }

    // A line effect with its sprite; OnValidate caches its renderers, as saving the prefab does.
    static T Effect<T>(string name) where T : LineEffect
    {
        var go = Prefab(name);
        go.AddComponent<SpriteRenderer>().sprite = blank;
        var effect = go.AddComponent<T>();
        // Runs after both components are added, so the renderer it caches is the SpriteRenderer
        // above.
        Engine.Validate(go);
        return effect;
    }

    static void MakeHud(Panel panel)
    {
        var hud = Screen<PNL_HUD>(panel, new NavMenuPanel());
        hud.leadSliderRt = hud.leadSlider.GetComponent<RectTransform>();
        hud.leadSliderRt.sizeDelta = new Vector2(400, 40);
        hud.scratchieFlyoutPrefab = Prefab("ScratchieFlyout").AddComponent<PooledObject>().gameObject;
        hud.scratchieDisplay.SetActive(false);
        hud.eraserPulseScale = 0.2f;
        hud.eraserPulseSpeed = 6f;
        hud.eraserSpeed = 2f;
    }

    /// <summary>
    /// Builds the end-of-round screen. Its On clip lasts 1.5 s, so a jump to 0.787 of it lands at
    /// about 1.18 s. That is after SpawnWinAnim at 0.25 s and before StartEor at 1.4 s.
    /// </summary>
    static void MakeEor(Panel panel)
    {
        var eor = Screen<PNL_EOR>(panel, new NavMenuPanel(), "coinsEarnedText");
        eor.coinsEarnedText = Add<Text>("CoinsEarned", Child("CoinsEarnedDisplay", panel.transform).transform);
        eor.eorBgImages = new[] { Add<Image>("Bg", panel.transform) };
        // Three bonus stars, each with a hidden label and its own StarFill animator at the same
        // index.
        eor.bonusStarButtons = new GameObject[3];
        eor.starFillAnims = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            eor.bonusStarButtons[i] = Child("BonusStar" + (i + 1), panel.transform);
            Label(eor.bonusStarButtons[i], "Bonus star").gameObject.SetActive(false);
            eor.starFillAnims[i] = Add<Animator>("StarFill" + (i + 1), panel.transform);
        }
        // The jackpot section holds the bar and its star counts; the jackpot button is outside it.
        foreach (var part in new Component[] { eor.jackpotSlider, eor.starDisplay.transform, eor.starsCollectedDisplayText })
            part.transform.SetParent(eor.mainJackpotObject.transform, false);
        // The text moves under starDisplay after starDisplay itself has moved into the jackpot
        // section, so it travels with it.
        eor.starDisplayText.transform.SetParent(eor.starDisplay.transform, false);
        Label(eor.jackpotButtonAnim.gameObject, "Jackpot");
        Label(eor.coinBoostButton, "Coin boost");
        eor.flyoutPrefab = Prefab("CoinFlyout").AddComponent<PooledObject>();
        // A tap jumps the clip to 0.787 of its length, past the win animation.
        Engine.SetAnimatorClips(panel.gameObject.AddComponent<Animator>(), "On",
            new AnimClip("On", 1.5f, new AnimEvent(0.25f, "SpawnWinAnim"), new AnimEvent(1.4f, "StartEor")));
    }
}

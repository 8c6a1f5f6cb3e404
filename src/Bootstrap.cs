/*
 * The game's start: builds in code the scene that the engine would load. The singletons, the main
 * camera, the UI with one panel per screen, the prefabs under one inactive holder (so they never
 * run) and the data: seasons, sketchbooks, levels (registered as resources under the paths that the
 * data names) and pencils. Art is blank. Everything is built inactive and switched on at the end,
 * so every Awake sees its references set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DWTD4;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Environment = DWTD4.Environment;
using Object = UnityEngine.Object;

public static class Bootstrap
{
    const int EnvironmentCount = 6;

    static Transform prefabs;
    static Sprite blank;

    public static void Load()
    {
        blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        var managers = new GameObject("Managers");
        managers.SetActive(false);
        var camera = MakeCamera();
        var ui = MakeUi();
        var bars = MakeViewportBars();

        Add<DWTD4.Settings>("Settings", managers.transform);
        Add<LocManager>("LocManager", managers.transform);
        Add<RemoteSync>("RemoteSync", managers.transform);
        Add<Store>("Store", managers.transform);
        Add<Purchaser>("Purchaser", managers.transform);
        var hub = Add<AppicHub>("AppicHub", managers.transform);
        Set(hub, "appicConfig", ScriptableObject.CreateInstance<AppicConfig>());
        Add<AdManager>("AdManager", managers.transform);
        Add<AnalyticsManager>("AnalyticsManager", managers.transform);
        Add<AudioController>("AudioController", managers.transform);
        Add<FreePens>("FreePens", managers.transform);
        Add<DailyChallenges>("DailyChallenges", managers.transform);
        Add<EventSystem>("EventSystem", managers.transform);
        MakeGame(managers.transform);
        MakeDrawingManager(managers.transform);

        managers.SetActive(true);
        camera.SetActive(true);
        bars.SetActive(true);
        ui.SetActive(true);
    }

    static GameObject MakeCamera()
    {
        var go = new GameObject("Main Camera");
        go.SetActive(false);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5.4f;
        cam.backgroundColor = Color.white;
        go.AddComponent<MainCam>();
        return go;
    }

    static GameObject MakeViewportBars()
    {
        var go = new GameObject("ViewportBars");
        go.SetActive(false);
        var bars = go.AddComponent<ViewportBars>();
        bars.barRenderers = new[] { Add<SpriteRenderer>("Top", go.transform), Add<SpriteRenderer>("Bottom", go.transform) };
        bars.colorPerEnvironment = Colours(EnvironmentCount);
        return go;
    }

    // ---- Game data and prefabs ----

    static void MakeGame(Transform parent)
    {
        var game = Add<Game>("Game", parent);
        game.characterArtAssignments = new CharacterArt[EnvironmentCount];
        for (int i = 0; i < EnvironmentCount; i++)
            game.characterArtAssignments[i] = MakeCharacterArt((Environment)i);
        game.levelTransitionTime = 1f;
        game.countdownTime = 3f;
        game.rarityColors = Colours(Enum.GetValues(typeof(StoreItemRarity)).Length);
        game.playerPrefab = MakePlayer();

        var levels = new[] { MakeLevel("Level_Bridge", Environment.Metro), MakeLevel("Level_Gap", Environment.Outdoor) };
        game.seasonDefinitions = new SeasonDefinition[3];
        for (int s = 0; s < game.seasonDefinitions.Length; s++)
        {
            var season = ScriptableObject.CreateInstance<SeasonDefinition>();
            season.name = "Season_" + (s + 1);
            season.titleId = LocIDs.Season_1_Title + s;
            season.backgroundColorAssignments = Colours(EnvironmentCount);
            season.unlockProductId = "season" + (s + 1);
            for (int b = 0; b < 2; b++)
                season.sketchbookDefinitions.Add(MakeSketchbook("S" + (s + 1) + "_B" + (b + 1), b * 6, 4, levels));
            game.seasonDefinitions[s] = season;
        }
        game.challengeSeasonDefinition = ScriptableObject.CreateInstance<SeasonDefinition>();
        game.challengeSeasonDefinition.backgroundColorAssignments = Colours(EnvironmentCount);
        game.newFtueSketchbook = MakeSketchbook("FTUE", 0, 4, levels);

        Set(game, "pencils", new[]
        {
            MakePencil(LocIDs.Grey_Pencil, StoreItemRarity.Newbie, 0, 0, initiallyUnlocked: true),
            MakePencil(LocIDs.Red_Pencil, StoreItemRarity.Newbie, 0, 0, free: true),
            MakePencil(LocIDs.Blue_Pencil, StoreItemRarity.Common, 500, 0),
            MakePencil(LocIDs.Green_Pencil, StoreItemRarity.Rare, 0, 3),
            MakePencil(LocIDs.Gold_Pencil, StoreItemRarity.Epic, 2000, 0),
        });
    }

    static SketchbookDefinition MakeSketchbook(string name, int starsRequired, int levelCount, GameObject[] levels)
    {
        var book = ScriptableObject.CreateInstance<SketchbookDefinition>();
        book.name = name;
        book.starsRequired = starsRequired;
        book.sprite = blank;
        for (int l = 0; l < levelCount; l++)
        {
            var level = levels[l % levels.Length];
            var data = new LevelData
            {
                path = "Levels/" + name + "_L" + (l + 1),
                environment = level.GetComponent<LevelSegment>().environment,
                screenshotSprite = blank,
                pctPlayersBeaten = 50 + l,
            };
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
        segment.playerSpawnPos = new Vector3(-7, -1.5f, 0);
        Block("GroundLeft", root.transform, new Vector2(-6.5f, -3), new Vector2(5, 1));
        Block("GroundRight", root.transform, new Vector2(6.5f, -3), new Vector2(5, 1));
        Block("Spikes", root.transform, new Vector2(0, -5), new Vector2(8, 1)).tag = "Kill";
        var goal = Block("Goal", root.transform, new Vector2(7.5f, -1.5f), new Vector2(2, 2));
        goal.GetComponent<Collider2D>().isTrigger = true;
        goal.AddComponent<GoalArea>();
        var hint = Add<LineRenderer>("Hint", root.transform);
        hint.positionCount = 2;
        hint.SetPositions(new[] { new Vector3(-4, -2.4f, 0), new Vector3(4, -2.4f, 0) });
        segment.hintLines = new[] { hint };
        segment.additionalHintPrompt = Child("AdditionalHintPrompt", root.transform);
        return root;
    }

    static GameObject Block(string name, Transform parent, Vector2 position, Vector2 size)
    {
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
        Engine.SetAnimatorClips(anim, "Idle", new AnimClip("Idle", 1f) { loop = true }, new AnimClip("Walk", 1f) { loop = true },
            new AnimClip("Win", 1f), new AnimClip("Death", 1f));
        var art = go.AddComponent<CharacterArt>();
        art.sprite = art.eorSprite = art.eorScratchieSprite = blank;
        art.eorBgColor = art.eorTitleColor = art.eorJackpotColor = Color.white;
        art.winAudioId = "Win_" + environment;
        return art;
    }

    static Pencil MakePencil(LocIDs id, StoreItemRarity rarity, int coinCost, int adCost, bool initiallyUnlocked = false, bool free = false)
    {
        var go = Prefab(id.ToString());
        var pencil = go.AddComponent<Pencil>();
        pencil.nameId = id;
        pencil.rarity = rarity;
        pencil.coinCost = coinCost;
        pencil.adCost = adCost;
        pencil.initiallyUnlocked = initiallyUnlocked;
        pencil.free = free;
        pencil.menuSprite = blank;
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
        pointer.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        pointer.AddComponent<TargetJoint2D>();
        manager.mousePointer = pointer;
        manager.massCenter = Child("MassCenter", manager.transform, false);
        manager.averageHintClosenessRequired = 0.5f;
        manager.gravityScale = 1;
        manager.massScale = 1;

        var line = Prefab("Line");
        var drawn = line.AddComponent<DrawnLine>();
        drawn.lineRenderers = new[] { line.AddComponent<LineRenderer>() };
        drawn.polygonCollider = line.AddComponent<PolygonCollider2D>();
        drawn.rigidbody = line.AddComponent<Rigidbody2D>();
        drawn.decalInterval = 10;
        manager.defaultLinePrefab = drawn;
        manager.eraserTrailPrefab = Prefab("EraserTrail").AddComponent<TrailRenderer>();
        manager.ballPrefab = Prefab("Ball");
        manager.eraserInstance = MakePencil(LocIDs.None, StoreItemRarity.Newbie, 0, 0, initiallyUnlocked: true);
        manager.eraserInstance.transform.SetParent(manager.transform, false);
        manager.eraserInstance.name = "Eraser";
    }

    // ---- UI ----

    static GameObject MakeUi()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        var manager = canvas.AddComponent<PanelManager>();
        manager.uiCamera = Add<Camera>("UICamera", canvas.transform);
        manager.uiCamera.orthographic = true;

        var panels = new Panel[Enum.GetValues(typeof(PanelID)).Length];
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i] = Add<Panel>(((PanelID)i).ToString(), canvas.transform);
            panels[i].id = (PanelID)i;
            panels[i].gameObject.SetActive(false);
        }
        manager.panels = panels;

        var mainMenu = Screen<PNL_MainMenu>(panels[(int)PanelID.MainMenu], new NavMenuPanel());
        mainMenu.whatsNewVersion = 2;
        panels[(int)PanelID.MainMenu].gameObject.SetActive(true);
        MakeGameSelect(panels);
        MakeHud(panels[(int)PanelID.HUD]);
        MakeEor(panels[(int)PanelID.EOR]);
        MakeNav(panels[(int)PanelID.Nav]);
        MakeCurrency(panels[(int)PanelID.Currency]);
        manager.popupController = MakePopups(canvas.transform);

        var fader = Add<Fader>("Fader", canvas.transform);
        fader.gameObject.AddComponent<CanvasGroup>();
        Add<BannerPlaceholder>("BannerPlaceholder", canvas.transform);
        return canvas;
    }

    // A screen's own component, filled, and its nav settings.
    static T Screen<T>(Panel panel, NavMenuPanel nav, params string[] skip) where T : Component
    {
        var screen = panel.gameObject.AddComponent<T>();
        Fill(screen, skip);
        if (nav != null)
        {
            var menu = panel.gameObject.AddComponent<NavMenuPanel>();
            menu.showHomeButton = nav.showHomeButton;
            menu.showSettingsButton = nav.showSettingsButton;
            menu.showBackButton = nav.showBackButton;
            menu.showCoinBoostButton = nav.showCoinBoostButton;
            menu.showFreePenButton = nav.showFreePenButton;
            menu.showFppButton = nav.showFppButton;
        }
        return screen;
    }

    static void MakeGameSelect(Panel[] panels)
    {
        var calendar = Screen<UI_AdventCalendar>(panels[(int)PanelID.AdventCalendar], null);
        var snap = Add<TorvaRia.HorizontalScrollSnap>("ScrollSnap", calendar.transform);
        snap.scrollRect = snap.gameObject.AddComponent<ScrollRect>();
        snap.scrollRect.content = Child("Content", snap.transform).GetComponent<RectTransform>();
        Set(calendar, "scrollSnap", snap);
        Set(calendar, "adventCardParent", snap.scrollRect.content);

        var select = Screen<PNL_GameSelect>(panels[(int)PanelID.GameSelect],
            new NavMenuPanel { showSettingsButton = true, showCoinBoostButton = true, showFreePenButton = true, showFppButton = true });
        select.playButtonEnvironmentSprites = new Sprite[EnvironmentCount];
        for (int i = 0; i < EnvironmentCount; i++)
            select.playButtonEnvironmentSprites[i] = blank;
        select.anims = new Animator[] { select.mainAnim, select.miniGameAnim };
        select.minAnimInterval = 5;
        select.maxAnimInterval = 10;
        Set(select, "calendarLogic", calendar);
    }

    static void MakeHud(Panel panel)
    {
        var hud = Screen<PNL_HUD>(panel, new NavMenuPanel());
        hud.leadSliderRt = hud.leadSlider.GetComponent<RectTransform>();
        hud.leadSliderRt.sizeDelta = new Vector2(400, 40);
        hud.scratchieFlyoutPrefab = Prefab("ScratchieFlyout");
    }

    static void MakeEor(Panel panel)
    {
        var eor = Screen<PNL_EOR>(panel, new NavMenuPanel(), "coinsEarnedText");
        eor.coinsEarnedText = Add<Text>("CoinsEarned", Child("CoinsEarnedDisplay", panel.transform).transform);
        eor.eorBgImages = new[] { Add<Image>("Bg", panel.transform) };
        eor.bonusStarButtons = new GameObject[3];
        eor.starFillAnims = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            eor.bonusStarButtons[i] = Child("BonusStar" + (i + 1), panel.transform);
            eor.starFillAnims[i] = Add<Animator>("StarFill" + (i + 1), panel.transform);
        }
        eor.flyoutPrefab = Prefab("CoinFlyout").AddComponent<PooledObject>();
        Engine.SetAnimatorClips(panel.gameObject.AddComponent<Animator>(), "On", new AnimClip("On", 1f, new AnimEvent(1f, "StartEor")));
    }

    static void MakeNav(Panel panel)
    {
        Screen<PNL_Nav>(panel, null);
        panel.gameObject.SetActive(true);
    }

    static void MakeCurrency(Panel panel)
    {
        var currency = Screen<PNL_Currency>(panel, null);
        Counter<IntField>(currency.coinIcon, "Coins").type = IntField.DataField.TotalCoins;
        Counter<IntField>(currency.hintIcon, "Hints").type = IntField.DataField.HintsAvailable;
        Counter<TextField>(currency.starDisplay.transform, "Stars").type = TextField.DataField.TotalStars;
        panel.gameObject.SetActive(true);
    }

    static T Counter<T>(Transform parent, string name) where T : Component
    {
        var go = Child(name, parent);
        go.AddComponent<Text>();
        return go.AddComponent<T>();
    }

    static PopupWindowUI MakePopups(Transform parent)
    {
        var go = Child("Popups", parent);
        go.SetActive(false);
        var controller = go.AddComponent<PopupWindowUI>();
        controller.popupPanel = go.AddComponent<PNL_Popups>();
        Fill(controller.popupPanel, "seasonUnlockPriceText");
        controller.popupPanel.rateMe = go.AddComponent<RateMe>();
        var ids = (PopupWindowContainer.PopupIDs[])Enum.GetValues(typeof(PopupWindowContainer.PopupIDs));
        controller.popups = new PopupWindowContainer[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            var window = Child(ids[i].ToString(), go.transform);
            window.SetActive(false);
            var container = ids[i] == PopupWindowContainer.PopupIDs.Default ? window.AddComponent<PopupMessageBase>() : window.AddComponent<PopupWindowContainer>();
            container.id = ids[i];
            Fill(container);
            if (container is PopupMessageBase message)
                message.buttons = new[] { Child("Button1", window.transform), Child("Button2", window.transform) };
            controller.popups[i] = container;
        }
        return controller;
    }

    // ---- Helpers ----

    static GameObject Prefab(string name)
    {
        return Child(name, prefabs, false);
    }

    static GameObject Child(string name, Transform parent, bool ui = true)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Child(name, parent, parent != null && parent is RectTransform).AddComponent<T>();
    }

    static Color[] Colours(int count)
    {
        var colours = new Color[count];
        for (int i = 0; i < count; i++)
            colours[i] = Color.HSVToRGB((float)i / count, 0.3f, 0.9f);
        return colours;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Gives a component's unset references to plain UI parts blank child objects named after the field.
    static void Fill(Component component, params string[] skip)
    {
        for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute))
                    || Array.IndexOf(skip, field.Name) >= 0 || field.GetValue(component) as Object != null)
                    continue;
                var t = field.FieldType;
                if (t == typeof(GameObject))
                    field.SetValue(component, Child(field.Name, component.transform));
                else if (t == typeof(Transform) || t == typeof(RectTransform))
                    field.SetValue(component, Child(field.Name, component.transform).transform);
                else if (t == typeof(UILocLabelText))
                {
                    var go = Child(field.Name, component.transform);
                    go.AddComponent<Text>();
                    field.SetValue(component, go.AddComponent<UILocLabelText>());
                }
                else if (typeof(Graphic).IsAssignableFrom(t) || t == typeof(Animator) || t == typeof(Slider) || t == typeof(CanvasGroup))
                    field.SetValue(component, Child(field.Name, component.transform).AddComponent(t));
            }
        }
    }
}

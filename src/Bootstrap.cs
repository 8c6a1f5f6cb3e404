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

public static partial class Bootstrap
{
    /// <summary>
    /// Matches the six members of DWTD4.Environment. ViewportBars gets one colour per environment
    /// in enum order.
    /// </summary>
    const int EnvironmentCount = 6;

    /// <summary>
    /// The inactive holder that Prefab puts objects under; it is created in Load before anything
    /// else.
    /// </summary>
    static Transform prefabs;
    static Sprite blank;


    // Each area of the game adds its screens, prefabs and data in its own part.
    static partial void MakeChallenges(Panel[] panels);
    static partial void MakePencilSelect(Panel[] panels);
    static partial void MakeStoreAndSettings(Panel[] panels, PopupWindowUI popups);
    static partial void MakeJackpot(Panel[] panels);
    static partial void MakeScratchie(Panel[] panels);
    static partial void MakeColourIt(Panel[] panels, Transform managers);
    static partial void MakeDrawIn(Panel[] panels, Transform managers);
    static partial void MakeStartScene(Transform managers);

    /// <summary>
    /// The order matters. Managers are created while inactive so that no Awake runs half-wired.
    /// MakeUi comes after the managers because the store part looks up Store, RemoteSync, AppicHub
    /// and FreePens. Activation comes last.
    /// </summary>
    public static void Load()
    {
        // A 4 by 4 texture at 4 pixels per unit gives a one-unit square sprite with a centred
        // pivot.
        blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        var managers = new GameObject("Managers");
        managers.SetActive(false);
        Add<DWTD4.Settings>("Settings", managers.transform);
        Add<LocManager>("LocManager", managers.transform);
        Add<RemoteSync>("RemoteSync", managers.transform);
        Add<Store>("Store", managers.transform);
        Add<Purchaser>("Purchaser", managers.transform);
        var hub = Add<AppicHub>("AppicHub", managers.transform);
        // A placeholder config so that the hub's field is not empty; MakeStoreAndSettings replaces
        // it.
        Set(hub, "appicConfig", ScriptableObject.CreateInstance<AppicConfig>());
        Add<AdManager>("AdManager", managers.transform);
        Add<AnalyticsManager>("AnalyticsManager", managers.transform);
        Add<AudioController>("AudioController", managers.transform);
        Add<FreePens>("FreePens", managers.transform);
        Add<DailyChallenges>("DailyChallenges", managers.transform);
        Add<EventSystem>("EventSystem", managers.transform);
        MakeGame(managers.transform);
        MakeDrawingManager(managers.transform);
        MakeStartScene(managers.transform);
        var camera = MakeCamera();
        var bars = MakeViewportBars();
        var ui = MakeUi(managers.transform);

        // Managers are activated first, so their Awake runs (for example Settings setting
        // Settings.Inst) before the camera's and the UI's.
        managers.SetActive(true);
        camera.SetActive(true);
        bars.SetActive(true);
        ui.SetActive(true);
        // Game select wakes with the scene (its Awake readies quick play and the advent calendar);
        // it shows only when switched to.
        var gameSelect = PanelManager.Instance.panels[(int)PanelID.GameSelect].gameObject;
        gameSelect.SetActive(true);
        gameSelect.SetActive(false);
    }

    static GameObject MakeCamera()
    {
        var go = new GameObject("Main Camera");
        go.SetActive(false);
        go.tag = "MainCamera";
        // Placed at z -10 so that sprites at z 0 lie in front of the camera. An orthographic size
        // of 5.4 shows 10.8 world units of height.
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
        // The bars object has a plain Transform, so Add gives both SpriteRenderer children plain
        // Transforms too.
        bars.barRenderers = new[] { Add<SpriteRenderer>("Top", go.transform), Add<SpriteRenderer>("Bottom", go.transform) };
        bars.colorPerEnvironment = Colours(EnvironmentCount);
        return go;
    }

    // ---- UI ----

    static GameObject MakeUi(Transform managers)
    {
        // Created with a RectTransform so that every panel and popup added under it through Add or
        // Child is a UI object.
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        var manager = canvas.AddComponent<PanelManager>();
        manager.uiCamera = Add<Camera>("UICamera", canvas.transform);
        manager.uiCamera.orthographic = true;

        // The loop casts each index i to PanelID, which assumes the enum's values run 0, 1, 2 and
        // so on without gaps.
        var panels = new Panel[Enum.GetValues(typeof(PanelID)).Length];
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i] = Add<Panel>(((PanelID)i).ToString(), canvas.transform);
            panels[i].id = (PanelID)i;
            // Every panel starts inactive; only MainMenu is switched on below, before the canvas
            // itself wakes.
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
        // Has to come before MakeStoreAndSettings, which receives the controller and looks windows
        // up in it.
        manager.popupController = MakePopups(canvas.transform);
        MakeChallenges(panels);
        MakePencilSelect(panels);
        MakeStoreAndSettings(panels, manager.popupController);
        MakeJackpot(panels);
        MakeScratchie(panels);
        MakeColourIt(panels, managers);
        MakeDrawIn(panels, managers);

        // Added after the panels and popups, so these children come later in the canvas and are
        // drawn on top of them.
        var fader = Add<Fader>("Fader", canvas.transform);
        fader.gameObject.AddComponent<CanvasGroup>();
        Add<BannerPlaceholder>("BannerPlaceholder", canvas.transform);
        return canvas;
    }

    // A screen's own component, filled, and its nav settings.
    static T Screen<T>(Panel panel, NavMenuPanel nav, params string[] skip) where T : Component
    {
        // Fill gives the component blank parts except for the fields named in skip. The nav
        // argument only carries flags: its six show settings are copied onto a real NavMenuPanel
        // on the panel, and null adds none.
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

    static PopupWindowUI MakePopups(Transform parent)
    {
        var go = Child("Popups", parent);
        go.SetActive(false);
        var controller = go.AddComponent<PopupWindowUI>();
        controller.popupPanel = go.AddComponent<PNL_Popups>();
        // seasonUnlockPriceText is left unset here because Bootstrap.Store creates it inside the
        // SeasonUnlock window.
        Fill(controller.popupPanel, "seasonUnlockPriceText");
        controller.popupPanel.rateMe = go.AddComponent<RateMe>();
        var ids = (PopupWindowContainer.PopupIDs[])Enum.GetValues(typeof(PopupWindowContainer.PopupIDs));
        controller.popups = new PopupWindowContainer[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            var window = Child(ids[i].ToString(), go.transform);
            window.SetActive(false);
            // One inactive window per PopupIDs value. Only Default gets a PopupMessageBase, which
            // then gets two button children.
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
        // A non-UI object under the inactive holder, so its components never wake.
        return Child(name, prefabs, false);
    }

    static GameObject Child(string name, Transform parent, bool ui = true)
    {
        // With worldPositionStays false, the object keeps its local position, rotation and scale
        // as made rather than being adjusted to keep its world placement.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        // The child gets a RectTransform only when its parent has one, so UI stays UI and world
        // objects stay plain. A null parent makes a root object with a plain Transform.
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
        // Any instance field, public or not, is found on the target's runtime type. A field name
        // that does not exist makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Gives a component's unset references to plain UI parts blank child objects named after the field.
    static void Fill(Component component, params string[] skip)
    {
        // Walks from the component's own type up to MonoBehaviour. DeclaredOnly reads each level's
        // fields once, including private fields that GetFields would not return for base types,
        // and the fields of MonoBehaviour and its bases are never touched.
        for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Skips fields that Unity would not serialise, fields named in skip and references
                // that are already set. The comparison uses Unity's null check, so a destroyed
                // object counts as unset, and a field that is not a UnityEngine.Object also passes
                // here but matches no case below.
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
                    // A UILocLabelText gets a Text on the same child object before it is added.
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

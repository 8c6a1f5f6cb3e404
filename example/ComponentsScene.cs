// The engine's part for the components that no screen of the game places: the short scene that would
// hold them, built in code with blank art (`--scene components`), and its state for `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class ComponentsScene
{
    /// <summary>
    /// Every object made by Root, in the order made; Load switches them all on at its end, which
    /// also wakes their children, since Child never deactivates anything.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Load()
    {
        Root("App").AddComponent<App>().showFPS = true;
        Root("LocManager").AddComponent<LocManager>();

        var body = Root("Body");
        body.transform.position = new Vector3(6, -1, 0);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<PlayerMovement>();
        var main = Root("Main Camera");
        // The tag is what Unity's Camera.main looks up.
        main.tag = "MainCamera";
        main.transform.position = new Vector3(0, 0, -10);
        Orthographic(main, 5.4f);
        var follow = main.AddComponent<SmoothCamera>();
        follow.target = body.transform;
        follow.fixedY = 1;

        var rig = Root("PinchZoom");
        rig.transform.position = new Vector3(0, 0, -10);
        var zoom = rig.AddComponent<PinchZoom>();
        // childCamera is private, so it goes through Set; Orthographic returns the new camera to
        // store there.
        Set(zoom, "childCamera", Orthographic(Child("Zoom Camera", rig), 20));
        Set(zoom, "panPlane", 1); // LocalXYRelative: drags pan the 2D view
        zoom.SetCameraLimits(new PinchZoom.CameraLimits { left = -20, right = 20, top = -20, bottom = 20 });

        var canvas = Root("Canvas", true);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<ScreenCanvas>();
        canvas.AddComponent<ScreenOrientationChecker>();

        // One item every 5 seconds.
        var strip = Child("Strip", canvas, true).AddComponent<HorizontalLayoutGroup>();
        // Show prints these names in child order, so any reordering of the strip shows up there.
        foreach (var name in new[] { "A", "B", "C" })
            Child(name, strip.gameObject, true);
        var scroller = strip.gameObject.AddComponent<ItemScroller>();
        scroller.layoutGroup = strip;
        scroller.speed = 44;
        scroller.scrollDepth = 220;

        var promo = Child("CrossPromo", canvas, true);
        ((RectTransform)promo.transform).sizeDelta = new Vector2(400, 508);
        // Relative to the canvas centre, since Child keeps local values when parenting.
        promo.transform.localPosition = new Vector3(0, -300, 0);
        var ads = Child("AppicAdsTest", canvas, true).AddComponent<AppicAdsTest>();
        // crossPromo and both buttons are private fields of the test component, so all three go
        // through Set.
        Set(ads, "crossPromo", promo.AddComponent<NativeCrossPromo>());
        Set(ads, "buttonShowNative", Child("ShowNative", ads.gameObject, true).AddComponent<Button>());
        Set(ads, "buttonHideNative", Child("HideNative", ads.gameObject, true).AddComponent<Button>());

        var test = Child("TestLoc", canvas, true).AddComponent<TestLoc>();
        // These label fields are public, so they are assigned directly rather than through Set.
        test.labelGetTest = Child("LabelGet", test.gameObject, true).AddComponent<UILocLabelText>();
        test.labelGetLaterTest = Child("LabelGetLater", test.gameObject, true).AddComponent<UILocLabelText>();

        var share = Root("ShareScreenSet").AddComponent<ShareScreenSet>();
        share.transform.position = new Vector3(0, 0, -10);
        // The share camera has the main camera's size of 5.4 and sits at z -10 with its root.
        share.cam = Orthographic(Child("Share Camera", share.gameObject), 5.4f);

        // Roots wake in list order, so App and LocManager are switched on before the rest.
        foreach (var root in roots)
            root.SetActive(true);
    }

    public static void Show()
    {
        foreach (Camera cam in Engine.FindComponents(typeof(Camera), false))
            Console.WriteLine("camera " + cam.name + ": " + Format(cam.transform.position) + "  size " + Format(cam.orthographicSize));
        foreach (Rigidbody2D body in Engine.FindComponents(typeof(Rigidbody2D), false))
            Console.WriteLine("body " + body.name + ": velocity " + Format(body.velocity));
        foreach (ItemScroller scroller in Engine.FindComponents(typeof(ItemScroller), false))
        {
            // Needs layoutGroup set, as Load does; a scroller without one throws
            // NullReferenceException here.
            var strip = scroller.layoutGroup.transform;
            Console.WriteLine("strip: " + string.Join(" ", Enumerable.Range(0, strip.childCount).Select(i => strip.GetChild(i).name)));
        }
        foreach (NativeCrossPromo promo in Engine.FindComponents(typeof(NativeCrossPromo), false))
        {
            // Where the view goes on the screen, in screen fractions, once shown or turned; the
            // image is on in the editor only.
            float width = Get(promo, "widthFactor");
            Console.WriteLine("cross-promo view: " + (width == 0 ? "not placed" : "placed at " + Format(Get(promo, "x"), Get(promo, "y"))
                + ", " + Format(width) + " x " + Format(Get(promo, "heightFactor")) + " of the screen")
                + ", image " + (promo.GetComponent<Image>().enabled ? "on" : "off"));
        }
        Program.ShowTexts();
    }

    // A screen-space overlay canvas, as the engine keeps it: the size of the screen, centred on it.
    class ScreenCanvas : MonoBehaviour
    {
        /// <summary>
        /// Sizes the canvas at once, so it has the screen's size from the start and not only after
        /// a change.
        /// </summary>
        void Awake()
        {
            OnRectTransformDimensionsChange();
        }

        void OnRectTransformDimensionsChange()
        {
            ((RectTransform)transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
    }

    // Built inactive and switched on at the end, so every Awake sees its references set.
    static GameObject Root(string name, bool ui = false)
    {
        // The RectTransform must be given at creation, where it takes the place of the plain
        // Transform.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // worldPositionStays false keeps the local values as set, so later positions such as the
        // promo's y -300 are relative to the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Camera Orthographic(GameObject go, float size)
    {
        // Returns the camera so callers can store it in a field.
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    // A private serialized field, set as the editor would.
    static void Set(object target, string field, object value)
    {
        // Only non-public instance fields are found; a wrong name leaves f null and SetValue
        // throws NullReferenceException. An enum field takes an int such as 1 through
        // Enum.ToObject; any other value must already have the field's type.
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
    }

    static float Get(object target, string field)
    {
        // The cast unboxes, so the field must hold a float; any other type throws
        // InvalidCastException.
        return (float)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    static string Format(params float[] values)
    {
        // Two decimals in invariant culture: Format(5.4f) gives "5.40", and Format(1.5f, -2f)
        // gives "(1.50, -2.00)".
        string s = string.Join(", ", values.Select(v => v.ToString("0.00", CultureInfo.InvariantCulture)));
        return values.Length > 1 ? "(" + s + ")" : s;
    }

    static string Format(Vector3 v)
    {
        return Format(v.x, v.y, v.z);
    }

    static string Format(Vector2 v)
    {
        return Format(v.x, v.y);
    }
}

// The console host: does the engine's part for the game. It loads the scene through Bootstrap, runs
// frames at 60 per second and turns the commands typed on standard input into input for the game.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AppicPlay;
using DWTD4;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame is 1/60 s; every Step and RunSeconds call here uses it.
    /// </summary>
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// Commands that act step five frames afterwards, so their effects land before the next
    /// command; wait, ads, show, quit and unknown commands return before that.
    /// </summary>
    const int FramesAfterCommand = 5;
    /// <summary>
    /// Set from --scene; it chooses both the loader in Main and which Show the show command runs.
    /// </summary>
    static bool componentsScene;

    public static void Main(string[] args)
    {
        string data = "data";
        // Stops one short of the end so args[i + 1] always exists; a flag given last is ignored,
        // and a later repeat of a flag wins.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data")
                data = args[i + 1];
            if (args[i] == "--scene")
                componentsScene = args[i + 1] == "components";
        }

        Engine.Reset();
        // GetFullPath makes the data folder absolute against the current directory.
        Engine.SetPersistentDataPath(System.IO.Path.GetFullPath(data));
        if (componentsScene)
            ComponentsScene.Load();
        else
            Bootstrap.Load();
        // Two seconds at 1/60 s a frame let the scene start before the first command is read.
        Engine.RunSeconds(2f, FrameTime);

        string line;
        // Stops at the end of input or once a quit has been asked for; blank lines and lines
        // starting with # are skipped.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            try
            {
                // RemoveEmptyEntries lets words be separated by several spaces.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // A failing command prints "! " and its message, and the loop goes on; methods
                // called through reflection wrap their exception in TargetInvocationException, so
                // the inner one is printed instead.
                Console.WriteLine("! " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
        Engine.Quit();
    }

    static void Run(string[] words)
    {
        // words always has an entry, because blank lines never reach Run.
        switch (words[0])
        {
            case "click":
                Click(words);
                break;
            case "down":
                // The pointer-over-UI flag is worked out before the press, from the screens shown
                // at that moment.
                Engine.SetPointerOverUI(OverUI());
                Engine.SetMouse(Number(words[1]), Number(words[2]), true);
                break;
            case "move":
                Engine.SetPointerOverUI(OverUI());
                Engine.SetMouse(Number(words[1]), Number(words[2]));
                break;
            case "up":
                // Only releases the button; the pointer stays where it was.
                Engine.SetMouseButton(false);
                break;
            case "key":
                var key = Key(words[1]);
                // The key is held for exactly one frame and then released, and the usual five
                // frames follow.
                Engine.SetKey(key, true);
                Engine.Step(FrameTime);
                Engine.SetKey(key, false);
                break;
            case "hold":
            case "release":
                // hold keeps the key down across later commands until a release.
                Engine.SetKey(Key(words[1]), words[0] == "hold");
                break;
            case "touches":
                // The first finger is also mouse button 0, as on a phone.
                var fingers = Enumerable.Range(0, (words.Length - 1) / 2).Select(i => new Vector2(Number(words[1 + 2 * i]), Number(words[2 + 2 * i]))).ToArray();
                Engine.SetTouches(fingers.Length > 0 ? fingers : null);
                if (fingers.Length > 0)
                    Engine.SetMouse(fingers[0].x, fingers[0].y, true);
                else
                    Engine.SetMouseButton(false);
                break;
            case "screen":
                Engine.SetScreenSize(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "button":
                // The button is found before the tap, so a missing name throws before any input;
                // onClick is then called directly, not through a hit test.
                var button = Find<Button>(words[1]);
                Tap();
                button.onClick.Invoke();
                break;
            case "touch":
                // The third number is optional and defaults to 0.
                Engine.ReportContact(Find<Collider2D>(words[1]), Find<Collider2D>(words[2]), words.Length > 3 ? Number(words[3]) : 0f);
                break;
            case "block":
                Engine.HoldBody(Find<Rigidbody2D>(words[1]), words[2] == "on");
                break;
            case "remote":
                Engine.RaiseRemoteSettingsUpdated();
                break;
            case "wait":
                // Runs the given seconds and returns, so no extra five frames follow.
                Engine.RunSeconds(Number(words[1]), FrameTime);
                return;
            case "focus":
                Engine.SendFocus(words[1] == "on");
                break;
            case "ads":
                // The name is case-insensitive; it sets the result for the next ad and steps no
                // frames.
                APSDKHost.NextAdResult = (AdResult)Enum.Parse(typeof(AdResult), words[1], true);
                return;
            case "show":
                if (componentsScene)
                    ComponentsScene.Show();
                else
                    Show();
                return;
            case "quit":
                Engine.Quit();
                return;
            default:
                Console.WriteLine("! unknown command: " + words[0]);
                return;
        }
        for (int i = 0; i < FramesAfterCommand; i++)
            Engine.Step(FrameTime);
    }

    static KeyCode Key(string name)
    {
        // Case-insensitive, so "space" and "Space" both parse.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static float Number(string s)
    {
        // Invariant culture, so "1.5" parses the same whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // A screen other than the HUD and its overlays, or a popup, covers the level.
    static bool OverUI()
    {
        var manager = PanelManager.Instance;
        // With no panel manager, as in the components scene, nothing covers the level.
        if (!manager)
            return false;
        var level = new[] { PanelID.HUD, PanelID.Nav, PanelID.Currency };
        return manager.popupController.isActiveAndEnabled
            || Enumerable.Range(0, manager.panels.Length).Any(i => manager.panels[i] && manager.panels[i].gameObject.activeSelf && !level.Contains((PanelID)i));
    }

    // A finger taps the screen's bottom-left corner, on UI and off every play area.
    static void Tap()
    {
        Engine.SetPointerOverUI(true);
        Engine.SetMouse(0, 0, true);
        // The finger stays down for 0.15 s before it is lifted.
        Engine.RunSeconds(0.15f, FrameTime);
        Engine.SetMouseButton(false);
    }

    // click Type[N].Method args: a button's onClick on the N-th active, enabled component of that
    // type (else an inactive one in the scene), after a tap; a static method needs no component.
    static void Click(string[] words)
    {
        string target = words[1];
        // The last dot splits type from method, so a dotted full type name works: "A.B[1].M" gives
        // type "A.B", index 1 and method "M". A target with no dot throws, and the loop reports
        // it.
        int dot = target.LastIndexOf('.');
        string typePart = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        int bracket = typePart.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(typePart.Substring(bracket + 1, typePart.IndexOf(']') - bracket - 1));
            typePart = typePart.Substring(0, bracket);
        }
        Type type = FindType(typePart);
        string[] args = words.Skip(2).ToArray();
        // Takes the first public method with that name whose required parameters are no more than
        // the given words and whose total is at least as many; with no match, First throws.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        var parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        Component component = null;
        if (!method.IsStatic)
        {
            // Components that are not Behaviours have no enabled flag, so they count whatever
            // their state.
            var components = Engine.FindComponents(type, false).Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToList();
            if (components.Count == 0)
                components = Engine.FindComponents(type, true).Where(c => Root(c.transform).gameObject.activeSelf).ToList();
            if (index >= components.Count)
                throw new Exception("no " + typePart + "[" + index + "]");
            component = components[index];
        }
        Tap();
        object result = method.Invoke(component, values);
        if (method.ReturnType != typeof(void))
            Console.WriteLine("= " + (result is Texture t ? t.width + " x " + t.height : result));
    }

    static Transform Root(Transform t)
    {
        // Walks up the parents until one has none.
        return t.parent ? Root(t.parent) : t;
    }

    static object Convert(string value, Type type)
    {
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        // Other types go through ChangeType, for example "3" to int or "true" to bool.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static Type FindType(string name)
    {
        // The game's assembly is searched before UnityEngine's, by simple or full name; the first
        // match wins.
        foreach (Assembly asm in new[] { typeof(Game).Assembly, typeof(GameObject).Assembly })
        {
            Type t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null)
                return t;
        }
        throw new Exception("no type " + name);
    }

    static string BaseName(string name)
    {
        // Repeats for nested clones, so "Coin (Clone)(Clone)" becomes "Coin"; TrimEnd drops the
        // space left before each suffix.
        while (name.EndsWith("(Clone)"))
            name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
        return name;
    }

    static T Find<T>(string name) where T : Component
    {
        // The first object active in the hierarchy with that base name that also has a T; an
        // object with the same name but no T is passed over.
        var go = Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && BaseName(g.name) == name && g.GetComponent<T>() != null);
        if (go == null)
            throw new Exception("no active object " + name + " with a " + typeof(T).Name);
        return go.GetComponent<T>();
    }

    static void Show()
    {
        // Needs PanelManager.Instance, which is why the components scene has its own Show.
        var panels = PanelManager.Instance.panels;
        var screens = Enumerable.Range(0, panels.Length).Where(i => panels[i] && panels[i].gameObject.activeSelf).Select(i => ((PanelID)i).ToString());
        Console.WriteLine("screens: " + string.Join(", ", screens));
        var popups = PanelManager.Instance.popupController;
        // Popups are listed only while their controller is active.
        var shown = popups.isActiveAndEnabled ? popups.popups.Where(p => p.gameObject.activeSelf).Select(p => p.id.ToString()) : Enumerable.Empty<string>();
        Console.WriteLine("popup: " + (shown.Any() ? string.Join(", ", shown) : "none"));
        Console.WriteLine("coins: " + Game.TotalCoins + "  hints: " + Game.HintsAvailable + "  stars: " + Game.TotalStars);
        Console.WriteLine("season: " + Game.CurrentSeasonIndex + "  sketchbook: " + Game.Inst.CurrentSketchbookIndex + "  level: " + Game.Inst.CurrentLevelIndex
            + (Game.IsInDailyChallenge ? " (daily challenge)" : ""));
        Console.WriteLine("lead left: " + Game.LeadLeft.ToString("0.00", CultureInfo.InvariantCulture) + "  drawn lines: " + DrawingManager.Inst.LineInstances.Count
            + "  deaths: " + Game.levelDeaths);
        Console.WriteLine("sound: SFX " + AudioController.GetCategoryVolume("SFX") + "  Music " + AudioController.GetCategoryVolume("Music")
            + (AudioController.Paused ? "  (paused)" : "") + (AdManager.AdActive ? "  ad active" : ""));
        foreach (var slider in Engine.FindComponents(typeof(Slider), false).Cast<Slider>())
            Console.WriteLine("  [" + Path(slider.transform) + "] = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        ShowTexts();
    }

    // The text of every active Text and the labels drawn on screen.
    public static void ShowTexts()
    {
        foreach (var text in Engine.FindComponents(typeof(Text), false).Cast<Text>())
        {
            // Disabled or empty Text is skipped; line breaks print as " / ".
            if (text.enabled && !string.IsNullOrEmpty(text.text))
                Console.WriteLine("  " + Path(text.transform) + ": " + text.text.Replace("\n", " / "));
        }
        foreach (string label in Engine.GuiLabels)
            Console.WriteLine("  (on screen) " + label.Replace("\n", " / "));
    }

    static string Path(Transform t)
    {
        // A root-first path with clone suffixes removed, for example "Canvas/Strip/A".
        return t.parent ? Path(t.parent) + "/" + BaseName(t.name) : BaseName(t.name);
    }
}

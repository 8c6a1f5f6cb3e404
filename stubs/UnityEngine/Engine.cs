// Stand-in host calls for the Unity engine (core part of the Engine class): the scene registry,
// the frame loop with lifecycle messages and coroutines, deferred destruction, input, screen, data
// folder, resources, application events and the fresh-launch reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Kept across Reset (skipped by it): objects of an earlier launch count as destroyed.
        internal static class Launches
        {
            internal static int Count;
        }

        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
        }

        internal static List<Transform> roots = new List<Transform>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static GameObject validateRoot;

        /// <summary>Set by Application.Quit and Engine.Quit: the host loop should end.</summary>
        public static bool QuitRequested;

        /// <summary>URLs the game asked to open, in order.</summary>
        public static List<string> OpenedUrls { get; private set; } = new List<string>();

        // ---- Frames ----

        /// <summary>One frame of dt seconds (unscaled).</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDelta = dt;
            Time.unscaledNow += dt;
            Time.delta = dt * Time.timeScale;
            Time.now += Time.delta;
            RunStarts();
            // The player has focus from its launch: the first frame tells the scene so.
            if (Time.frameCount == 1)
                SendToRunning("OnApplicationFocus", true);
            // Fixed steps here catch up on all the game time that has passed, with no limit per
            // frame. Unity stops adding fixed steps once a frame has covered
            // Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0 && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    ForEachRunning(m => m.FixedUpdate);
                    try
                    {
                        Physics2D.Step(Time.fixedDeltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            ForEachRunning(m => m.Update);
            RunCoroutines(Coroutine.Wait.Frame);
            ForEachRunning(m => m.LateUpdate);
            // OnGUI is called once per frame here. Unity usually calls it several times per frame,
            // once for each GUI event, such as a layout pass, a repaint pass and input events.
            ForEachRunning(m => m.OnGUI);
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            Input.EndFrame();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Frames of dt (default 1/60 s) until the given seconds have passed.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < frames; i++)
                Step(dt);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (b.started || !b.enableCalled || b.destroyed)
                        continue;
                    b.started = true;
                    any = true;
                    Call(b, MessagesOf(b).Start, null);
                }
                if (!any)
                    return;
            }
        }

        static void ForEachRunning(Func<Messages, MethodInfo> message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && b.enableCalled && !b.destroyed)
                {
                    MethodInfo m = message(MessagesOf(b));
                    if (m != null)
                        Call(b, m, null);
                }
            }
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 10 && pendingDestroys.Count > 0; round++)
            {
                List<Object> due = new List<Object>();
                pendingDestroys.RemoveAll(p =>
                {
                    if (p.at > Time.now + 1e-6)
                        return false;
                    due.Add(p.obj);
                    return true;
                });
                if (due.Count == 0)
                    return;
                foreach (Object o in due)
                    DestroyNow(o);
            }
        }

        // ---- Messages ----

        internal static Messages MessagesOf(Behaviour b)
        {
            return b.messages ??= MessagesOf(b.GetType());
        }

        static Messages MessagesOf(Type t)
        {
            if (!messageCache.TryGetValue(t, out Messages m))
            {
                m = new Messages
                {
                    Awake = FindMethod(t, "Awake"),
                    OnEnable = FindMethod(t, "OnEnable"),
                    Start = FindMethod(t, "Start"),
                    Update = FindMethod(t, "Update"),
                    FixedUpdate = FindMethod(t, "FixedUpdate"),
                    LateUpdate = FindMethod(t, "LateUpdate"),
                    OnGUI = FindMethod(t, "OnGUI"),
                    OnDisable = FindMethod(t, "OnDisable"),
                    OnDestroy = FindMethod(t, "OnDestroy"),
                };
                messageCache[t] = m;
            }
            return m;
        }

        // The engine finds messages by name at any access level, the most derived first.
        static MethodInfo FindMethod(Type type, string name, int maxParameters = 0)
        {
            if (methodCache.TryGetValue((type, name, maxParameters), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxParameters && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            methodCache[(type, name, maxParameters)] = found;
            return found;
        }

        // Calls the message if the target has it; exceptions are logged, as the engine does.
        internal static bool SendMessageTo(Object target, string name, object value = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m == null)
                return false;
            Call(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        static void Call(Object target, MethodInfo m, object[] args)
        {
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- Lifecycle ----

        // The component's object is active in the hierarchy: Awake once, then OnEnable if enabled.
        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, MessagesOf(b).Awake, null);
            }
            if (b.enabledFlag && !b.enableCalled && !b.destroyed && b.go.activeInHierarchyFlag)
            {
                b.enableCalled = true;
                Call(b, MessagesOf(b).OnEnable, null);
            }
        }

        // OnDisable if it had OnEnable; an object going inactive also stops its coroutines.
        internal static void Deactivate(Component c, bool objectInactive)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, MessagesOf(b).OnDisable, null);
            }
            if (objectInactive && c is MonoBehaviour mb)
                StopCoroutines(mb);
        }

        // After SetActive or SetParent: recompute activeInHierarchy below the object and run the
        // messages of what changed, parents first.
        internal static void RefreshActive(GameObject go)
        {
            Transform parent = go.transform.parentTransform;
            List<GameObject> changed = new List<GameObject>();
            MarkActive(go, parent is null || parent.go.activeInHierarchyFlag, changed);
            foreach (GameObject g in changed)
            {
                if (g.destroyed)
                    continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchyFlag)
                        Activate(c);
                    else
                        Deactivate(c, true);
                }
            }
        }

        static void MarkActive(GameObject g, bool parentActive, List<GameObject> changed)
        {
            bool active = parentActive && g.activeSelfFlag;
            if (active == g.activeInHierarchyFlag)
                return;
            g.activeInHierarchyFlag = active;
            changed.Add(g);
            foreach (Transform child in g.transform.children)
                MarkActive(child.go, active, changed);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o) || o.dying)
                return;
            if (o is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go.transform, all);
                foreach (GameObject g in all)
                    g.dying = true;
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                        Deactivate(c, true);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken)
                            Call(b, MessagesOf(b).OnDestroy, null);
                    }
                }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    g.activeInHierarchyFlag = false;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                }
                go.transform.Siblings.Remove(go.transform);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                c.dying = true;
                Deactivate(c, true);
                if (c is Behaviour b && b.awoken)
                    Call(b, MessagesOf(b).OnDestroy, null);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
            }
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            if (co.done)
                return;
            if (!more)
            {
                co.done = true;
                // Whoever waits for this one goes on at once.
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (!waiting.done && waiting.wait == Coroutine.Wait.Routine && waiting.waitingFor == co)
                        Resume(waiting);
                }
                return;
            }
            co.frame = Time.frameCount;
            co.wait = Coroutine.Wait.Frame;
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Seconds;
                    co.until = (Time.inFixedStep ? Time.fixedNow : Time.now) + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.wait = Coroutine.Wait.Realtime;
                    co.until = Time.unscaledNow + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.Wait.EndOfFrame;
                    break;
                case Coroutine other:
                    WaitFor(co, other);
                    break;
                case IEnumerator nested:
                    WaitFor(co, StartCoroutine(co.owner, nested));
                    break;
            }
        }

        static void WaitFor(Coroutine co, Coroutine other)
        {
            if (other.done)
                return;
            co.wait = Coroutine.Wait.Routine;
            co.waitingFor = other;
        }

        static void RunCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (!co.owner)
                {
                    co.done = true;
                    continue;
                }
                bool later = co.frame < Time.frameCount;
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Seconds:
                        ready = phase == Coroutine.Wait.Frame && later && Time.now + 1e-6 >= co.until;
                        break;
                    case Coroutine.Wait.Realtime:
                        ready = phase == Coroutine.Wait.Frame && later && Time.unscaledNow + 1e-6 >= co.until;
                        break;
                    case Coroutine.Wait.EndOfFrame:
                        ready = phase == co.wait;
                        break;
                    case Coroutine.Wait.Routine:
                        ready = phase == Coroutine.Wait.Frame && co.waitingFor.done;
                        break;
                    default:
                        ready = phase == Coroutine.Wait.Frame && later;
                        break;
                }
                if (ready)
                    Resume(co);
            }
        }

        // ---- Scene queries ----

        /// <summary>Every object, roots in order, each followed by its children depth-first.</summary>
        public static List<GameObject> AllGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform root in roots.ToArray())
                Collect(root, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.go);
            foreach (Transform child in t.children)
                Collect(child, list);
        }

        /// <summary>Components of a type in hierarchy order (only on active objects unless asked).</summary>
        public static List<Component> FindComponents(Type type, bool includeInactive)
        {
            // The list comes in hierarchy order here. Unity's find calls, such as
            // Object.FindObjectsOfType, promise no order for their results.
            List<Component> list = new List<Component>();
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchyFlag)
                    continue;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        list.Add(c);
                }
            }
            return list;
        }

        // Active for GetComponent(s)InChildren/InParent; while OnValidate runs over a hierarchy, its
        // root counts as the top (the editor validates a prefab on its own).
        internal static bool ActiveForSearch(GameObject go)
        {
            if (validateRoot is not null)
            {
                for (Transform t = go.transform; t is not null; t = t.parentTransform)
                {
                    if (!t.go.activeSelfFlag)
                        break;
                    if (ReferenceEquals(t.go, validateRoot))
                        return true;
                }
            }
            return go.activeInHierarchyFlag;
        }

        /// <summary>OnValidate over a hierarchy, as the editor does when the asset is saved.</summary>
        public static void Validate(GameObject root)
        {
            GameObject previous = validateRoot;
            validateRoot = root;
            try
            {
                List<GameObject> all = new List<GameObject>();
                Collect(root.transform, all);
                foreach (GameObject go in all)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour)
                            SendMessageTo(c, "OnValidate");
                    }
                }
            }
            finally
            {
                validateRoot = previous;
            }
        }

        // ---- Host input and environment ----

        public static void SetMouse(float x, float y)
        {
            Input.mouse = new Vector3(x, y, 0);
        }

        /// <summary>Moves the pointer and presses or releases mouse button 0 (the first touch).</summary>
        public static void SetMouse(float x, float y, bool pressed)
        {
            SetMouse(x, y);
            SetMouseButton(pressed);
        }

        public static void SetMouseButton(bool pressed)
        {
            if (pressed && !Input.held)
                Input.down = true;
            if (!pressed && Input.held)
                Input.up = true;
            Input.held = pressed;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && Input.keys.Add(key))
                Input.keysDown.Add(key);
            if (!pressed)
                Input.keys.Remove(key);
        }

        /// <summary>Fingers on the screen; null gives the mouse back the first touch.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Input.touches = positions;
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enableCalled && b.transform is RectTransform)
                    SendMessageTo(b, "OnRectTransformDimensionsChange");
            }
        }

        public static void SetPersistentDataPath(string dir)
        {
            System.IO.Directory.CreateDirectory(dir);
            Application.persistentDataPath = dir;
            PlayerPrefs.Unload();
        }

        public static void SetEditor(bool isEditor)
        {
            Application.isEditor = isEditor;
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.registered[path] = asset;
        }

        public static void SendFocus(bool focus)
        {
            Application.isFocused = focus;
            SendToRunning("OnApplicationFocus", focus);
        }

        public static void SendPause(bool pause)
        {
            SendToRunning("OnApplicationPause", pause);
        }

        static void SendToRunning(string message, object value)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enableCalled && !b.destroyed)
                    SendMessageTo(b, message, value);
            }
        }

        /// <summary>The player leaves: PlayerPrefs are saved and the host loop should end.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // ---- Fresh launch ----

        /// <summary>
        /// A fresh launch: every object of the old one counts as destroyed (no messages), and, as the
        /// engine's domain reload does, the static fields of the game's and the stand-ins' types go
        /// back to their initial values (zeroed, then the static initializers run again).
        /// </summary>
        public static void Reset()
        {
            Launches.Count++;
            List<Type> types = new List<Type>();
            HashSet<Type> seen = new HashSet<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                string name = asm.GetName().Name;
                if (name != "Game" && name != "UnityStubs")
                    continue;
                foreach (Type t in LoadableTypes(asm))
                    AddResettable(t, types, seen);
            }
            // The stand-in engine first, so that static initializers of the others find it working.
            types = types.OrderBy(t => t == typeof(Engine) ? 0 : t.Assembly == typeof(Engine).Assembly ? 1 : 2).ToList();
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly)
                        continue;
                    try
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Reset: " + t + "." + f.Name + ": " + e.Message);
                    }
                }
            }
            foreach (Type t in types)
            {
                if (t.TypeInitializer == null)
                    continue;
                DynamicMethod dm = new DynamicMethod("Reinit", null, Type.EmptyTypes, typeof(Engine).Module, true);
                ILGenerator il = dm.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                try
                {
                    ((Action)dm.CreateDelegate(typeof(Action)))();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Reset: static initializer of " + t + ": " + e.Message);
                }
            }
        }

        static IEnumerable<Type> LoadableTypes(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // Open generic types hold no statics; their closed forms used as bases or field types do.
        static void AddResettable(Type t, List<Type> types, HashSet<Type> seen)
        {
            if (t == null || t == typeof(Launches) || !seen.Add(t))
                return;
            string asm = t.Assembly.GetName().Name;
            if (asm != "Game" && asm != "UnityStubs")
                return;
            if (!t.ContainsGenericParameters && !t.IsInterface)
                types.Add(t);
            AddResettable(t.BaseType, types, seen);
            if (t.ContainsGenericParameters)
                return;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.FieldType.IsGenericType && !f.FieldType.ContainsGenericParameters)
                    AddResettable(f.FieldType, types, seen);
            }
        }
    }
}

// Stand-in for the Unity engine's GameObject: components, tag, layer, active state, the finders and
// SendMessage. Lifecycle messages run through Engine (Awake/OnEnable at once when active).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool activeInHierarchyFlag;

        public GameObject(string name) : this(name, true, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        // A new object is an active root; clones are linked in by the cloner instead.
        internal GameObject(string name, bool register, bool rect)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            transform = t;
            if (register)
            {
                Engine.roots.Add(t);
                activeInHierarchyFlag = true;
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept as the tag here, while Unity's setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
        /// for anything else.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeInHierarchyFlag;

        public bool CompareTag(string tag)
        {
            // The tag is only compared as a string here, while Unity also reports an error when
            // the tag asked about is not defined in the project.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            activeSelfFlag = value;
            Engine.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
                return componentType == typeof(RectTransform) ? MakeRectTransform() : transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            ObjectCloner.ApplyDefaults(c);
            if (c is Behaviour b)
                Engine.behaviours.Add(b);
            if (activeInHierarchyFlag)
                Engine.Activate(c);
            return c;
        }

        // Adding a RectTransform turns the object's Transform into one, as UI objects have.
        RectTransform MakeRectTransform()
        {
            if (transform is RectTransform r)
                return r;
            Transform old = transform;
            RectTransform rt = new RectTransform();
            rt.go = this;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentTransform = old.parentTransform;
            rt.children = old.children;
            foreach (Transform child in rt.children)
                child.parentTransform = rt;
            List<Transform> siblings = old.Siblings;
            siblings[siblings.IndexOf(old)] = rt;
            components[0] = rt;
            transform = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !Engine.ActiveForSearch(t.go))
                return;
            foreach (Component c in t.go.components)
            {
                if (c is T found)
                    list.Add(found);
            }
            foreach (Transform child in t.children)
                Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t is not null; t = t.parentTransform)
            {
                if (!includeInactive && !Engine.ActiveForSearch(t.go))
                    continue;
                T found = t.go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // By name among active objects; "a/b" names a path of parents.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchyFlag || go.name != path[path.Length - 1])
                    continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                while (i > 0 && t.parentTransform is not null && t.parentTransform.go.name == path[i - 1])
                {
                    t = t.parentTransform;
                    i--;
                }
                if (i == 0 && (!name.StartsWith("/") || t.parentTransform is null))
                    return go;
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // Every Behaviour of an active object gets it, disabled ones too, as in the engine.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchyFlag)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is Behaviour && !c.destroyed)
                        received |= Engine.SendMessageTo(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

// Stand-in for the Unity engine's Object (no native side): names, identity, the engine's null
// semantics (a destroyed object equals null and is false), Instantiate, Destroy and the finders.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        internal int instanceId;
        internal int launch;
        internal bool destroyed;
        internal bool dying;

        public Object()
        {
            instanceId = ++nextId;
            launch = Engine.Launches.Count;
        }

        public virtual string name { get; set; } = "";

        // Objects of an earlier launch (before Engine.Reset) count as destroyed.
        internal static bool Dead(Object o)
        {
            return o is null || o.destroyed || o.launch != Engine.Launches.Count;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = Dead(a), bDead = Dead(b);
            if (aDead || bDead)
                return aDead && bDead;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && Dead(this);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (Dead(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component c = original as Component;
            return ObjectCloner.CloneHierarchy(c is null ? (GameObject)original : c.gameObject, parent, worldStays, c);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays);
        }

        // Deferred to the end of the frame (after t seconds of game time).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Dead(obj))
                Engine.pendingDestroys.Add((obj, Time.now + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        // There is only one scene, which never unloads.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.FindComponents(typeof(T), false))
                return (T)(Object)c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindComponents(typeof(T), false).ConvertAll(c => (T)(Object)c).ToArray();
        }
    }
}

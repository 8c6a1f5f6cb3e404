// Stand-in helper with no engine counterpart: what the engine's serializer does for Instantiate and
// for new components. Game types copy their serialized fields (public or [SerializeField], not
// [NonSerialized], static or readonly); stand-in types copy all their fields. References to objects
// inside the cloned hierarchy go to the clones, others are kept; arrays, lists and plain
// serializable objects are copied by value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const int MaxDepth = 10;
        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject)
        };

        static bool IsStub(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static bool IsFramework(Type t)
        {
            return t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializableType(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.IsArray)
                return !inCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (IsList(t))
                return !inCollection && IsSerializableType(t.GetGenericArguments()[0], true);
            if (IsFramework(t) || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters)
                return false;
            return IsStub(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !coreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (IsStub(t) || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, false))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                if (TryCopy(f.GetValue(source), map, depth, out object value))
                    f.SetValue(target, value);
            }
        }

        // False: the value is not copied (the target keeps what its constructor gave).
        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null)
                return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object clone))
                    result = clone;
                return true;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return true;
            if (value is Delegate d)
            {
                result = Rebind(d, map);
                return true;
            }
            if (depth > MaxDepth)
                return false;
            if (value is Array array)
            {
                Type e = t.GetElementType();
                if (e.IsPrimitive || e.IsEnum || e == typeof(string) || e.IsValueType && IsStub(e))
                {
                    result = array.Clone();
                    return true;
                }
                Array copy = Array.CreateInstance(e, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object item))
                        copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(TryCopy(item, map, depth + 1, out object c) ? c : item);
                result = copy;
                return true;
            }
            if (value is IDictionary dict && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry entry in dict)
                {
                    TryCopy(entry.Key, map, depth + 1, out object key);
                    copy[key ?? entry.Key] = TryCopy(entry.Value, map, depth + 1, out object v) ? v : entry.Value;
                }
                result = copy;
                return true;
            }
            if (t.IsValueType)
            {
                // GetValue gave a boxed copy of the struct; a game struct may hold references.
                if (!IsStub(t) && !IsFramework(t))
                    CopyFields(value, value, map, depth + 1);
                return true;
            }
            if (IsFramework(t))
                return false;
            object plain = New(t);
            CopyFields(value, plain, map, depth + 1);
            result = plain;
            return true;
        }

        // A listener on an object inside the cloned hierarchy now calls the clone.
        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (!part.Method.IsStatic && part.Target is Object target && map.TryGetValue(target, out Object clone))
                    p = Delegate.CreateDelegate(part.GetType(), clone, part.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Plain objects the serializer makes for an empty field.
        static bool IsPlainClass(Type t)
        {
            if (!t.IsClass || t.IsArray || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !IsSerializableType(t, false))
                return false;
            return !IsStub(t) || t.GetConstructor(Type.EmptyTypes) != null;
        }

        // Serialized fields of game types as the serializer leaves them: no null arrays, lists,
        // strings or plain serializable objects.
        internal static void ApplyDefaults(object obj, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (IsStub(f.DeclaringType))
                    continue;
                Type ft = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (ft == typeof(string))
                        f.SetValue(obj, "");
                    else if (ft.IsArray)
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft))
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (IsPlainClass(ft))
                    {
                        object plain = New(ft);
                        if (!IsStub(ft))
                            ApplyDefaults(plain, depth + 1);
                        f.SetValue(obj, plain);
                    }
                }
                else if (!IsStub(ft) && (IsPlainClass(ft) || ft.IsValueType && !IsFramework(ft) && !ft.IsPrimitive && !ft.IsEnum))
                {
                    ApplyDefaults(value, depth + 1);
                    if (ft.IsValueType)
                        f.SetValue(obj, value);
                }
                else if (value is IList items && !(value is Array a && a.GetType().GetElementType().IsValueType))
                {
                    foreach (object item in items)
                    {
                        if (item != null && !(item is Object) && IsPlainClass(item.GetType()) && !IsStub(item.GetType()))
                            ApplyDefaults(item, depth + 1);
                    }
                }
            }
        }

        internal static Object CloneHierarchy(GameObject original, Transform parent, bool worldStays, Component wanted)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(GameObject from, GameObject to)> objects = new List<(GameObject, GameObject)>();
            GameObject root = CloneTree(original.transform, null, map, objects);
            root.name = original.name + " (Clone)";
            List<(Component from, Component to)> components = new List<(Component, Component)>();
            foreach ((GameObject from, GameObject to) in objects)
            {
                foreach (Component c in from.components)
                {
                    if (c is Transform || c.destroyed)
                        continue;
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = to;
                    to.components.Add(copy);
                    map[c] = copy;
                    components.Add((c, copy));
                    if (copy is Behaviour b)
                    {
                        b.enabledFlag = ((Behaviour)c).enabledFlag;
                        Engine.behaviours.Add(b);
                    }
                }
            }
            foreach ((Component from, Component to) in components)
            {
                CopyFields(from, to, map);
                ApplyDefaults(to);
            }
            Transform t = root.transform, source = original.transform;
            if (Object.Dead(parent))
                parent = null;
            t.parentTransform = parent;
            t.Siblings.Add(t);
            if (parent is null || worldStays)
            {
                t.position = source.position;
                t.rotation = source.rotation;
            }
            Engine.RefreshActive(root);
            return wanted is null ? root : map[wanted];
        }

        static GameObject CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> objects)
        {
            GameObject from = source.go;
            GameObject to = new GameObject(from.name, false, source is RectTransform);
            to.tag = from.tag;
            to.layer = from.layer;
            to.activeSelfFlag = from.activeSelfFlag;
            Transform t = to.transform;
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            if (source is RectTransform sr)
                ((RectTransform)t).sizeDelta = sr.sizeDelta;
            map[from] = to;
            map[source] = t;
            objects.Add((from, to));
            if (parent is not null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Transform child in source.children)
                CloneTree(child, t, map, objects);
            return to;
        }
    }
}

// Stand-in for the Unity engine's ScriptableObject: a data asset made with CreateInstance.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Instances come from Activator with non-public constructors allowed, then receive Awake and
    /// OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.ApplyDefaults(so);
            Engine.SendMessageTo(so, "Awake");
            Engine.SendMessageTo(so, "OnEnable");
            return so;
        }
    }
}

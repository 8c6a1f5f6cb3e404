// Stand-in for the Unity engine's PersistentCall: a listener saved with a UnityEvent, with its arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        public Delegate method;
        public object[] arguments;
    }
}

// Stand-in for the Unity engine's UnityEvent: calls its runtime listeners in the order they were added.
// Listeners are not serialized, so a cloned component starts with none, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> calls;

        private List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.RemoveAll(c => c == call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
            {
                if (AllowInvoke(call))
                {
                    call();
                }
            }
        }

        /// <summary>A listener on a destroyed engine object is skipped, as the engine does.</summary>
        internal static bool AllowInvoke(Delegate call)
        {
            return !(call.Target is Object target) || target != null;
        }
    }
}

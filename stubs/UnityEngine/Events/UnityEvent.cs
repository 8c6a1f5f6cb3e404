// Stand-in for the Unity engine's UnityEvent: calls its persistent listeners (saved with it by the
// editor, copied with it), then its runtime ones, in the order they were added. Runtime listeners are
// not serialized, so a cloned component starts with none of them, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> calls;
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        private List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.RemoveAll(c => c == call);
        }

        internal void AddPersistentCall(Delegate call, object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { method = call, arguments = arguments });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (AllowInvoke(call.method))
                {
                    call.method.DynamicInvoke(call.arguments);
                }
            }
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

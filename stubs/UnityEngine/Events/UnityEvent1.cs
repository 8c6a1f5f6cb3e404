// Stand-in for the Unity engine's UnityEvent<T0>: calls its runtime listeners with the argument.
// Listeners are not serialized, so a cloned component starts with none, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> calls;

        private List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Calls.RemoveAll(c => c == call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                if (UnityEvent.AllowInvoke(call))
                {
                    call(arg0);
                }
            }
        }
    }
}

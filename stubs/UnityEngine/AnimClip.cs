// Stand-in helper with no engine counterpart: one animator state as the host describes it (state
// name, length in seconds, looping, and the events with their times). See Engine.SetAnimatorClips.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct AnimClip
    {
        public string state;
        public float length;
        public bool loop;
        public AnimEvent[] events;

        public AnimClip(string state, float length, params AnimEvent[] events)
        {
            this.state = state;
            this.length = length;
            loop = false;
            this.events = events ?? new AnimEvent[0];
        }
    }

    // An animation event: at `time` seconds into the state, SendMessage(method[, arg]).
    [Serializable]
    public struct AnimEvent
    {
        public float time;
        public string method;
        public object arg;

        public AnimEvent(float time, string method, object arg = null)
        {
            this.time = time;
            this.method = method;
            this.arg = arg;
        }
    }
}

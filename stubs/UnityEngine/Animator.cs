// Stand-in for the Unity engine's Animator (no curves, no state machine): its states and their
// events come from the host (Engine.SetAnimatorClips); a played state advances with scaled time and
// fires its events at their times by SendMessage to this object.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] internal AnimClip[] clips = new AnimClip[0];
        [SerializeField] internal string defaultState;

        string state;
        int clipIndex = -1;
        float time;
        bool fresh;

        // Like the engine's, an animator that is off ignores this (it starts over when enabled).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (isActiveAndEnabled)
                Enter(stateName, normalizedTime);
        }

        void Enter(string stateName, float normalizedTime)
        {
            // Without a time the state starts from the beginning, unless it is the one playing.
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == state)
                    return;
                normalizedTime = 0;
            }
            state = stateName;
            clipIndex = Array.FindIndex(clips, c => c.state == stateName);
            time = clipIndex >= 0 ? normalizedTime * clips[clipIndex].length : 0;
            fresh = true;
        }

        // Triggers are taken as "go to the state of this name".
        public void SetTrigger(string name)
        {
            Play(name, 0, 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = clipIndex >= 0 ? clips[clipIndex].length : 0;
            return new AnimatorStateInfo(state, length, length > 0 ? time / length : 0);
        }

        internal void OnEnable()
        {
            if (!string.IsNullOrEmpty(defaultState))
                Enter(defaultState, 0);
        }

        // The engine's animator loses its state while disabled and starts over at the default one.
        internal void OnDisable()
        {
            state = null;
            clipIndex = -1;
        }

        internal void Update()
        {
            if (clipIndex < 0)
                return;
            AnimClip clip = clips[clipIndex];
            string playing = state;
            float from = time;
            time += Time.deltaTime;
            bool first = fresh;
            fresh = false;
            bool loops = clip.loop && clip.length > 0;
            int lastCycle = loops ? (int)(time / clip.length) : 0;
            for (int k = loops ? (int)(from / clip.length) : 0; k <= lastCycle; k++)
            {
                foreach (AnimEvent e in clip.events)
                {
                    float t = e.time + k * clip.length;
                    if ((t > from || first && t == from) && t <= time)
                    {
                        if (e.arg == null)
                            gameObject.SendMessage(e.method);
                        else
                            gameObject.SendMessage(e.method, e.arg);
                        // An event that plays another state or switches this animator off ends the rest.
                        if (state != playing || !this || !isActiveAndEnabled)
                            return;
                    }
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state, float length, float normalizedTime)
        {
            this.state = state;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return state != null && (name == state || name == "Base Layer." + state);
        }
    }
}

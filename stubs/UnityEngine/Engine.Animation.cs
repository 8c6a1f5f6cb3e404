// Stand-in host calls for animation (part of the engine stand-in's Engine class).
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        // Gives an animator its states; the default state plays whenever the animator is enabled
        // (at once if it already is).
        public static void SetAnimatorClips(Animator animator, string defaultState, params AnimClip[] clips)
        {
            animator.clips = clips.Select(c => { c.events = (c.events ?? new AnimEvent[0]).OrderBy(e => e.time).ToArray(); return c; }).ToArray();
            animator.defaultState = defaultState;
            if (animator.isActiveAndEnabled && !string.IsNullOrEmpty(defaultState))
                animator.Play(defaultState, 0, 0);
        }
    }
}

// Stand-in for the Unity engine's Coroutine: a routine run by Engine's frame loop on its owner.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Realtime, EndOfFrame, Routine }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal double until;
        internal Coroutine waitingFor;

        internal Coroutine()
        {
        }
    }
}

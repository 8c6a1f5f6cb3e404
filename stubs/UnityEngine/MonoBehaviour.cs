// Stand-in for the Unity engine's MonoBehaviour: the base of game scripts, with coroutines driven
// by Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once; nothing starts on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (destroyed || !go.activeInHierarchyFlag)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this && c.routine == routine && !c.done)
                {
                    c.done = true;
                    return;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
                throw new System.NullReferenceException();
            if (routine.owner == this)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }
}

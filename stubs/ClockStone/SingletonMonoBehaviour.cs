// Stand-in for the ClockStone audio plug-in's SingletonMonoBehaviour base: tells whether an
// active instance of the component is in the scene.
using UnityEngine;

namespace ClockStone
{
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static bool DoesInstanceExist()
        {
            return FindObjectOfType<T>() != null;
        }
    }
}

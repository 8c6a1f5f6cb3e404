// Stand-in for the Unity engine's EventSystem (no input modules): the enabled one is `current`, and the
// pointer is over UI only where the host says so (Engine.SetPointerOverUI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        public bool IsPointerOverGameObject()
        {
            return Engine.pointerOverUI;
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }
    }
}

// Stand-in for the Unity editor's UnityEventTools: wires persistent listeners into a UnityEvent, as
// the editor does when a prefab is authored (the start authors its prefabs in code).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, null);
        }

        public static void AddBoolPersistentListener(UnityEvent unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.AddPersistentCall(call, new object[] { argument });
        }
    }
}

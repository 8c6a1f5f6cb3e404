// Stand-in host calls for the Unity engine's UI event system: the host says where the pointer is over UI.
namespace UnityEngine
{
    public static partial class Engine
    {
        internal static bool pointerOverUI;

        /// <summary>What EventSystem.IsPointerOverGameObject answers until the host says otherwise.</summary>
        public static void SetPointerOverUI(bool over)
        {
            pointerOverUI = over;
        }
    }
}

// Stand-in for the Unity engine's Canvas (no rendering): keeps its render mode.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
    }
}

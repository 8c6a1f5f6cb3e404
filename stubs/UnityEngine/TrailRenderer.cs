// Stand-in for the Unity engine's TrailRenderer (no rendering): keeps its widths and trail time.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }
}

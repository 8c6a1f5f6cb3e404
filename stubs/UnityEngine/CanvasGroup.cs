// Stand-in for the Unity engine's CanvasGroup (no rendering): keeps its alpha.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }
}

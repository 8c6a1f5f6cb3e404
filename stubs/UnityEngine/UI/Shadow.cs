// Stand-in for the Unity engine's UI Shadow effect (no rendering): keeps its colour.
namespace UnityEngine.UI
{
    public class Shadow : MonoBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }
}

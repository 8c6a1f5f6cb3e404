// Stand-in for the Unity engine's UI Graphic (no rendering): the base of Image, RawImage and Text; keeps
// its colour and material.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}

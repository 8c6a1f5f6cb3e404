// Stand-in for the Unity engine's UI Image (no rendering): keeps its sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Texture mainTexture { get { return m_Sprite == null ? null : m_Sprite.texture; } }
    }
}

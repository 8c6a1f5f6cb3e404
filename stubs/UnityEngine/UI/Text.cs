// Stand-in for the Unity engine's UI Text (no rendering): keeps its text; null is kept as "".
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}

// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin,
// GUILayoutOption; no rendering): labels drawn are recorded in Engine.GuiLabels, which holds the
// labels of the latest frame that drew any.
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; private set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
        }
    }

    public class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            Engine.RecordGuiLabel(text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Engine.RecordGuiLabel(text);
        }

        public static GUILayoutOption MaxWidth(float maxWidth)
        {
            return new GUILayoutOption();
        }
    }
}

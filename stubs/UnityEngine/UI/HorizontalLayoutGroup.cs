// Stand-in for the Unity engine's UI HorizontalLayoutGroup (no layout pass).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }
}

// Stand-in for the Unity engine's UI Outline effect (no rendering): a Shadow drawn on all sides.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}

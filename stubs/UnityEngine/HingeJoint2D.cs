// Stand-in for the Unity engine's HingeJoint2D (no simulation): keeps its anchor.
namespace UnityEngine
{
    public class HingeJoint2D : Joint2D
    {
        public Vector2 anchor;
    }
}

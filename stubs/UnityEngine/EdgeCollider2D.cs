// Stand-in for the Unity engine's EdgeCollider2D (no simulation).
namespace UnityEngine
{
    public class EdgeCollider2D : Collider2D
    {
    }
}

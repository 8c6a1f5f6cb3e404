// Stand-in for the Unity engine's BoxCollider2D (no simulation): keeps its size.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Contains(Vector2 point)
        {
            Vector2 p = ToLocal(point);
            return Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2;
        }
    }
}

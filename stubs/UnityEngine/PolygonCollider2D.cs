// Stand-in for the Unity engine's PolygonCollider2D (no simulation): keeps its outline.
namespace UnityEngine
{
    /// <summary>
    /// Keeps a single outline only, while Unity's collider can hold several paths.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override bool Contains(Vector2 point)
        {
            Vector2 p = ToLocal(point);
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }
}

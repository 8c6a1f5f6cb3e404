// Stand-in for the Unity engine's CircleCollider2D (no simulation): keeps its radius.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return (point - new Vector2(p.x, p.y)).magnitude <= r;
        }
    }
}

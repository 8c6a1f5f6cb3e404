// Stand-in for the Unity engine's SpriteRenderer (no rendering): keeps its sprite and colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        // The sprite's bounds placed at the transform's position and scale.
        public Bounds bounds
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                if (!sprite)
                    return new Bounds(p, Vector3.zero);
                Bounds b = sprite.bounds;
                return new Bounds(new Vector3(p.x + b.center.x * s.x, p.y + b.center.y * s.y, p.z + b.center.z * s.z),
                    new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
            }
        }
    }
}

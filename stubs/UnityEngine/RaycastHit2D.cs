// Stand-in for the Unity engine's RaycastHit2D: the collider a Physics2D.Raycast hit, if any.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        readonly Collider2D collider;

        internal RaycastHit2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider;
        }
    }
}

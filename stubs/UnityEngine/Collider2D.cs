// Stand-in for the Unity engine's Collider2D (no simulation): keeps its values; its contacts are
// the ones the host reported (Engine.ReportContact).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public int GetContacts(Collider2D[] colliders)
        {
            return Physics2D.GetContacts(this, colliders);
        }

        // Whether a world point lies inside the shape (position and scale of the transform).
        internal virtual bool Contains(Vector2 point)
        {
            return false;
        }

        internal Vector2 ToLocal(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            return new Vector2((point.x - p.x) / s.x, (point.y - p.y) / s.y);
        }
    }
}

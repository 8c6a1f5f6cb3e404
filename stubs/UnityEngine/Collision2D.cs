// Stand-in for the Unity engine's Collision2D: what OnCollisionEnter2D receives for a contact the
// host reported (Engine.ReportContact), with one contact point.
namespace UnityEngine
{
    public class Collision2D
    {
        readonly Collider2D other;
        readonly ContactPoint2D[] contacts;

        internal Collision2D(Collider2D other, float normalImpulse)
        {
            this.other = other;
            contacts = new[] { new ContactPoint2D(normalImpulse) };
        }

        public GameObject gameObject
        {
            get { return other.gameObject; }
        }

        public int contactCount
        {
            get { return contacts.Length; }
        }

        public ContactPoint2D GetContact(int index)
        {
            return contacts[index];
        }
    }
}

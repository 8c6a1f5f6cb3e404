// Stand-in for the Unity engine's Joint2D (no simulation): keeps its connected body.
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponent<Rigidbody2D>(); }
        }
    }
}

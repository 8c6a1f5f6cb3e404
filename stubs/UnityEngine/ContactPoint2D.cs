// Stand-in for the Unity engine's ContactPoint2D: a contact's impulse as the host gave it.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal ContactPoint2D(float normalImpulse)
        {
            this.normalImpulse = normalImpulse;
        }

        public float normalImpulse { get; }
    }
}

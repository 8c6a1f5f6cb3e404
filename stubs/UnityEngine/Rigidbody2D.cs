// Stand-in for the Unity engine's Rigidbody2D (no simulation): keeps the values set on it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Velocity, gravity and constraints are only stored here; nothing moves the body, unlike
    /// Unity's physics simulation.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public float gravityScale = 1f;
        public float mass = 1f;
        public Vector2 centerOfMass;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;

        public Vector2 worldCenterOfMass
        {
            get { return transform.TransformPoint(centerOfMass); }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }
}

// Stand-in for the Unity engine's TargetJoint2D: the one physics the stand-in does. Each physics
// step puts the object (and so its body) on the target, unless its body is not simulated.
namespace UnityEngine
{
    public class TargetJoint2D : Joint2D
    {
        public Vector2 target;

        internal void OnEnable()
        {
            Physics2D.targetJoints.Add(this);
        }

        internal void OnDisable()
        {
            Physics2D.targetJoints.Remove(this);
        }

        internal void MoveToTarget()
        {
            Rigidbody2D rb = attachedRigidbody;
            if (rb && !rb.simulated)
                return;
            transform.position = new Vector3(target.x, target.y, transform.position.z);
        }
    }
}

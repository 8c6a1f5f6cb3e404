// Stand-in for the Unity engine's Physics2D (no simulation): contacts are the ones the host
// reports (Engine.ReportContact); each step only moves target joints to their targets, holds still
// the bodies the host holds (Engine.HoldBody) and sends OnTriggerStay2D for current trigger
// contacts; Raycast finds colliders containing its origin.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static bool queriesStartInColliders = true;

        static HashSet<int> ignoredLayerPairs = new HashSet<int>();
        internal static List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D a, Collider2D b)>();
        internal static List<TargetJoint2D> targetJoints = new List<TargetJoint2D>();
        internal static HashSet<Rigidbody2D> heldBodies = new HashSet<Rigidbody2D>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
                ignoredLayerPairs.Add(LayerPair(layer1, layer2));
            else
                ignoredLayerPairs.Remove(LayerPair(layer1, layer2));
        }

        internal static bool LayersIgnored(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(LayerPair(layer1, layer2));
        }

        static int LayerPair(int a, int b)
        {
            return Mathf.Min(a, b) * 64 + Mathf.Max(a, b);
        }

        // The ray is taken at its origin only: it hits a collider whose shape holds that point,
        // which the engine reports only when queries may start inside colliders.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            if (queriesStartInColliders)
            {
                foreach (Collider2D c in Engine.FindComponents(typeof(Collider2D), false))
                {
                    if (c.isActiveAndEnabled && c.Contains(origin))
                        return new RaycastHit2D(c);
                }
            }
            return new RaycastHit2D(null);
        }

        // A collider takes part in contacts while it is on, and its body (if any) is simulated.
        internal static bool Live(Collider2D c)
        {
            if (!c || !c.isActiveAndEnabled)
                return false;
            Rigidbody2D rb = c.attachedRigidbody;
            return !rb || rb.simulated;
        }

        internal static int GetContacts(Collider2D collider, Collider2D[] results)
        {
            contacts.RemoveAll(p => !Live(p.a) || !Live(p.b));
            int n = 0;
            foreach (var p in contacts)
            {
                if (n >= results.Length)
                    break;
                if (p.a == collider)
                    results[n++] = p.b;
                else if (p.b == collider)
                    results[n++] = p.a;
            }
            return n;
        }

        // Called by the engine's frame loop after the FixedUpdate messages.
        internal static void Step(float dt)
        {
            foreach (TargetJoint2D joint in targetJoints.ToArray())
                joint.MoveToTarget();
            foreach (Rigidbody2D body in heldBodies)
                body.velocity = Vector2.zero;

            contacts.RemoveAll(p => !Live(p.a) || !Live(p.b));
            foreach (var p in contacts.ToArray())
            {
                if (!p.a.isTrigger && !p.b.isTrigger)
                    continue;
                if (Live(p.a) && Live(p.b))
                    p.a.gameObject.SendMessage("OnTriggerStay2D", p.b, SendMessageOptions.DontRequireReceiver);
                if (Live(p.a) && Live(p.b))
                    p.b.gameObject.SendMessage("OnTriggerStay2D", p.a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

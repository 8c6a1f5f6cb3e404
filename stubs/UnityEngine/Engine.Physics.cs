// Stand-in host calls for 2D physics (part of the engine stand-in's Engine class): the host plays
// the physics engine's part of saying which colliders touched.
namespace UnityEngine
{
    public static partial class Engine
    {
        // Reports that two colliders touched: OnTriggerEnter2D when either is a trigger, else
        // OnCollisionEnter2D with one contact of the given impulse, to both objects; the pair then
        // stays a current contact until EndContact. Like the engine, nothing happens for a collider
        // that is off, a body that is not simulated, or layers set to ignore each other.
        public static bool ReportContact(Collider2D a, Collider2D b, float impulse = 0f)
        {
            if (a == b || !Physics2D.Live(a) || !Physics2D.Live(b) || Physics2D.LayersIgnored(a.gameObject.layer, b.gameObject.layer))
                return false;
            if (!Physics2D.contacts.Exists(p => p.a == a && p.b == b || p.a == b && p.b == a))
                Physics2D.contacts.Add((a, b));
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b, impulse), SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a, impulse), SendMessageOptions.DontRequireReceiver);
            }
            return true;
        }

        /// <summary>While held, the body's velocity reads 0 after each physics step, as against a wall.</summary>
        public static void HoldBody(Rigidbody2D body, bool held)
        {
            if (held)
                Physics2D.heldBodies.Add(body);
            else
                Physics2D.heldBodies.Remove(body);
        }

        public static void EndContact(Collider2D a, Collider2D b)
        {
            Physics2D.contacts.RemoveAll(p => p.a == a && p.b == b || p.a == b && p.b == a);
        }
    }
}

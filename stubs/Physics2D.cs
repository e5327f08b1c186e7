// Stand-in for Unity's engine (not Unity's code): 2D rigidbodies without gravity, and trigger colliders
// (boxes turned with their object, circles) that send OnTriggerEnter2D / Stay2D / Exit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float mass = 1f;
        Vector2 force;

        public void AddForce(Vector2 force) { this.force += force; }

        internal void Step(float dt)
        {
            velocity += force / (mass > 0f ? mass : 1f) * dt;
            force = Vector2.zero;
            velocity *= 1f / (1f + drag * dt);
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center()
        {
            Vector3 s = transform.lossyScale;
            return transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y);
        }

        internal bool Live() { return enabled && gameObject.activeInHierarchy; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 Half()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * System.Math.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Host.components.OfType<Rigidbody2D>().ToArray())
            {
                if (body && body.gameObject.activeInHierarchy) body.Step(dt);
            }
            Collider2D[] colliders = Host.components.OfType<Collider2D>().Where(c => c.Live()).ToArray();
            List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Pairs here need no Rigidbody2D, and two non-trigger colliders never
                    // interact. Unity sends trigger messages only when one of the two has a
                    // Rigidbody2D, and it resolves contacts between solid colliders.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            }
            foreach ((Collider2D, Collider2D) pair in touching.Except(now).ToArray())
            {
                touching.Remove(pair);
                Tell(pair, "OnTriggerExit2D");
            }
            foreach ((Collider2D, Collider2D) pair in now)
            {
                Tell(pair, touching.Add(pair) ? "OnTriggerEnter2D" : "OnTriggerStay2D");
            }
        }

        /// <summary>
        /// Exit is sent only while both colliders are still enabled and active, so disabling one
        /// ends the pair silently. Unity sends OnTriggerExit2D on disable by default.
        /// </summary>
        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a.Live() && pair.b.Live()) Host.Send(pair.a.gameObject, message, pair.b);
            if (pair.a.Live() && pair.b.Live()) Host.Send(pair.b.gameObject, message, pair.a);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return Vector2.Distance(ca.Center(), cb.Center()) <= ca.WorldRadius() + cb.WorldRadius();
            }
            if (a is CircleCollider2D circle && b is BoxCollider2D box) return CircleBox(circle, box);
            if (b is CircleCollider2D circle2 && a is BoxCollider2D box2) return CircleBox(circle2, box2);
            return a is BoxCollider2D x && b is BoxCollider2D y && !Separated(x, y) && !Separated(y, x);
        }

        static bool CircleBox(CircleCollider2D circle, BoxCollider2D box)
        {
            Vector2 local = Quaternion.Euler(0, 0, -box.transform.eulerAngles.z) * (Vector3)(circle.Center() - box.Center());
            Vector2 half = box.Half();
            Vector2 nearest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            return Vector2.Distance(local, nearest) <= circle.WorldRadius();
        }

        static bool Separated(BoxCollider2D a, BoxCollider2D b)
        {
            foreach (Vector2 axis in Axes(a))
            {
                float ra = Extent(a, axis), rb = Extent(b, axis);
                Vector2 d = b.Center() - a.Center();
                if (Mathf.Abs(d.x * axis.x + d.y * axis.y) > ra + rb) return true;
            }
            return false;
        }

        static Vector2[] Axes(BoxCollider2D box)
        {
            Quaternion r = box.transform.rotation;
            return new Vector2[] { r * new Vector3(1f, 0f), r * new Vector3(0f, 1f) };
        }

        static float Extent(BoxCollider2D box, Vector2 axis)
        {
            Vector2[] own = Axes(box);
            Vector2 half = box.Half();
            return half.x * Mathf.Abs(own[0].x * axis.x + own[0].y * axis.y) + half.y * Mathf.Abs(own[1].x * axis.x + own[1].y * axis.y);
        }
    }
}

// A stand-in for the Unity engine: 2D colliders and the contact messages, with no physics response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 centre => (Vector2)transform.position + offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Rigidbody2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    /// <summary>After FixedUpdate: each collider of an object with a Rigidbody2D against each
    /// collider of the objects without one. Enter when a pair begins to overlap, Exit when it ends.</summary>
    static class Contacts
    {
        internal static HashSet<(Collider2D body, Collider2D other)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            var bodies = new List<Collider2D>();
            var others = new List<Collider2D>();
            foreach (GameObject go in Engine.scene)
                if (go.IsLive)
                    (go.GetComponent<Rigidbody2D>() != null ? bodies : others).AddRange(go.GetComponents<Collider2D>());
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Only a body is paired against a non-body, so two objects that both have a
            // Rigidbody2D never get contact messages, unlike Unity, where two dynamic bodies
            // collide.
            foreach (Collider2D body in bodies)
                foreach (Collider2D other in others)
                    if (Overlap(body, other, out Vector2 normal))
                    {
                        now.Add((body, other));
                        if (!touching.Contains((body, other)))
                            Tell(body, other, normal, "Enter");
                    }
            foreach (var (body, other) in touching)
                if (!now.Contains((body, other)) && Alive(body) && Alive(other))
                    Tell(body, other, default, "Exit");
            touching = now;
        }

        static bool Alive(Collider2D collider) => !collider.destroyed && collider.gameObject.IsLive;

        static void Tell(Collider2D body, Collider2D other, Vector2 normal, string phase)
        {
            bool trigger = body.isTrigger || other.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Engine.SendToObject(body.gameObject, message, trigger ? other : Between(other.gameObject, normal));
            Engine.SendToObject(other.gameObject, message, trigger ? body : Between(body.gameObject, -normal));
        }

        static Collision2D Between(GameObject other, Vector2 normal) =>
            new Collision2D { gameObject = other, contacts = new[] { new ContactPoint2D { normal = normal } } };

        /// <summary>A circle against a circle or a box; the normal points from b toward a, from the
        /// face of least penetration when a's centre is inside the box.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = default;
            // A box on the body side overlaps nothing here, while Unity also detects contacts for
            // a body's box collider.
            if (a is not CircleCollider2D circle)
                return false;
            Vector2 centre = circle.centre, touch = b.centre;
            if (b is BoxCollider2D box)
            {
                Vector2 low = box.centre - box.size * 0.5f, high = box.centre + box.size * 0.5f;
                touch = new Vector2(Math.Clamp(centre.x, low.x, high.x), Math.Clamp(centre.y, low.y, high.y));
                if (touch == centre)
                {
                    float left = centre.x - low.x, right = high.x - centre.x, down = centre.y - low.y, up = high.y - centre.y;
                    float least = Math.Min(Math.Min(left, right), Math.Min(down, up));
                    normal = least == left ? new Vector2(-1, 0) : least == right ? new Vector2(1, 0) : least == down ? new Vector2(0, -1) : new Vector2(0, 1);
                    return true;
                }
            }
            Vector2 apart = centre - touch;
            float reach = circle.radius + (b is CircleCollider2D round ? round.radius : 0);
            normal = apart.magnitude > 0 ? apart * (1 / apart.magnitude) : new Vector2(0, 1);
            return apart.magnitude <= reach;
        }

        /// <summary>Whether the collider holds a world point.</summary>
        internal static bool Holds(Collider2D collider, Vector2 point) => collider switch
        {
            BoxCollider2D box => Math.Abs(point.x - box.centre.x) <= box.size.x / 2 && Math.Abs(point.y - box.centre.y) <= box.size.y / 2,
            CircleCollider2D circle => (point - circle.centre).magnitude <= circle.radius,
            _ => false,
        };
    }
}

// Stand-in for Unity's 2D physics (UnityEngine): box, circle and polygon colliders in world space,
// point and ray queries, rigidbodies moved by velocity and gravity on the fixed step, and the
// trigger and collision enter messages. A body bounces off a collider without one; there is no
// other collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The shape in world space: a polygon, or a circle when Radius > 0.
        internal virtual Vector3[] WorldPoints() { return new Vector3[0]; }
        internal virtual float Radius() { return 0; }

        internal Rigidbody2D attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            float r = Radius();
            if (r > 0)
            {
                return Vector3.Distance(transform.TransformPoint(offset), (Vector3)point) <= r;
            }
            return Physics2D.Inside(WorldPoints(), point);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector3[] WorldPoints()
        {
            float w = size.x / 2;
            float h = size.y / 2;
            Vector3 o = offset;
            return new[]
            {
                transform.TransformPoint(o + new Vector3(-w, -h)), transform.TransformPoint(o + new Vector3(w, -h)),
                transform.TransformPoint(o + new Vector3(w, h)), transform.TransformPoint(o + new Vector3(-w, h))
            };
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override float Radius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Vector3[] WorldPoints()
        {
            return Array.ConvertAll(points, p => transform.TransformPoint((Vector3)p + (Vector3)offset));
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        Vector3 mForce;

        // A force acts for one fixed step on a unit mass.
        public void AddForce(Vector2 force)
        {
            mForce += force;
        }

        internal void Step(float dt)
        {
            Vector3 v = (Vector3)velocity + (new Vector3(0, Physics2D.Gravity * gravityScale) + mForce) * dt;
            mForce = Vector3.zero;
            velocity = v;
            transform.position += v * dt;
        }
    }

    /// <summary>
    /// Only gameObject is filled in here. Unity's Collision2D also carries the colliders, the
    /// contact points and the relative velocity.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Collider2D collider { get; internal set; }
        internal float distance;
    }

    public static class Physics2D
    {
        internal const float Gravity = -9.81f;
        static HashSet<KeyValuePair<Collider2D, Collider2D>> sContacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        static List<Collider2D> Colliders()
        {
            return new List<Collider2D>(Object.FindObjectsOfType<Collider2D>()).FindAll(c => c.enabled);
        }

        /// <summary>
        /// There is no distance limit and no layer mask, so every enabled collider, triggers
        /// included, is tested along an unbounded ray. Unity's default mask leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            Vector3 o = origin;
            Vector3 d = ((Vector3)direction).normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float t = Entry(c, o, d);
                if (t >= 0)
                {
                    hits.Add(new RaycastHit2D { point = o + d * t, collider = c, distance = t });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Distance along the ray to the collider, 0 when the ray starts inside, -1 for a miss.
        static float Entry(Collider2D c, Vector3 o, Vector3 d)
        {
            if (c.OverlapPoint(o))
            {
                return 0;
            }
            float r = c.Radius();
            if (r > 0)
            {
                Vector3 m = o - c.transform.TransformPoint(c.offset);
                float b = m.x * d.x + m.y * d.y;
                float disc = b * b - (m.x * m.x + m.y * m.y - r * r);
                float t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
                return disc < 0 || t < 0 ? -1 : t;
            }
            Vector3[] p = c.WorldPoints();
            float best = -1;
            for (int i = 0; i < p.Length; i++)
            {
                Vector3 a = p[i];
                Vector3 e = p[(i + 1) % p.Length] - a;
                float den = Cross(d, e);
                if (Math.Abs(den) < 1e-9f)
                {
                    continue;
                }
                float t = Cross(a - o, e) / den;
                float u = Cross(a - o, d) / den;
                if (t >= 0 && u >= 0 && u <= 1 && (best < 0 || t < best))
                {
                    best = t;
                }
            }
            return best;
        }

        static float Cross(Vector3 a, Vector3 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        internal static bool Inside(Vector3[] poly, Vector3 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = Dot(ab, ab);
            float t = len == 0 ? 0 : Mathf.Clamp01(Dot(p - a, ab) / len);
            return new Vector3(a.x + ab.x * t, a.y + ab.y * t);
        }

        static float SegmentDistance(Vector3 p, Vector3 a, Vector3 b)
        {
            return Vector3.Distance(new Vector3(p.x, p.y), ClosestOnSegment(p, a, b));
        }

        static bool SegmentsCross(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 <= 0 && d3 * d4 <= 0 && !(d1 == 0 && d2 == 0 && d3 == 0 && d4 == 0);
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            float ra = a.Radius();
            float rb = b.Radius();
            if (ra > 0 && rb > 0)
            {
                return Vector3.Distance(a.transform.TransformPoint(a.offset), b.transform.TransformPoint(b.offset)) <= ra + rb;
            }
            if (ra > 0 || rb > 0)
            {
                Collider2D circle = ra > 0 ? a : b;
                Vector3 centre = circle.transform.TransformPoint(circle.offset);
                Vector3[] poly = (ra > 0 ? b : a).WorldPoints();
                if (Inside(poly, centre))
                {
                    return true;
                }
                for (int i = 0; i < poly.Length; i++)
                {
                    if (SegmentDistance(centre, poly[i], poly[(i + 1) % poly.Length]) <= Math.Max(ra, rb))
                    {
                        return true;
                    }
                }
                return false;
            }
            Vector3[] pa = a.WorldPoints();
            Vector3[] pb = b.WorldPoints();
            for (int i = 0; i < pa.Length; i++)
            {
                for (int j = 0; j < pb.Length; j++)
                {
                    if (SegmentsCross(pa[i], pa[(i + 1) % pa.Length], pb[j], pb[(j + 1) % pb.Length]))
                    {
                        return true;
                    }
                }
            }
            return (pa.Length > 0 && Inside(pb, pa[0])) || (pb.Length > 0 && Inside(pa, pb[0]));
        }

        /// <summary>
        /// Only enter messages are sent. A pair that is still overlapping is kept in sContacts and
        /// sends nothing more, and a pair that separates sends nothing at all. Unity also sends
        /// Stay and Exit messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Step(dt);
            }
            List<Collider2D> all = Colliders();
            HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    Rigidbody2D bodyA = a.attachedRigidbody;
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !Overlaps(a, b))
                    {
                        continue;
                    }
                    KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    now.Add(pair);
                    if (!sContacts.Contains(pair))
                    {
                        if (!a.isTrigger && !b.isTrigger && (bodyA == null || bodyB == null))
                        {
                            Bounce(bodyA != null ? bodyA : bodyB, bodyA != null ? a : b, bodyA != null ? b : a);
                        }
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            sContacts = now;
        }

        // The body is set back out of the overlap along the contact's normal, and its velocity is
        // reflected about that normal.
        static void Bounce(Rigidbody2D body, Collider2D self, Collider2D other)
        {
            float r = self.Radius();
            Vector3[] points = self.WorldPoints();
            Vector3 centre = self.transform.TransformPoint(self.offset);
            if (r <= 0)
            {
                centre = Vector3.zero;
                Array.ForEach(points, p => centre += p / points.Length);
            }
            centre = new Vector3(centre.x, centre.y);
            Vector3 closest = centre;
            bool inside;
            if (other.Radius() > 0)
            {
                Vector3 c = other.transform.TransformPoint(other.offset);
                c = new Vector3(c.x, c.y);
                closest = c + (centre - c).normalized * other.Radius();
                inside = Vector3.Distance(centre, c) < other.Radius();
            }
            else
            {
                Vector3[] poly = other.WorldPoints();
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector3 q = ClosestOnSegment(centre, poly[i], poly[(i + 1) % poly.Length]);
                    if (i == 0 || Vector3.Distance(centre, q) < Vector3.Distance(centre, closest))
                    {
                        closest = q;
                    }
                }
                inside = Inside(poly, centre);
            }
            Vector3 n = (centre - closest).normalized * (inside ? -1 : 1);
            Vector3 support = centre - n * r;
            foreach (Vector3 p in points)
            {
                if (Dot(p, n) < Dot(support, n))
                {
                    support = p;
                }
            }
            body.transform.position += n * Math.Max(Dot(closest - support, n), 0);
            float vn = Dot(body.velocity, n);
            if (vn < 0)
            {
                // The normal speed comes back in full, as with a bounciness of 1. Unity's default
                // physics material has zero bounciness, so there the body would stop along the
                // normal instead of rebounding.
                body.velocity = (Vector3)body.velocity - n * (2 * vn);
            }
        }

        // Enter messages reach disabled behaviours too, as in Unity.
        static void Enter(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.activeInHierarchy)
            {
                return;
            }
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? (object)other : new Collision2D { gameObject = other.gameObject };
            foreach (Component c in self.gameObject.mComponents.ToArray())
            {
                if (c is MonoBehaviour && !c.mDestroyed)
                {
                    Engine.Send(c, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", arg);
                }
            }
        }
    }
}

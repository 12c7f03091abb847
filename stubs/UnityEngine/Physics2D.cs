// Stand-in for Unity's engine: the 2D physics (gravity, box overlaps raise messages, no response).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public struct LayerMask
    {
        static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // Only the built-in layers are known here, so a layer named in the project settings
            // gives -1, unlike Unity.
            return layerName == null ? -1 : Array.IndexOf(s_BuiltIn, layerName);
        }
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] internal float m_Mass = 1f;
        [SerializeField] internal float m_GravityScale = 1f;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.deltaTime : 1f);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.deltaTime : 1f);
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] internal bool m_IsTrigger;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 m_Size = Vector2.one;
        [SerializeField] internal Vector2 m_Offset;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>
        /// Rotation is ignored, so the box stays axis-aligned; Unity turns the box with the
        /// transform.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(m_Size, scale);
                size = new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0f);
                return new Bounds(transform.position + Vector3.Scale(m_Offset, scale), size);
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public class Physics2D
    {
        class Contact
        {
            public Collider2D a, b;
            public bool trigger;
        }

        static List<Contact> s_Contacts = new List<Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal static void Simulate(float dt)
        {
            var colliders = new List<BoxCollider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>())
                {
                    rb.velocity += gravity * rb.gravityScale * dt;
                    // angularVelocity is never applied to rotation here, unlike Unity.
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
                foreach (BoxCollider2D c in go.GetComponents<BoxCollider2D>())
                {
                    if (!c.enabled) continue;
                    colliders.Add(c);
                    bodies.Add(c.GetComponentInParent<Rigidbody2D>());
                }
            }

            var now = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    if (Overlap(a.bounds, b.bounds))
                        now.Add(Find(s_Contacts, a, b) ?? new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger });
                }
            }

            List<Contact> before = s_Contacts;
            s_Contacts = now;
            foreach (Contact c in before)
            {
                // Triggers never get OnTriggerExit2D here, and no Stay messages are sent; Unity
                // sends both.
                if (!c.trigger && Find(now, c.a, c.b) == null)
                {
                    Send(c.a, "OnCollisionExit2D", new Collision2D { gameObject = c.b.gameObject, collider = c.b });
                    Send(c.b, "OnCollisionExit2D", new Collision2D { gameObject = c.a.gameObject, collider = c.a });
                }
            }
            foreach (Contact c in now)
            {
                if (Find(before, c.a, c.b) != null) continue;
                if (c.trigger)
                {
                    Send(c.a, "OnTriggerEnter2D", c.b);
                    Send(c.b, "OnTriggerEnter2D", c.a);
                }
                else
                {
                    Send(c.a, "OnCollisionEnter2D", new Collision2D { gameObject = c.b.gameObject, collider = c.b });
                    Send(c.b, "OnCollisionEnter2D", new Collision2D { gameObject = c.a.gameObject, collider = c.a });
                }
            }
        }

        static bool Overlap(Bounds p, Bounds q)
        {
            Vector3 pmin = p.min, pmax = p.max, qmin = q.min, qmax = q.max;
            return pmin.x <= qmax.x && qmin.x <= pmax.x && pmin.y <= qmax.y && qmin.y <= pmax.y;
        }

        static Contact Find(List<Contact> list, Collider2D a, Collider2D b)
        {
            foreach (Contact c in list)
                if ((ReferenceEquals(c.a, a) && ReferenceEquals(c.b, b)) || (ReferenceEquals(c.a, b) && ReferenceEquals(c.b, a)))
                    return c;
            return null;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to == null) return;
            GameObject go = to.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            go.SendHere(message, arg);
            Rigidbody2D body = to.GetComponentInParent<Rigidbody2D>();
            if (body != null && !ReferenceEquals(body.gameObject, go))
                body.gameObject.SendHere(message, arg);
        }

        internal static void ResetState()
        {
            s_Contacts = new List<Contact>();
            gravity = new Vector2(0f, -9.81f);
        }
    }
}

// Stand-in of Unity's 2D physics, for running the game's scripts outside the engine; not Unity itself.
// A plain step with no collision response: bodies move by their velocity and gravity, and colliders
// that start to overlap get OnTriggerEnter2D or OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1;
        Vector2? target;

        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector2 position) => target = position;
        /// <summary>
        /// Mass is ignored: Force adds force times fixedDeltaTime to velocity and Impulse adds
        /// force, where Unity divides both by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            linearVelocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;

        internal void Step(float dt)
        {
            if (target is Vector2 p)
            {
                position = p;
                target = null;
                return;
            }
            linearVelocity += new Vector2(0, -9.81f) * gravityScale * dt;
            position += linearVelocity * dt;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        internal virtual Vector2 half => default;
        internal virtual float round => 0;

        internal Rigidbody2D body
        {
            get
            {
                for (var t = transform; t is object; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
                return null;
            }
        }

        // Each collider is a box rounded by a radius; two overlap where their sum holds the distance between them.
        internal bool Overlaps(Collider2D o)
        {
            // Colliders sit at the transform's position, unscaled and unrotated, unlike Unity,
            // which applies the transform's scale and rotation.
            Vector2 d = o.transform.position - transform.position;
            float x = Math.Abs(d.x) - half.x - o.half.x, y = Math.Abs(d.y) - half.y - o.half.y, r = round + o.round;
            return x < 0 && y < 0 || Math.Max(x, 0) * Math.Max(x, 0) + Math.Max(y, 0) * Math.Max(y, 0) < r * r;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float round => radius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 half => size * 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            foreach (var b in Engine.Live<Rigidbody2D>()) b.Step(Time.fixedDeltaTime);
            var colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.body, b.body) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            // Only enter messages are sent; pairs that part get no exit or stay message, unlike
            // Unity.
            touching = now;
        }

        static void Tell(Collider2D c, string message, object arg)
        {
            foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, message, arg);
        }
    }
}

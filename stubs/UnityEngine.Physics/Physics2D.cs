// Stand-in for Unity's 2D physics types (Rigidbody2D, 2D colliders, Collision2D, Physics2D):
// bodies keep their state and are moved by World's fixed step; colliders are boxes in the x-y
// plane (a capsule its box, a circle its box for contacts and a true circle for queries).
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component, IBody
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1, mass = 1, drag;
        public bool isKinematic;

        public Rigidbody2D() => World.Hook();
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation
        {
            get => transform.eulerAngles.z;
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);

        Vector3 IBody.V { get => velocity; set => velocity = value; }
        bool IBody.Dynamic => !isKinematic;
        Transform IBody.T => transform;

        void IBody.Integrate(float dt)
        {
            // A kinematic body does not move here at all. Unity's kinematic Rigidbody2D still
            // moves by its velocity and is only free of gravity and forces.
            if (isKinematic) return;
            velocity += Physics2D.gravity * (gravityScale * dt);
            velocity *= 1 / (1 + drag * dt);
            position += velocity * dt;
            // Spin never slows down here, while Unity's Rigidbody2D damps it by angularDrag, which
            // is 0.05 by default.
            if (angularVelocity != 0) rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour, IShape
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() => World.Hook();
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => Shape();
        internal virtual Bounds Shape() => World.Box(transform, offset, Vector3.one);
        /// <summary>How far a point lies outside the shape (0 inside).</summary>
        internal virtual float Distance(Vector2 p)
        {
            Bounds b = Shape();
            return Vector2.Distance(p, Vector2.Min(Vector2.Max(p, b.min), b.max));
        }
        /// <summary>Like Unity, a collider added to a sprite takes the sprite's size.</summary>
        internal Vector2 SpriteSize()
        {
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            return r != null && r.sprite != null ? (Vector2)r.sprite.bounds.size : Vector2.one;
        }

        Component IShape.Self => this;
        IBody IShape.Body => attachedRigidbody;
        bool IShape.Trigger => isTrigger;
        bool IShape.Takes => enabled;
        Bounds IShape.Box => Shape();
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2? boxSize;
        /// <summary>
        /// Until the size is set, it follows the sprite at every read. Unity sizes the collider to
        /// the sprite once, when the collider is added.
        /// </summary>
        public Vector2 size { get => boxSize ?? SpriteSize(); set => boxSize = value; }
        internal override Bounds Shape() => World.Box(transform, offset, size);
    }

    public class CapsuleCollider2D : Collider2D
    {
        Vector2? boxSize;
        public Vector2 size { get => boxSize ?? SpriteSize(); set => boxSize = value; }
        internal override Bounds Shape() => World.Box(transform, offset, size);
    }

    public class CircleCollider2D : Collider2D
    {
        float? r;
        public float radius { get => r ?? Mathf.Max(SpriteSize().x, SpriteSize().y) / 2; set => r = value; }
        internal override Bounds Shape() =>
            new Bounds(transform.TransformPoint(offset), Vector3.one * (2 * radius * World.MaxScale(transform, 2)));
        internal override float Distance(Vector2 p) =>
            Mathf.Max(0, Vector2.Distance(p, transform.TransformPoint(offset)) - radius * World.MaxScale(transform, 2));
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        // the object hit: the one with the body, else the collider's
        public GameObject gameObject => transform.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static Physics2D() => World.Hook();

        /// <summary>
        /// Gives the first collider found in object order. Unity's OverlapPoint returns the one
        /// with the lowest z when several colliders hold the point.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) => Near(point, 0).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Near(point, radius).ToArray();

        static System.Collections.Generic.IEnumerable<Collider2D> Near(Vector2 p, float radius) =>
            World.Live<Collider2D>().Where(c => c.enabled && (Physics.DefaultLayers & 1 << c.gameObject.layer) != 0 && c.Distance(p) <= radius);
    }
}

// Stand-in for Unity's 3D physics types (Rigidbody, colliders, Collision, RaycastHit, Physics):
// bodies keep their state and are moved by World's fixed step; colliders are boxes in world space
// (a sphere its own box, a capsule its box); Raycast tests those boxes.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component, IBody
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true, detectCollisions = true;

        public Rigidbody() => World.Hook();
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        /// <summary>Torque and impulse turn by the moment of inertia of the collider's box about the centre of
        /// mass (world axes), so a body far from its centre of mass turns slowly.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 i = Inertia();
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) torque = new Vector3(torque.x / i.x, torque.y / i.y, torque.z / i.z);
            angularVelocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? torque * Time.fixedDeltaTime : torque;
        }

        Vector3 Inertia()
        {
            Collider c = GetComponentInChildren<Collider>();
            Vector3 s = c != null ? c.bounds.size : Vector3.zero;
            Vector3 d = c != null ? c.bounds.center - (transform.position + transform.rotation * centerOfMass) : Vector3.zero;
            Vector3 i = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) / 12
                + new Vector3(d.y * d.y + d.z * d.z, d.x * d.x + d.z * d.z, d.x * d.x + d.y * d.y);
            return Vector3.Max(i, Vector3.one * 1e-4f) * mass;
        }

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Force => f / mass * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            _ => f,
        };

        Vector3 IBody.V { get => velocity; set => velocity = value; }
        bool IBody.Dynamic => !isKinematic;
        Transform IBody.T => transform;

        /// <summary>Moves by velocity and gravity; spins about the centre of mass (at most 7 rad/s, as Unity).</summary>
        void IBody.Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= 1 / (1 + drag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity * (1 / (1 + angularDrag * dt)), 7);
            Transform t = transform;
            t.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w < 1e-6f) return;
            Vector3 com = t.position + t.rotation * centerOfMass;
            Quaternion q = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w);
            t.rotation = q * t.rotation;
            t.position = com + q * (t.position - com);
        }
    }

    public class Collider : Component, IShape
    {
        public bool enabled = true, isTrigger;

        public Collider() => World.Hook();
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => Shape();
        internal virtual Bounds Shape() => World.Box(transform, Vector3.zero, Vector3.one);

        Component IShape.Self => this;
        IBody IShape.Body => attachedRigidbody;
        bool IShape.Trigger => isTrigger;
        bool IShape.Takes => enabled && (attachedRigidbody?.detectCollisions ?? true);
        Bounds IShape.Box => Shape();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds Shape() => World.Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds Shape() =>
            new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * World.MaxScale(transform, 3)));
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        // the object hit: the one with the body, else the collider's
        public GameObject gameObject => transform.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        internal const int DefaultLayers = ~(1 << 2); // all but "Ignore Raycast"
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static Physics() => World.Hook();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, DefaultLayers);

        /// <summary>The nearest collider box on the ray; as in Unity, one that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in World.Live<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Bounds b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
            }
            return hitInfo.collider != null;
        }
    }
}

// Stand-in for the physics engine's step (not a physics engine): after the scripts' FixedUpdate,
// bodies move by velocity and gravity, a moving body is pushed out of solid colliders along the
// axis of least penetration, and the trigger and collision messages follow from which collider
// bounds began, kept or stopped overlapping. 3D and 2D run apart, with the same rules.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    interface IShape
    {
        Component Self { get; }
        IBody Body { get; }
        bool Trigger { get; }
        bool Takes { get; }
        Bounds Box { get; }
    }

    interface IBody
    {
        Vector3 V { get; set; }
        bool Dynamic { get; }
        Transform T { get; }
        void Integrate(float dt);
    }

    static class World
    {
        const float Eps = 1e-5f, Touch = 1e-4f;
        // the pairs in contact at the last step (3D, 2D), with their relative velocity
        static readonly Dictionary<(IShape, IShape, bool), Vector3>[] last =
            { new Dictionary<(IShape, IShape, bool), Vector3>(), new Dictionary<(IShape, IShape, bool), Vector3>() };

        static World()
        {
            PlayerLoop.fixedStep += () => { Step(false); Step(true); };
            PlayerLoop.onReset += () =>
            {
                last[0].Clear();
                last[1].Clear();
                Physics.gravity = new Vector3(0, -9.81f, 0);
                Physics2D.gravity = new Vector2(0, -9.81f);
            };
        }

        internal static void Hook() { }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (c is T t && !c.destroyed) yield return t;
        }

        static void Step(bool twoD)
        {
            float dt = Time.fixedDeltaTime;
            int dims = twoD ? 2 : 3;
            var shapes = Live<Component>().OfType<IShape>().Where(s => s.Self is Collider2D == twoD && s.Takes).ToList();
            var bodies = Live<Component>().OfType<IBody>().Where(b => b is Rigidbody2D == twoD).ToList();
            foreach (IBody b in bodies) b.Integrate(dt);
            var before = bodies.ToDictionary(b => b, b => b.V);

            var body = shapes.ToDictionary(s => s, s => s.Body);
            foreach (IShape a in shapes)
                if (!a.Trigger && body[a] != null && body[a].Dynamic)
                    foreach (IShape o in shapes)
                        if (o != a && !o.Trigger && body[o] != body[a]) PushOut(a, body[a], o, body[o], dims);

            var now = new Dictionary<(IShape, IShape, bool), Vector3>();
            var boxes = shapes.ToDictionary(s => s, s => s.Box);
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    IShape a = shapes[i], o = shapes[j];
                    IBody ab = body[a], ob = body[o];
                    if (ab == null && ob == null || ab == ob || Overlap(boxes[a], boxes[o], dims, out _) < -Touch) continue;
                    bool trig = a.Trigger || o.Trigger;
                    if (!trig && !(ab?.Dynamic ?? false) && !(ob?.Dynamic ?? false)) continue;
                    Vector3 rel = (ob != null ? before.GetValueOrDefault(ob) : default) - (ab != null ? before.GetValueOrDefault(ab) : default);
                    if (a.Self.GetInstanceID() < o.Self.GetInstanceID()) now[(a, o, trig)] = rel;
                    else now[(o, a, trig)] = -rel;
                }

            var prev = last[dims - 2];
            last[dims - 2] = now;
            var events = new List<(IShape, IShape, bool, string, Vector3)>();
            foreach (var p in now)
                events.Add((p.Key.Item1, p.Key.Item2, p.Key.Item3, prev.ContainsKey(p.Key) ? "Stay" : "Enter", p.Value));
            // A pair that vanished because a collider was disabled or its object deactivated still
            // gets an Exit message here, as long as both objects exist. Unity sends no Exit
            // message for a collider that is disabled or deactivated.
            foreach (var p in prev)
                if (!now.ContainsKey(p.Key) && p.Key.Item1.Self && p.Key.Item2.Self)
                    events.Add((p.Key.Item1, p.Key.Item2, p.Key.Item3, "Exit", p.Value));
            foreach (var (a, o, trig, phase, rel) in events)
            {
                string msg = "On" + (trig ? "Trigger" : "Collision") + phase + (twoD ? "2D" : "");
                Tell(a, o, msg, trig, rel);
                Tell(o, a, msg, trig, -rel);
            }
        }

        internal static void Tell(IShape me, IShape other, string msg, bool trig, Vector3 rel)
        {
            if (!me.Self || !other.Self) return;
            object arg = trig ? other.Self
                : other.Self is Collider2D c2 ? new Collision2D { collider = c2, relativeVelocity = rel }
                : new Collision { collider = (Collider)other.Self, relativeVelocity = rel };
            GameObject go = me.Self.gameObject;
            PlayerLoop.Send(go, msg, arg);
            GameObject bodyGo = me.Body?.T.gameObject;
            if (bodyGo != null && bodyGo != go) PlayerLoop.Send(bodyGo, msg, arg);
        }

        /// <summary>The smallest overlap over the axes (negative: the gap), and the axis it is on.</summary>
        static float Overlap(Bounds a, Bounds b, int dims, out int axis)
        {
            float least = float.MaxValue;
            axis = 0;
            for (int k = 0; k < dims; k++)
            {
                float p = Mathf.Min(a.max[k], b.max[k]) - Mathf.Max(a.min[k], b.min[k]);
                if (p < least) { least = p; axis = k; }
            }
            return least;
        }

        static void PushOut(IShape a, IBody ab, IShape o, IBody ob, int dims)
        {
            Bounds abox = a.Box, obox = o.Box;
            float depth = Overlap(abox, obox, dims, out int axis);
            if (depth <= Eps) return;
            float outward = abox.center[axis] < obox.center[axis] ? -1 : 1;
            bool both = ob != null && ob.Dynamic;
            Vector3 d = Vector3.zero;
            d[axis] = outward * depth * (both ? 0.5f : 1);
            ab.T.position += d;
            Stop(ab, axis, outward);
            if (both) { ob.T.position -= d; Stop(ob, axis, -outward); }
        }

        /// <summary>
        /// Only the part of the velocity that heads into the other collider is set to zero, with no
        /// bounce and no friction, so a body slides freely along whatever it rests on. Unity's
        /// default materials have friction, 0.6 in 3D and 0.4 in 2D.
        /// </summary>
        static void Stop(IBody b, int axis, float outward)
        {
            Vector3 v = b.V;
            if (v[axis] * outward < 0) { v[axis] = 0; b.V = v; }
        }

        /// <summary>World box of a local box: its eight corners through the transform.</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }

        internal static float MaxScale(Transform t, int dims)
        {
            Vector3 s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), dims == 3 ? Mathf.Abs(s.z) : 0);
        }
    }

    /// <summary>For the host and tests: a trigger's or collision's Enter message between two objects' colliders, sent to both.</summary>
    public static class PhysicsMessages
    {
        public static void Enter(GameObject a, GameObject b, bool trigger, Vector3 relativeVelocity)
        {
            IShape sa = a.GetComponentInChildren<IShape>(true), sb = b.GetComponentInChildren<IShape>(true);
            string msg = "On" + (trigger ? "Trigger" : "Collision") + "Enter" + (sa.Self is Collider2D ? "2D" : "");
            World.Tell(sa, sb, msg, trigger, relativeVelocity);
            World.Tell(sb, sa, msg, trigger, -relativeVelocity);
        }
    }
}

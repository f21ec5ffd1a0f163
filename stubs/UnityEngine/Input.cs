// Stand-in for UnityEngine.Input: touches, the mouse (finger 0, as Unity simulates it on a phone)
// and keys come from a queue that the host or a test fills; each finger takes one queued event a
// frame. The gyroscope's attitude is settable.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// BeginFrame drops touches that ended or were canceled, marks the rest Stationary, then
    /// applies at most one queued event per finger in queue order. A key goes down in one frame and
    /// up in the next, and a key queued again waits until its up frame is over. Unlike Unity, a new
    /// touch always starts with tapCount 1.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, rawPosition, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
        public Vector3 rotationRate, rotationRateUnbiased, gravity = new Vector3(0, -1, 0), userAcceleration;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        struct Pending { public int finger; public Vector2 position; public TouchPhase phase; }

        static readonly List<Touch> current = new List<Touch>();
        static readonly List<Pending> queue = new List<Pending>();
        static readonly List<KeyCode> keyQueue = new List<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector3 mouse;

        public static readonly Gyroscope gyro = new Gyroscope();
        public static Vector3 acceleration { get; set; } = new Vector3(0, -1, 0);

        public static Touch[] touches => current.ToArray();
        public static Vector3 mousePosition => mouse;

        public static bool GetMouseButtonDown(int button) => button == 0 && current.Any(t => t.fingerId == 0 && t.phase == TouchPhase.Began);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>Queues a finger event; it takes effect at the start of a later frame.</summary>
        public static void QueueTouch(int finger, Vector2 position, TouchPhase phase) =>
            queue.Add(new Pending { finger = finger, position = position, phase = phase });
        /// <summary>Queues a key press: down in one frame, up in the next.</summary>
        public static void QueueKey(KeyCode key) => keyQueue.Add(key);
        /// <summary>Events still waiting for a frame.</summary>
        public static int pending => queue.Count + keyQueue.Count + held.Count;

        internal static void BeginFrame()
        {
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++)
            {
                Touch t = current[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                current[i] = t;
            }
            var moved = new HashSet<int>();
            foreach (Pending p in queue.ToList())
            {
                if (!moved.Add(p.finger)) continue;
                queue.Remove(p);
                int i = current.FindIndex(t => t.fingerId == p.finger);
                Touch t = i >= 0 ? current[i] : new Touch { fingerId = p.finger, position = p.position, tapCount = 1 };
                t.deltaPosition = p.position - t.position;
                t.position = t.rawPosition = p.position;
                t.phase = p.phase;
                t.deltaTime = Time.unscaledDeltaTime;
                if (i >= 0) current[i] = t; else current.Add(t);
                if (p.finger == 0) mouse = p.position;
            }
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            down.Clear();
            foreach (KeyCode k in keyQueue.ToList())
            {
                if (up.Contains(k) || down.Contains(k)) continue;
                keyQueue.Remove(k);
                down.Add(k);
                held.Add(k);
            }
        }

        internal static void Clear()
        {
            current.Clear();
            queue.Clear();
            keyQueue.Clear();
            down.Clear();
            held.Clear();
            up.Clear();
            gyro.attitude = Quaternion.identity;
        }
    }
}

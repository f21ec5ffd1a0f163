// Stand-in for Lean Touch (Lean.Touch): LeanTouch turns UnityEngine.Input's touches into fingers
// before the scripts' Update each frame and raises its events (down, up, tap, swipe, gesture);
// LeanGesture computes centre, delta, pinch and twist from a list of fingers. There is no UI
// raycaster here, so no finger is over the GUI.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>Only declared: nothing selects here, and the game passes null.</summary>
    public class LeanSelectable : MonoBehaviour { }

    public static class LeanTouch
    {
        /// <summary>Seconds within which a lifted finger counts as a tap or a swipe.</summary>
        public static float TapThreshold = 0.5f;
        /// <summary>Pixels a quick finger must travel to count as a swipe.</summary>
        public static float SwipeThreshold = 50;

        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerTap, OnFingerSwipe;
        public static event Action<List<LeanFinger>> OnGesture;

        static readonly List<LeanFinger> fingers = new List<LeanFinger>();

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Hook()
#pragma warning restore CA2255
        {
            PlayerLoop.beforeUpdate += Update;
            PlayerLoop.onReset += () =>
            {
                fingers.Clear();
                OnFingerDown = OnFingerUp = OnFingerTap = OnFingerSwipe = null;
                OnGesture = null;
            };
        }

        /// <summary>The fingers touching the screen now, or none when fewer than requiredFingerCount (0: any).</summary>
        public static List<LeanFinger> GetFingers(bool ignoreGuiFingers, int requiredFingerCount = 0, LeanSelectable requiredSelectable = null)
        {
            List<LeanFinger> list = fingers.FindAll(f => !f.Up && !(ignoreGuiFingers && f.StartedOverGui));
            return list.Count < requiredFingerCount ? new List<LeanFinger>() : list;
        }

        static void Update()
        {
            fingers.RemoveAll(f => f.Up);
            foreach (LeanFinger f in fingers)
            {
                f.LastScreenPosition = f.ScreenPosition;
                f.Down = false;
                f.Up = true; // until its touch is seen below
            }
            foreach (UnityEngine.Touch t in Input.touches)
            {
                LeanFinger f = fingers.Find(x => x.Index == t.fingerId);
                if (f == null)
                {
                    f = new LeanFinger { Index = t.fingerId, Down = true, StartScreenPosition = t.position, LastScreenPosition = t.position, startTime = Time.unscaledNow };
                    fingers.Add(f);
                }
                f.ScreenPosition = t.position;
                f.Up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            }
            foreach (LeanFinger f in fingers.ToArray())
            {
                if (f.Down) OnFingerDown?.Invoke(f);
                if (!f.Up) continue;
                if (f.Age <= TapThreshold && f.SwipeScreenDelta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(f);
                else if (f.Age <= TapThreshold) OnFingerTap?.Invoke(f);
                OnFingerUp?.Invoke(f);
            }
            List<LeanFinger> held = GetFingers(false);
            if (held.Count > 0) OnGesture?.Invoke(held);
        }
    }

    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition, LastScreenPosition, StartScreenPosition;
        /// <summary>Down: it touched the screen this frame; Up: it left the screen this frame.</summary>
        public bool Down, Up;
        internal double startTime;

        public float Age => (float)(Time.unscaledNow - startTime);
        public bool IsOverGui => false;
        public bool StartedOverGui => false;
        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;

        public Ray GetRay(Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            if (camera != null) return camera.ScreenPointToRay(ScreenPosition);
            Debug.LogError("LeanFinger: no camera to cast a ray from");
            return default;
        }

        /// <summary>The world point under the finger at the given distance in front of the camera.</summary>
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            if (camera != null) return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
            Debug.LogError("LeanFinger: no camera to find a world position with");
            return default;
        }

        /// <summary>The angle swept, clockwise positive, from the last position around lastReferencePoint to
        /// the current one around referencePoint.</summary>
        public float GetDeltaRadians(Vector2 referencePoint, Vector2 lastReferencePoint)
        {
            float d = Angle(ScreenPosition - referencePoint) - Angle(LastScreenPosition - lastReferencePoint);
            return d > Mathf.PI ? d - 2 * Mathf.PI : d < -Mathf.PI ? d + 2 * Mathf.PI : d;
        }

        static float Angle(Vector2 v) => Mathf.Atan2(v.x, v.y);
    }

    public static class LeanGesture
    {
        public static Vector2 GetScreenCenter(List<LeanFinger> fingers) => Center(fingers, false);
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers) => Center(fingers, false) - Center(fingers, true);

        /// <summary>Current over last average distance of the fingers to their centre; 1 for fewer than two.
        /// There is no mouse wheel here, so wheelSensitivity has nothing to act on.</summary>
        public static float GetPinchScale(List<LeanFinger> fingers, float wheelSensitivity = 0)
        {
            if (fingers.Count < 2) return 1;
            float last = Spread(fingers, true), now = Spread(fingers, false);
            return last > 0 ? now / last : 1;
        }

        public static float GetTwistDegrees(List<LeanFinger> fingers) => GetTwistRadians(fingers) * Mathf.Rad2Deg;

        /// <summary>The average angle the fingers turned about their centre, clockwise positive.</summary>
        public static float GetTwistRadians(List<LeanFinger> fingers)
        {
            if (fingers.Count < 2) return 0;
            Vector2 center = Center(fingers, false), lastCenter = Center(fingers, true);
            float sum = 0;
            foreach (LeanFinger f in fingers) sum += f.GetDeltaRadians(center, lastCenter);
            return sum / fingers.Count;
        }

        static Vector2 Center(List<LeanFinger> fingers, bool last)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in fingers) sum += last ? f.LastScreenPosition : f.ScreenPosition;
            return fingers.Count > 0 ? sum / fingers.Count : Vector2.zero;
        }

        static float Spread(List<LeanFinger> fingers, bool last)
        {
            Vector2 center = Center(fingers, last);
            float sum = 0;
            foreach (LeanFinger f in fingers) sum += ((last ? f.LastScreenPosition : f.ScreenPosition) - center).magnitude;
            return sum / fingers.Count;
        }
    }
}

// The host's and tests' fingers: taps, drags and two-finger gestures queued into Input, one step a
// frame, and frames run until the queue is empty.
using UnityEngine;

public static class Touches
{
    public static void Tap(Vector2 p)
    {
        Input.QueueTouch(0, p, TouchPhase.Began);
        Input.QueueTouch(0, p, TouchPhase.Ended);
        Settle();
    }

    public static void Drag(Vector2 from, Vector2 to, float seconds)
    {
        int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / PlayerLoop.frameTime));
        Input.QueueTouch(0, from, TouchPhase.Began);
        for (int i = 1; i <= steps; i++)
            Input.QueueTouch(0, Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
        Input.QueueTouch(0, to, TouchPhase.Ended);
        Settle();
    }

    /// <summary>Two fingers on opposite sides of the centre, going from one radius to the other while turning by the angle.</summary>
    public static void Pinch(Vector2 centre, float fromRadius, float toRadius, float degrees, float seconds)
    {
        int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / PlayerLoop.frameTime));
        for (int i = 0; i <= steps; i++)
        {
            float k = (float)i / steps;
            Vector2 arm = (Vector2)(Quaternion.Euler(0, 0, degrees * k) * Vector3.right) * Mathf.Lerp(fromRadius, toRadius, k);
            TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            Input.QueueTouch(0, centre + arm, phase);
            Input.QueueTouch(1, centre - arm, phase);
        }
        Vector2 end = (Vector2)(Quaternion.Euler(0, 0, degrees) * Vector3.right) * toRadius;
        Input.QueueTouch(0, centre + end, TouchPhase.Ended);
        Input.QueueTouch(1, centre - end, TouchPhase.Ended);
        Settle();
    }

    /// <summary>Runs frames until every queued event has been taken, and one more.</summary>
    public static void Settle()
    {
        while (Input.pending > 0) PlayerLoop.Frame();
        PlayerLoop.Frame();
    }
}

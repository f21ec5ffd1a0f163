// Stand-in for LeanTween's static entry points: each call starts a real tween that the player
// loop advances after the scripts' Update (scaled time, or unscaled with setIgnoreTimeScale).
// Tweens on destroyed objects are dropped; PlayerLoop.Reset clears them all.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    /// <summary>
    /// This list has no size limit, while LeanTween itself keeps a fixed pool of tweens, sized by
    /// LeanTween.init, and refuses new tweens once it is full.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        PlayerLoop.afterUpdate += Update;
        PlayerLoop.onReset += () => { tweens.Clear(); LTDescr.nextId = 0; };
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.dead || d.born == Time.frameCount) continue;
            try { if (!d.Step(d.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) d.dead = true; }
            catch (Exception e) { d.dead = true; Debug.LogException(e); }
        }
        tweens.RemoveAll(d => d.dead);
    }

    static LTDescr Add(GameObject go, UnityEngine.Object target, Vector4 to, float time, Func<Vector4> get, Action<Vector4> set)
    {
        var d = new LTDescr { go = go, target = target, to = to, time = time, get = get, set = set };
        tweens.Add(d);
        return d;
    }

    // ---- transforms: one channel of the Transform, whole or one axis -----------------------------

    enum Ch { Position, Local, Anchored, Scale, Euler }

    static Vector3 Get(Transform t, Ch c) => c switch
    {
        Ch.Position => t.position,
        Ch.Local => t.localPosition,
        Ch.Anchored => ((RectTransform)t).anchoredPosition3D,
        Ch.Scale => t.localScale,
        _ => t.localEulerAngles,
    };

    static void Set(Transform t, Ch c, Vector3 v)
    {
        if (c == Ch.Position) t.position = v;
        else if (c == Ch.Local) t.localPosition = v;
        else if (c == Ch.Anchored) ((RectTransform)t).anchoredPosition3D = v;
        else if (c == Ch.Scale) t.localScale = v;
        else t.localEulerAngles = v;
    }

    // An angle read back from the rotation, moved by whole turns to lie within half a turn of the target.
    static float Near(float a, float to) => to + Mathf.DeltaAngle(to, a);

    static LTDescr Vec(GameObject go, Ch c, Vector3 to, float time) => Add(go, go, to, time, () =>
    {
        Vector3 v = Get(go.transform, c);
        return c == Ch.Euler ? new Vector3(Near(v.x, to.x), Near(v.y, to.y), Near(v.z, to.z)) : v;
    }, v => Set(go.transform, c, v));

    static LTDescr Axis(GameObject go, Ch c, int axis, float to, float time) => Add(go, go, new Vector3(to, 0, 0), time, () =>
    {
        float a = Get(go.transform, c)[axis];
        return new Vector3(c == Ch.Euler ? Near(a, to) : a, 0, 0);
    }, v =>
    {
        Vector3 cur = Get(go.transform, c);
        cur[axis] = v.x;
        Set(go.transform, c, cur);
    });

    public static LTDescr move(GameObject go, Vector3 to, float time) => Vec(go, Ch.Position, to, time);
    public static LTDescr move(RectTransform rt, Vector3 to, float time) => Vec(rt.gameObject, Ch.Anchored, to, time);
    public static LTDescr moveX(GameObject go, float to, float time) => Axis(go, Ch.Position, 0, to, time);
    public static LTDescr moveX(RectTransform rt, float to, float time) => Axis(rt.gameObject, Ch.Anchored, 0, to, time);
    public static LTDescr moveY(GameObject go, float to, float time) => Axis(go, Ch.Position, 1, to, time);
    public static LTDescr moveY(RectTransform rt, float to, float time) => Axis(rt.gameObject, Ch.Anchored, 1, to, time);
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Vec(go, Ch.Local, to, time);
    public static LTDescr moveLocalX(GameObject go, float to, float time) => Axis(go, Ch.Local, 0, to, time);
    public static LTDescr moveLocalY(GameObject go, float to, float time) => Axis(go, Ch.Local, 1, to, time);
    public static LTDescr moveLocalZ(GameObject go, float to, float time) => Axis(go, Ch.Local, 2, to, time);
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Vec(go, Ch.Scale, to, time);
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => Vec(rt.gameObject, Ch.Scale, to, time);
    public static LTDescr scaleX(GameObject go, float to, float time) => Axis(go, Ch.Scale, 0, to, time);
    public static LTDescr scaleY(GameObject go, float to, float time) => Axis(go, Ch.Scale, 1, to, time);
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Vec(go, Ch.Euler, to, time);
    public static LTDescr rotateX(GameObject go, float to, float time) => Axis(go, Ch.Euler, 0, to, time);
    public static LTDescr rotateZ(GameObject go, float to, float time) => Axis(go, Ch.Euler, 2, to, time);

    // Turns by the tweened angle, frame by frame, so it adds to whatever else rotates the object.
    static LTDescr Around(GameObject go, Vector3 axis, float add, float time, Space space)
    {
        LTDescr d = null;
        d = Add(go, go, new Vector3(add, 0, 0), time, null, v =>
        {
            go.transform.Rotate(axis, v.x - d.last, space);
            d.last = v.x;
        });
        d.hasFrom = true;
        return d;
    }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time) => Around(go, axis, add, time, Space.World);
    public static LTDescr rotateAround(RectTransform rt, Vector3 axis, float add, float time) => Around(rt.gameObject, axis, add, time, Space.World);
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time) => Around(go, axis, add, time, Space.Self);

    // ---- splines: Catmull-Rom through the points, the first and last being only control points ---

    static LTDescr Spline(GameObject go, Vector3[] p, float time, bool local)
    {
        var pts = new List<Vector3>();
        int n = p.Length;
        Vector3 P(int i) => p[Mathf.Clamp(i, 0, n - 1)];
        for (int i = 1; i < n - 2 || i == 1; i++)
            for (int k = 0; k <= 16; k++)
            {
                if (k == 0 && i > 1) continue;
                float t = k / 16f, t2 = t * t, t3 = t2 * t;
                pts.Add(0.5f * (2 * P(i) + (P(i + 1) - P(i - 1)) * t + (2 * P(i - 1) - 5 * P(i) + 4 * P(i + 1) - P(i + 2)) * t2
                    + (3 * P(i) - P(i - 1) - 3 * P(i + 1) + P(i + 2)) * t3));
            }
        var len = new float[pts.Count];
        for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
        LTDescr d = null;
        d = Add(go, go, new Vector3(1, 0, 0), time, null, v =>
        {
            float at = Mathf.Clamp01(v.x) * len[len.Length - 1];
            int i = 1;
            while (i < len.Length - 1 && len[i] < at) i++;
            float seg = len[i] - len[i - 1];
            Vector3 pos = Vector3.Lerp(pts[i - 1], pts[i], seg > 0 ? (at - len[i - 1]) / seg : 1), dir = pts[i] - pts[i - 1];
            Transform t = go.transform;
            if (local) t.localPosition = pos; else t.position = pos;
            if (!d.orient2d || dir.sqrMagnitude < 1e-12f) return;
            Quaternion q = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
            if (local) t.localRotation = q; else t.rotation = q;
        });
        d.hasFrom = true;
        return d;
    }

    public static LTDescr moveSpline(GameObject go, Vector3[] path, float time) => Spline(go, path, time, false);
    public static LTDescr moveSplineLocal(GameObject go, Vector3[] path, float time) => Spline(go, path, time, true);

    // ---- colours: sprites, other renderers' materials, UI graphics --------------------------------

    static List<(Func<Color> get, Action<Color> set)> Colors(GameObject go, bool children)
    {
        var list = new List<(Func<Color>, Action<Color>)>();
        foreach (Component c in children ? go.GetComponentsInChildren<Component>(true) : go.GetComponents<Component>())
        {
            if (c is SpriteRenderer s) list.Add((() => s.color, v => s.color = v));
            else if (c is Renderer r) list.Add((() => r.material.color, v => r.material.color = v));
            else if (c is Graphic g) list.Add((() => g.color, v => g.color = v));
        }
        return list;
    }

    static LTDescr Alpha(GameObject go, float to, float time, bool children)
    {
        var cs = Colors(go, children);
        return Add(go, go, new Vector3(to, 0, 0), time, () => new Vector3(cs.Count > 0 ? cs[0].get().a : 1, 0, 0), v =>
        {
            foreach (var c in cs) { Color k = c.get(); k.a = v.x; c.set(k); }
        });
    }

    static LTDescr Tint(GameObject go, Color to, float time, bool children)
    {
        var cs = Colors(go, children);
        return Add(go, go, to, time, () => cs.Count > 0 ? cs[0].get() : Color.white, v =>
        {
            foreach (var c in cs) c.set(new Color(v.x, v.y, v.z, v.w));
        });
    }

    public static LTDescr alpha(GameObject go, float to, float time) => Alpha(go, to, time, true);
    public static LTDescr alpha(RectTransform rt, float to, float time) => Alpha(rt.gameObject, to, time, false);
    public static LTDescr alphaText(RectTransform rt, float to, float time) => Alpha(rt.gameObject, to, time, false);
    public static LTDescr color(GameObject go, Color to, float time) => Tint(go, to, time, true);
    public static LTDescr colorText(RectTransform rt, Color to, float time) => Tint(rt.gameObject, to, time, false);

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time) =>
        Add(group.gameObject, group, new Vector3(to, 0, 0), time, () => new Vector3(group.alpha, 0, 0), v => group.alpha = v.x);

    // ---- values, sequences, cancelling -------------------------------------------------------------

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(null, null, new Vector3(to, 0, 0), time, null, v => d.onUpdate?.Invoke(v.x));
        return d.setFrom(from);
    }

    public static LTSeq sequence() => new LTSeq();

    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in tweens) if (ReferenceEquals(d.go, go)) d.dead = true;
    }

    public static void cancel(RectTransform rt) => cancel(rt.gameObject);

    public static void cancel(int id)
    {
        foreach (LTDescr d in tweens) if (d.id == id) d.dead = true;
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in tweens) d.dead = true;
    }
}

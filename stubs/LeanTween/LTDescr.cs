// Stand-in for LeanTween's LTDescr (one running tween, configured through its set* chain) and
// LeanTweenType (the eases; 0 is notUsed). A tween interpolates a value of up to four numbers
// from its start to its end, eased, over its time; loops, delays and callbacks as LeanTween has them.
using System;
using UnityEngine;

public enum LeanTweenType
{
    notUsed, linear,
    /// <summary>
    /// Ordered so that Ease can work out each curve's family and kind from its number; LeanTween's
    /// own enum lists easeOutQuad before easeInQuad and has further members such as easeSpring and
    /// punch, so the numbers here differ from it.
    /// </summary>
    easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    easeShake
}

public class LTDescr
{
    internal static int nextId;
    /// <summary>
    /// Ids here are a running count from 1, restarted when PlayerLoop resets; LeanTween's own ids
    /// combine a pool slot with a use counter, so they are not small consecutive numbers.
    /// </summary>
    public int id = ++nextId;

    internal GameObject go;          // cancel(GameObject) matches it
    internal UnityEngine.Object target;          // the tween is dropped once this is destroyed
    internal Func<Vector4> get;
    internal Action<Vector4> set;
    internal Vector4 from, to;
    internal float time, delay, passed, speed, overshoot = 1, last;
    internal int repeat;             // legs left: 0 not set (once), -1 forever
    internal bool pingPong, looping, back, hasFrom, started, unscaled, destroyOnComplete, dead, orient2d;
    internal int born = Time.frameCount;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setEaseInQuad() => setEase(LeanTweenType.easeInQuad);
    public LTDescr setEaseInOutQuad() => setEase(LeanTweenType.easeInOutQuad);
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseOutQuart() => setEase(LeanTweenType.easeOutQuart);
    public LTDescr setEaseInSine() => setEase(LeanTweenType.easeInSine);
    public LTDescr setEaseOutSine() => setEase(LeanTweenType.easeOutSine);
    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);
    public LTDescr setEaseInExpo() => setEase(LeanTweenType.easeInExpo);
    public LTDescr setEaseOutExpo() => setEase(LeanTweenType.easeOutExpo);
    public LTDescr setEaseInOutExpo() => setEase(LeanTweenType.easeInOutExpo);
    public LTDescr setEaseInCirc() => setEase(LeanTweenType.easeInCirc);
    public LTDescr setEaseInBounce() => setEase(LeanTweenType.easeInBounce);
    public LTDescr setEaseInBack() => setEase(LeanTweenType.easeInBack);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEaseInOutBack() => setEase(LeanTweenType.easeInOutBack);
    public LTDescr setEaseInElastic() => setEase(LeanTweenType.easeInElastic);
    public LTDescr setEaseOutElastic() => setEase(LeanTweenType.easeOutElastic);
    public LTDescr setEaseShake() => setEase(LeanTweenType.easeShake);
    public LTDescr setOvershoot(float o) { overshoot = o; return this; }

    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setFrom(float f) => setFrom(new Vector3(f, 0, 0));
    public LTDescr setFrom(Vector3 f) { from = f; hasFrom = true; return this; }
    public LTDescr setPassed(float p) { passed = p; return this; }
    public LTDescr setSpeed(float s) { speed = s; return this; }
    public LTDescr setIgnoreTimeScale(bool b) { unscaled = b; return this; }
    public LTDescr setOrientToPath2d(bool b) { orient2d = b; return this; }
    // Each leg (one way, clamp or ping-pong) counts as one repeat; without a count a loop runs forever.
    public LTDescr setLoopClamp() { looping = true; pingPong = false; if (repeat == 0) repeat = -1; return this; }
    public LTDescr setLoopPingPong() { looping = pingPong = true; if (repeat == 0) repeat = -1; return this; }
    public LTDescr setRepeat(int n) { repeat = n; looping = true; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setDestroyOnComplete(bool b) { destroyOnComplete = b; return this; }

    /// <summary>Advances by dt; false once finished or dropped.</summary>
    internal bool Step(float dt)
    {
        if (!ReferenceEquals(target, null) && !target) return false;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return true;
            dt = -delay;
            delay = 0;
        }
        if (!started)
        {
            started = true;
            if (!hasFrom) from = get();
            if (speed > 0) time = Mathf.Sqrt(Sq(to.x - from.x) + Sq(to.y - from.y) + Sq(to.z - from.z) + Sq(to.w - from.w)) / speed;
        }
        passed += dt;
        while (passed >= time - 1e-6f)
        {
            Apply(back ? 0 : 1);
            if (repeat == 0 || repeat == 1)
            {
                dead = true;
                onComplete?.Invoke();
                if (destroyOnComplete && go) UnityEngine.Object.Destroy(go);
                return false;
            }
            if (repeat > 1) repeat--;
            passed = Mathf.Max(0, passed - time);
            if (pingPong) back = !back; else last = 0;
            if (time <= 0) return true;
        }
        Apply(back ? 1 - passed / time : passed / time);
        return true;
    }

    static float Sq(float f) => f * f;

    void Apply(float t)
    {
        float e = t <= 0 ? 0 : t >= 1 ? (ease == LeanTweenType.easeShake ? 0 : 1) : Ease(t);
        set(e == 1 ? to : new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e,
            from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e));
    }

    float Ease(float t)
    {
        int e = (int)ease;
        // One sine cycle here; LeanTween's easeShake follows its own shake curve instead, which
        // likewise starts and ends at zero.
        if (ease == LeanTweenType.easeShake) return Mathf.Sin(2 * Mathf.PI * t);
        if (e < 2) return t;
        int family = (e - 2) / 3, kind = (e - 2) % 3;
        if (kind == 0) return In(family, t);
        if (kind == 1) return 1 - In(family, 1 - t);
        return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
    }

    // The ease-in curve of each family (quad, cubic, quart, quint, sine, expo, circ, bounce, back, elastic).
    float In(int family, float t)
    {
        switch (family)
        {
            case 0: case 1: case 2: case 3: return Mathf.Pow(t, family + 2);
            case 4: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case 5: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
            case 6: return 1 - Mathf.Sqrt(Mathf.Max(0, 1 - t * t));
            case 7: return 1 - BounceOut(1 - t);
            case 8: float s = 1.70158f * overshoot; return t * t * ((s + 1) * t - s);
            // Elastic here is one fixed curve that ignores overshoot; LeanTween's elastic eases
            // also use the overshoot and period set on the tween.
            default: return t <= 0 || t >= 1 ? t : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((t * 10 - 10.75f) * 2 * Mathf.PI / 3);
        }
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
        if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
        return n * (t -= 2.625f / d) * t + 0.984375f;
    }
}

public class LTSeq
{
    float end;

    /// <summary>The appended tween starts once everything appended before it has finished.</summary>
    public LTSeq append(LTDescr d)
    {
        d.delay += end;
        end = d.delay + d.time;
        return this;
    }
}

// Stands in for the LeanTween tweening library: tweens advanced once a frame by the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeInCirc, easeOutCirc, punch }

public class LTDescr
{
    internal GameObject go;
    internal float time, delay, passed, ratio;
    internal Func<LTDescr, Action> begin;   // captures the start value when the delay ends, returns the step applying `ratio`
    internal Action apply, onComplete;
    internal Action<Color> onUpdate;
    Func<float, float> ease = t => t;
    bool punch;                             // `to` is an amount around the start, and the tween ends back at the start

    internal float L(float from, float to) { return from + (punch ? to : to - from) * ratio; }

    public LTDescr setEase(LeanTweenType type) { punch = type == LeanTweenType.punch; ease = t => Ease(type, t); return this; }
    public LTDescr setEase(AnimationCurve curve) { ease = curve.Evaluate; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setOnUpdate(Action<Color> action) { onUpdate = action; return this; }

    // true when the tween has reached its end value
    internal bool step(float dt)
    {
        float t = (passed += dt) - delay;
        if (t < 0) return false;
        if (apply == null) apply = begin(this);
        bool done = t >= time;
        ratio = ease(done ? 1f : t / time);
        apply();
        return done;
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: t -= 1; return t * t * t + 1;
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
            case LeanTweenType.easeInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
            case LeanTweenType.easeOutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
            case LeanTweenType.punch: return (float)(Math.Sin(t * Math.PI * 4.5) * (1 - t) * (1 - t));
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineLoop.onFrame += update;
        EngineLoop.onReset += tweens.Clear;
    }

    static void update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;  // cancelled by an earlier callback
            if (d.go == null) { tweens.Remove(d); continue; }  // destroyed
            if (!d.step(Time.deltaTime)) continue;
            tweens.Remove(d);
            d.onComplete?.Invoke();
        }
    }

    static LTDescr add(GameObject go, float time, Func<LTDescr, Action> begin)
    {
        LTDescr d = new LTDescr { go = go, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.go == go); }

    public static LTDescr value(GameObject go, Color from, Color to, float time)
    {
        return add(go, time, d => () => d.onUpdate?.Invoke(new Color(d.L(from.r, to.r), d.L(from.g, to.g), d.L(from.b, to.b), d.L(from.a, to.a))));
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return add(go, time, d => {
            Transform t = go.transform;
            float from = t.localPosition.x;
            return () => { Vector3 p = t.localPosition; t.localPosition = new Vector3(d.L(from, to), p.y, p.z); };
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return add(go, time, d => {
            Transform t = go.transform;
            float from = t.localPosition.y;
            return () => { Vector3 p = t.localPosition; t.localPosition = new Vector3(p.x, d.L(from, to), p.z); };
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return add(go, time, d => {
            Transform t = go.transform;
            Vector3 f = t.localScale;
            return () => t.localScale = new Vector3(d.L(f.x, to.x), d.L(f.y, to.y), d.L(f.z, to.z));
        });
    }

    // turns by `degrees` about `axis`, added to the Euler angles (exact for a turn about one axis, as the game makes)
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
    {
        return add(go, time, d => {
            Transform t = go.transform;
            Vector3 f = t.localEulerAngles;
            return () => { float a = degrees * d.ratio; t.localEulerAngles = new Vector3(f.x + axis.x * a, f.y + axis.y * a, f.z + axis.z * a); };
        });
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return add(go, time, d => {
            Transform t = go.transform;
            float from = t.localEulerAngles.z;
            return () => { Vector3 e = t.localEulerAngles; t.localEulerAngles = new Vector3(e.x, e.y, d.L(from, to)); };
        });
    }
}

// Stand-in for the LeanTween tweening library, with the calls that the game makes. Tweens really
// move localScale frame by frame, driven by a hidden MonoBehaviour as the library does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack }

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal bool scales;
    internal float delay, delayTotal, duration, elapsed;
    internal bool begun, callOnStart;
    internal int repeat = 1;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setOnCompleteOnStart(bool callOnStart) { this.callOnStart = callOnStart; return this; }
    public LTDescr setRepeat(int repeat) { this.repeat = repeat; return this; }

    internal float Eased(float t)
    {
        if (ease != LeanTweenType.easeOutBack)
        {
            return t;
        }
        const float s = 1.70158f;
        t -= 1;
        return t * t * ((s + 1) * t + s) + 1;
    }

    /// <summary>Advances the tween; returns false once it is over.</summary>
    internal bool Advance(float deltaTime)
    {
        if (!target)
        {
            return false;
        }
        if (!begun)
        {
            begun = true;
            delayTotal = delay;
            if (callOnStart && onComplete != null)
            {
                onComplete();
            }
        }
        if (delay > 0)
        {
            delay -= deltaTime;
            if (delay > 0)
            {
                return true;
            }
            if (scales)
            {
                from = target.transform.localScale;
            }
        }
        elapsed += deltaTime;
        float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        if (scales)
        {
            target.transform.localScale = from + (to - from) * Eased(t);
        }
        if (t < 1)
        {
            return true;
        }
        onComplete?.Invoke();
        elapsed = 0;
        delay = delayTotal;
        return repeat < 0 || --repeat > 0;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(LTDescr tween)
    {
        if (!runner)
        {
            tweens.Clear();
            var go = new GameObject("~LeanTween");
            runner = go.AddComponent<LeanTween>();
        }
        tween.from = tween.target.transform.localScale;
        // Tweens pile up here without limit. LeanTween itself holds 400 tweens by default unless
        // init asks for more, and it logs an error once that room is full.
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToList())
        {
            if (!tween.Advance(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr { target = gameObject, to = to, duration = time, scales = true });
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(new LTDescr { target = gameObject, delay = delayTime, onComplete = callback });
    }

    public static bool isTweening(GameObject gameObject)
    {
        return runner && tweens.Any(t => t.target == gameObject);
    }
}

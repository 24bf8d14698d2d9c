// Stand-in for the LeanTween tween library: scale tweens of a GameObject's localScale over time,
// with the ease the scripts ask for, advanced by the frame loop in scaled time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only linear and easeOutBack exist in this stub, while LeanTween offers many more ease types.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutBack
}

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float duration, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    internal float Eased(float t)
    {
        if (ease != LeanTweenType.easeOutBack)
            return t;
        const float c1 = 1.70158f, c3 = c1 + 1f;
        return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = new LTDescr { target = gameObject, from = gameObject.transform.localScale, to = to, duration = time };
        tweens.Add(tween);
        return tween;
    }

    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.elapsed += deltaTime;
            float t = tween.duration <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
            if (tween.target)
                tween.target.transform.localScale = tween.from + (tween.to - tween.from) * tween.Eased(t);
            if (t >= 1f || !tween.target)
                tweens.Remove(tween);
        }
    }

    internal static void Clear() { tweens.Clear(); }
}

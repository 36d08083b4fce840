// Stand-in for DOTween's DG.Tweening.Core, .Core.Easing, .Plugins.Options and .Plugins.Core.PathCore namespaces:
// the getter/setter delegates, the easing equations and the tween runner (advanced on EngineHost.onFrame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Runs every live tween once per frame (DOTween's TweenManager).
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int lastTickFrame = -1;

        internal static void Add(Tween t)
        {
            // EngineHost.Reset clears onFrame handlers: when ticks were missed, the tweens of the old run are dropped.
            int frame = EngineHost.frameCount;
            if (tweens.Count == 0)
                lastTickFrame = frame - 1;
            else if (frame < lastTickFrame || frame > lastTickFrame + 1)
                tweens.Clear();
            // Removing first keeps exactly one subscription, also after EngineHost.Reset.
            EngineHost.onFrame -= Tick;
            EngineHost.onFrame += Tick;
            tweens.Add(t);
        }

        internal static IEnumerable<Tween> Live()
        {
            return tweens.ToArray();
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens)
                t.active = false;
            tweens.Clear();
        }

        static void Tick()
        {
            lastTickFrame = EngineHost.frameCount;
            float scaled = Time.deltaTime;
            float unscaled = EngineHost.unscaledDeltaTime;
            // Tweens created during this pass start on the next frame.
            Tween[] snapshot = tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active)
                    continue;
                t.Advance(t.ignoreTimeScale ? unscaled : scaled);
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null)
                return;
            try { cb(); }
            catch (Exception e)
            {
                // DOTween's safe mode: an error inside a callback does not stop the other tweens.
                Debug.LogException(e);
            }
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    // DOTween's EaseManager: Robert Penner's equations (plus DOTween's Flash), time in 0..duration -> 0..1.
    internal static class EaseManager
    {
        const float Overshoot = 1.70158f;       // DOTween's default overshootOrAmplitude
        const float Period = 0f;                // DOTween's default period

        internal static float Evaluate(Ease? ease, float time, float duration)
        {
            if (duration <= 0f)
                return 1f;
            float t = time / duration;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(Math.Max(0f, 1f - t * t)) - 1f);
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutQuart:
                    t -= 1f;
                    return -(t * t * t * t - 1f);
                case Ease.OutExpo:
                    return time >= duration ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.Flash:
                    return Flash(time, duration, Overshoot, Period);
                default:
                    // DOTween's default ease (Ease.OutQuad)
                    return -t * (t - 2f);
            }
        }

        // DOTween's Flash ease: overshootOrAmplitude flashes going forward and back.
        static float Flash(float time, float duration, float overshoot, float period)
        {
            int stepIndex = (int)Math.Ceiling(time / duration * overshoot);
            if (stepIndex < 1) stepIndex = 1;
            float stepDuration = duration / overshoot;
            time -= stepDuration * (stepIndex - 1);
            float dir = stepIndex % 2 != 0 ? 1f : -1f;
            if (dir < 0) time -= stepDuration;
            float res = time * dir / stepDuration;
            // weighted part (period 0 leaves res as it is)
            float easedRes = 0, finalDecimals = 0;
            if (dir > 0 && (int)overshoot % 2 == 0) stepIndex++;
            else if (dir < 0 && (int)overshoot % 2 != 0) stepIndex++;
            if (period > 0)
            {
                float truncated = (float)Math.Truncate(overshoot);
                finalDecimals = overshoot - truncated;
                if (truncated % 2 > 0) finalDecimals = 1 - finalDecimals;
                finalDecimals = finalDecimals * stepIndex / overshoot;
                easedRes = res * (overshoot - stepIndex) / overshoot;
            }
            else if (period < 0)
            {
                period = -period;
                easedRes = res * stepIndex / overshoot;
            }
            res += (easedRes - res) * period + finalDecimals;
            return res > 1 ? 1 : res;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal class NamespacePlaceholder { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal class NamespacePlaceholder { }
}

// Stand-in for DOTween's DG.Tweening.DOTween and DOVirtual: generic tweens, kill by target, delayed calls.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));
        }

        // Kills every tween whose target is targetOrId; with complete, each first jumps to its end (OnComplete).
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
                return 0;
            int n = 0;
            foreach (Tween t in TweenManager.Live())
            {
                if (!t.active || !ReferenceEquals(t.target, targetOrId))
                    continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        // Host-side (start/tests): kills every tween at once, without callbacks (DOTween.Clear).
        public static void Clear(bool destroy = false)
        {
            TweenManager.Clear();
        }
    }

    public static class DOVirtual
    {
        // A tween of delay seconds (unscaled when ignoreTimeScale) that calls callback when it completes.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tween t = new DelayedCallTween(delay);
            t.ignoreTimeScale = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }

        sealed class DelayedCallTween : Tween
        {
            internal DelayedCallTween(float delay) : base(null, delay) { ease = Ease.Linear; }
        }
    }
}

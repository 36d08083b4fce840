// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions: chained settings and Kill.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// These settings skip only a null tween, so a killed tween still takes them here; DOTween
        /// also ignores a setting on a tween that is no longer active.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay < 0f ? 0f : delay;
            return t;
        }

        // loops -1 is infinite.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return SetLoops(t, loops);
        }

        // The object DOTween.Kill(target) finds the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            if (t != null) t.autoKill = true;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // With complete, the tween first jumps to its end and raises OnComplete (not for infinite loops).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
                return;
            if (complete)
                t.Complete();
            t.active = false;
        }
    }
}

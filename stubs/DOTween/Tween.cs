// Stand-in for DOTween's DG.Tweening.Tween and Tweener: a tween's settings, callbacks, delay, loops and playback.
// Playback (DOTween's TweenManager.Update): after the delay the tween starts, reading its start value then,
// moves on by the frame's delta time, raises OnStart/OnUpdate/OnComplete, and is killed when done (autoKill).
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool active = true;
        internal object target;
        internal bool ignoreTimeScale;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal Ease? ease;                    // null: DOTween's default ease (OutQuad)
        internal TweenCallback onStart, onUpdate, onComplete;

        float elapsedDelay;
        bool delayComplete, started, completed;
        double position;                        // time played over all loops

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration < 0f ? 0f : duration;
            TweenManager.Add(this);
        }

        // reads the start value (at the first update after the delay)
        internal virtual void Startup() { }
        // applies the eased progress 0..1 (may overshoot)
        internal virtual void Apply(float easedValue) { }

        bool TargetIsGone()
        {
            // DOTween's safe mode: a tween whose Unity target was destroyed is killed silently.
            UnityEngine.Object uo = target as UnityEngine.Object;
            return !ReferenceEquals(uo, null) && !uo;
        }

        internal void Advance(float dt)
        {
            if (TargetIsGone()) { active = false; return; }
            if (completed) return;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            if (!DoStartup()) return;
            position += dt;

            bool done;
            float loopTime;
            int completedLoops;
            if (duration <= 0f)
            {
                done = loops >= 0;          // duration 0 completes on its first update
                completedLoops = 0;
                loopTime = 0f;
            }
            else
            {
                completedLoops = (int)Math.Floor(position / duration);
                done = loops >= 0 && completedLoops >= Math.Max(1, loops);
                loopTime = (float)(position - completedLoops * (double)duration);
            }
            if (!(done ? ApplyFinal() : ApplyAt(completedLoops, loopTime))) return;
            TweenManager.Call(onUpdate);
            if (done)
                Finish();
        }

        bool DoStartup()
        {
            if (started) return true;
            started = true;
            try { Startup(); }
            catch (Exception) { active = false; return false; }   // safe mode: the getter failed
            TweenManager.Call(onStart);
            return active;
        }

        bool ApplyAt(int completedLoops, float loopTime)
        {
            bool forward = loopType != LoopType.Yoyo || completedLoops % 2 == 0;
            float t = forward ? loopTime : duration - loopTime;
            return SafeApply(EaseManager.Evaluate(ease, t, duration));
        }

        bool ApplyFinal()
        {
            // After the last loop: the end value, or the start value after an even number of yoyo loops.
            int n = Math.Max(1, loops);
            bool atEnd = loopType != LoopType.Yoyo || n % 2 == 1;
            return SafeApply(atEnd ? EaseManager.Evaluate(ease, duration, duration) : EaseManager.Evaluate(ease, 0f, duration));
        }

        bool SafeApply(float v)
        {
            try { Apply(v); return true; }
            catch (Exception) { active = false; return false; }   // safe mode: the setter's target is gone
        }

        void Finish()
        {
            completed = true;
            if (autoKill) active = false;
            TweenManager.Call(onComplete);
        }

        // DOTween's Complete(): jumps to the end and raises OnComplete (not for infinite loops).
        internal void Complete()
        {
            if (!active || completed || loops < 0) return;
            if (TargetIsGone()) { active = false; return; }
            delayComplete = true;
            if (!DoStartup()) return;
            if (!ApplyFinal()) return;
            TweenManager.Call(onUpdate);
            Finish();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
    }
}

namespace DG.Tweening.Core
{
    // A tweener of one value of type T between the value read at startup and endValue.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> prepareEnd;
        readonly T endValue;
        T startValue, changeEnd;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T> prepareEnd = null) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.prepareEnd = prepareEnd;
        }

        internal override void Startup()
        {
            startValue = getter();
            changeEnd = prepareEnd != null ? prepareEnd(startValue) : endValue;
        }

        internal override void Apply(float e)
        {
            setter(lerp(startValue, changeEnd, e));
        }
    }
}

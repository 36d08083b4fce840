// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Transform shortcuts) and the DOTweenModuleUI /
// DOTweenModuleSprite shortcuts. Each tween's target is the component it was called on (DOTween.Kill(target)).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = Snap(v, snapping),
                endValue, duration, Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.position.x,
                v => { Vector3 p = target.position; p.x = Snap(v, snapping); target.position = p; },
                endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.position.y,
                v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; },
                endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping),
                endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.x,
                v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; },
                endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; },
                endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        // Fast: from the current local euler angles to endValue by the shortest way on each axis.
        // LocalAxisAdd: adds endValue (euler degrees) to the start rotation around the local axes.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                return new ValueTweener<RotationValue>(target,
                    () => new RotationValue { start = target.localRotation },
                    v => target.localRotation = Rotations.Multiply(v.start, Quaternion.Euler(v.euler)),
                    new RotationValue { euler = endValue }, duration,
                    (a, b, t) => new RotationValue { start = a.start, euler = b.euler * t },
                    s => new RotationValue { start = s.start, euler = endValue });
            }
            // Every mode but LocalAxisAdd runs as Fast here. In DOTween, FastBeyond360 can turn
            // past 360 degrees and WorldAxisAdd adds the rotation around world axes.
            return new ValueTweener<Vector3>(target, () => Rotations.ToEuler(target.localRotation),
                v => target.localRotation = Quaternion.Euler(v), endValue, duration, Lerp,
                start => start + Rotations.ShortestChange(start, endValue));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        internal struct RotationValue
        {
            public Quaternion start;
            public Vector3 euler;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration,
                (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        static Tweener FadeGraphic(Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration,
                (a, b, t) => a + (b - a) * t);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }
    }
}

namespace DG.Tweening.Core
{
    // Quaternion arithmetic for the rotation shortcuts (Unity's euler order: Z, then X, then Y).
    internal static class Rotations
    {
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion
            {
                x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
            };
        }

        // Quaternion.eulerAngles: degrees in 0..360.
        internal static Vector3 ToEuler(Quaternion q)
        {
            double sinX = 2.0 * (q.w * q.x - q.y * q.z);
            sinX = Math.Max(-1.0, Math.Min(1.0, sinX));
            double x = Math.Asin(sinX);
            double y, z;
            if (Math.Abs(sinX) > 0.9999)
            {
                // gimbal lock: all of the remaining rotation is put on y
                y = Math.Atan2(2.0 * (q.w * q.y - q.x * q.z), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0;
            }
            else
            {
                y = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            return new Vector3(Deg360(x), Deg360(y), Deg360(z));
        }

        static float Deg360(double rad)
        {
            double d = rad * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            if (d >= 359.9995) d = 0;
            return (float)d;
        }

        // DOTween's RotateMode.Fast: each axis turns by at most 180 degrees.
        internal static Vector3 ShortestChange(Vector3 start, Vector3 end)
        {
            return new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
        }

        static float Shortest(float start, float end)
        {
            if (end > 360) end %= 360;
            float change = end - start;
            float abs = Math.Abs(change);
            if (abs > 180) change = change > 0 ? -(360 - abs) : 360 - abs;
            return change;
        }
    }
}

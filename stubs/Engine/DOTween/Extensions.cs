// Stand-in for DOTween's extension methods (package not available here): the shortcuts on Transform, the
// SetDelay/SetSpeedBased/SetEase settings and the tween controls (Play, Kill, Complete, IsPlaying).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Tweens
    {
        internal static Tweener Vector(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, object target) =>
            new ValueTweener<Vector3>(get, set, end, duration, Vector3.LerpUnclamped, (a, b) => (b - a).magnitude) { target = target };

        internal static Tweener Rotation(Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration, object target) =>
            new ValueTweener<Quaternion>(get, set, end, duration, Quaternion.SlerpUnclamped, Quaternion.Angle) { target = target };
    }

    /// <summary>
    /// DOLocalMove ignores its snapping argument here, while DOTween rounds the tweened values to
    /// whole numbers when snapping is true.
    /// </summary>
    public static class ShortcutExtensions
    {
        // ---- Transform: move ----
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweens.Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);

        // ---- Transform: rotate ----
        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Tweens.Rotation(() => target.localRotation, q => target.localRotation = q, endValue, duration, target);

        // ---- Transform: scale ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweens.Vector(() => target.localScale, v => target.localScale = v, endValue, duration, target);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startupDone) t.delay = Math.Max(0f, delay);
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null && t.active) t.ease = ease; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { if (t != null && t.active && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }
    }

    public static class TweenExtensions
    {
        // A tween plays from its creation and nothing pauses it, so Play has nothing to start.
        public static T Play<T>(this T t) where T : Tween => t;
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Complete();
        public static bool IsPlaying(this Tween t) => t != null && t.active;
    }
}

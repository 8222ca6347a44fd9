// Stand-in for DOTween's extension methods (package not available here): the shortcuts on Transform and Material,
// the Set*/On* settings and the tween controls (Play, Pause, Kill, Complete, Restart, IsPlaying, IsActive...).
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Tweens
    {
        internal static float LerpFloat(float a, float b, float w) => a + (b - a) * w;
        internal static float DistFloat(float a, float b) => Math.Abs(b - a);

        internal static Tweener Vector(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, object target) =>
            new ValueTweener<Vector3>(get, set, end, duration, Vector3.LerpUnclamped, (a, b) => (b - a).magnitude, (a, b) => a + b) { target = target };

        internal static Tweener Rotation(Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration, object target) =>
            new ValueTweener<Quaternion>(get, set, end, duration, Quaternion.SlerpUnclamped, Quaternion.Angle, (a, b) => a * b) { target = target };

        internal static Tweener Color(Func<Color> get, Action<Color> set, Color end, float duration, object target) =>
            new ValueTweener<Color>(get, set, end, duration, UnityEngine.Color.LerpUnclamped,
                (a, b) => ((Vector4)b - (Vector4)a).magnitude, (a, b) => a + b) { target = target };
    }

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
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        // ---- kill/complete by target ----
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startupDone) t.delay = Math.Max(0f, delay);
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null && t.active) t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null && t.active) { t.ease = ease; t.overshoot = overshoot; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (t != null && t.active) { t.ease = ease; t.overshoot = amplitude; t.period = period; } return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null && t.active && !t.startupDone) t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null && t.active && !t.startupDone) { t.SetLoops(loops); t.loopType = loopType; } return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween => t.SetSpeedBased(true);
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { if (t != null && t.active && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }
        public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t != null && t.active && !t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { if (t != null && t.active) t.updateType = updateType; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; }
            return t;
        }
        public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null && t.active) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null && t.active) t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null && t.active) t.target = target; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t?.Play(); return t; }
        public static T Pause<T>(this T t) where T : Tween { t?.Pause(); return t; }
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Complete();
        public static void Complete(this Tween t, bool withCallbacks) => t?.Complete();
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.Rewind(includeDelay, true);
        }
        public static void Rewind(this Tween t, bool includeDelay = true) => t?.Rewind(includeDelay, false);
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying && !t.isComplete;
        public static float Delay(this Tween t) => t != null && t.active ? t.delay : 0f;
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (!includeLoops || t.loops == 1) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.fullPosition : t.position;
        }
    }
}

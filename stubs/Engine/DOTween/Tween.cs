// Stand-in for DOTween's Tween and Tweener (package not available here): a small tween engine driven by the frame
// loop. A tween plays on creation; after its delay it reads its start value, moves its target from start to end over
// its duration in scaled simulated time (SpeedBased: duration = distance / speed), then completes and is killed.
// Tweens whose target object is destroyed are killed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public bool active { get; internal set; } = true;

        internal object target;
        internal bool isSpeedBased;
        internal float delay;
        internal float elapsedDelay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal bool startupDone;
        internal float position;

        protected Tween() => TweenManager.Add(this);

        // Reads the start value; a speed-based tween turns its speed into a duration here.
        internal abstract void Startup();
        // Sets the target to the value at weight w (0 start, 1 end; beyond for overshooting eases).
        internal abstract void ApplyWeight(float w);

        internal bool TargetGone() => target is UnityEngine.Object o && !o;

        void DoStartup()
        {
            if (startupDone) return;
            startupDone = true;
            Startup();
        }

        internal void Advance(float dt)
        {
            if (!active) return;
            if (TargetGone()) { Kill(false); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            DoStartup();
            if (!active) return;
            position += dt;
            if (position >= duration) { GotoEnd(); return; }
            ApplyWeight(EaseCurves.Evaluate(ease, position / duration));
        }

        void GotoEnd()
        {
            ApplyWeight(1f);
            Kill(false);
        }

        internal void Complete()
        {
            if (!active) return;
            if (TargetGone()) { Kill(false); return; }
            DoStartup();
            if (!active) return;
            GotoEnd();
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }
    }

    public abstract class Tweener : Tween { }

    // A tweener of one value of type T through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, float> distance;
        readonly float durationOrSpeed;
        readonly T endValue;
        T startValue;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.distance = distance;
            durationOrSpeed = duration;
            this.duration = duration;
        }

        internal override void Startup()
        {
            try
            {
                startValue = getter();
                if (isSpeedBased) duration = durationOrSpeed > 0f ? distance(startValue, endValue) / durationOrSpeed : 0f;
            }
            catch (Exception e) { Debug.LogException(e); Kill(false); }
        }

        internal override void ApplyWeight(float w)
        {
            try { setter(lerp(startValue, endValue, w)); }
            catch (Exception e) { Debug.LogException(e); Kill(false); }
        }
    }

    // Steps the live tweens each frame, after Update.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.AfterUpdate += Step;
            Engine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Step()
        {
            foreach (var t in tweens.ToList()) t.Advance(Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }
    }
}

// Stand-in for DOTween's Tween and Tweener (package not available here): a small tween engine driven by the frame
// loop. A tween plays on creation; after its delay it reads its start value, moves its target from start to end over
// its duration in simulated time (scaled unless SetUpdate(true); SpeedBased: duration = distance / speed), then
// completes, calls OnComplete and is killed (autoKill). Tweens whose target object is destroyed are killed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;

        public bool active { get; internal set; } = true;
        public bool isRelative { get; internal set; }
        public bool isIndependentUpdate { get; internal set; }
        public bool isSpeedBased { get; internal set; }
        public float fullPosition => completedLoops * duration + position;

        internal UpdateType updateType = UpdateType.Normal;
        internal float delay;
        internal float elapsedDelay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        internal float overshoot = 1.70158f;
        internal float period;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool started;
        internal float position;
        internal int completedLoops;
        internal TweenCallback onStart;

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
            if (!started)
            {
                started = true;
                Invoke(onStart);
            }
        }

        internal void Advance(float dt)
        {
            if (!active || !isPlaying || isComplete) return;
            if (TargetGone()) { Kill(false); return; }
            dt *= timeScale;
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
            while (position >= duration)
            {
                bool moreLoops = loops < 0 || completedLoops < loops - 1;
                if (!moreLoops) { GotoEnd(); return; }
                if (duration <= 0f) { position = 0f; break; }
                position -= duration;
                completedLoops++;
                Invoke(onStepComplete);
                if (!active || !isPlaying) return;
            }
            Apply();
            Invoke(onUpdate);
        }

        void Apply()
        {
            float t = duration > 0f ? Mathf.Clamp01(position / duration) : 1f;
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            float w = EaseCurves.Evaluate(ease, backwards ? 1f - t : t, overshoot, period);
            if (loopType == LoopType.Incremental) w += completedLoops;
            ApplyWeight(w);
        }

        void GotoEnd()
        {
            if (loops > 0) completedLoops = loops - 1;
            position = duration;
            Apply();
            isComplete = true;
            isPlaying = false;
            Invoke(onUpdate);
            Invoke(onStepComplete);
            Invoke(onComplete);
            if (autoKill) Kill(false);
        }

        internal void Complete()
        {
            if (!active || isComplete || loops < 0) return;
            if (TargetGone()) { Kill(false); return; }
            elapsedDelay = delay;
            DoStartup();
            if (!active) return;
            GotoEnd();
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete)
            {
                Complete();
                if (!active) return;
            }
            active = false;
            isPlaying = false;
            Invoke(onKill);
        }

        internal void Play()
        {
            if (!active || isComplete || isPlaying) return;
            isPlaying = true;
            Invoke(onPlay);
        }

        internal void Pause()
        {
            if (!active || !isPlaying) return;
            isPlaying = false;
            Invoke(onPause);
        }

        internal void Rewind(bool includeDelay, bool play)
        {
            if (!active) return;
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            elapsedDelay = includeDelay ? 0f : delay;
            if (startupDone && !TargetGone()) ApplyWeight(0f);
            if (play) Play();
            else if (isPlaying) { isPlaying = false; Invoke(onRewind); }
        }

        void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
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
        readonly Func<T, T, T> add;
        readonly float durationOrSpeed;
        T startValue;
        T endValue;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.distance = distance;
            this.add = add;
            durationOrSpeed = duration;
            this.duration = duration;
        }

        internal override void Startup()
        {
            try
            {
                startValue = getter();
                if (isRelative) endValue = add(startValue, endValue);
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

    // Steps the live tweens each frame (after Update; fixed-update tweens each fixed step).
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.AfterUpdate += () => Step(false, 0f);
            Engine.FixedStep += dt => Step(true, dt);
            Engine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tween t) => tweens.Add(t);

        internal static List<Tween> All() { tweens.RemoveAll(t => !t.active); return tweens.ToList(); }

        static void Step(bool fixedStep, float fixedDt)
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.active) continue;
                if (t.updateType == UpdateType.Manual || (t.updateType == UpdateType.Fixed) != fixedStep) continue;
                float dt = fixedStep ? fixedDt : t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Advance(dt * DOTween.timeScale);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

// Stand-in for Unity's ParticleSystem, its main and emission modules, MinMaxCurve/MinMaxGradient and
// ParticleSystemRenderer (engine not available here): nothing is simulated or drawn. A system plays from Play
// (or on activation with playOnAwake) until startDelay + duration pass in simulated time (unless loop); the
// particles it emitted then stay alive for startLifetime, so isPlaying and IsAlive hold until they are gone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] ParticleSystemCurveMode m_Mode;
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMax = constant; }
            /// <summary>
            /// The first argument is discarded, so this curve keeps only the upper constant and has
            /// no constantMin, unlike Unity, which stores both ends of the range.
            /// </summary>
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMax = max; }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Color m_ColorMax;

            public MinMaxGradient(Color color) { m_Mode = ParticleSystemGradientMode.Color; m_ColorMax = color; }
            /// <summary>
            /// The first colour is discarded, so the gradient keeps only the upper colour, unlike
            /// Unity, which stores colorMin as well as colorMax.
            /// </summary>
            public MinMaxGradient(Color min, Color max) { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMax = max; }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>Writes through to its system, like Unity's module structs.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.m_Duration; set => ps.m_Duration = Mathf.Max(0.05f, value); }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public MinMaxCurve startDelay { get => ps.m_StartDelay; set => ps.m_StartDelay = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            /// <summary>
            /// startSize, startColor, gravityModifier, simulationSpace and scalingMode are only
            /// stored in this stub. Nothing reads them, unlike Unity, where they shape the
            /// particles that are emitted.
            /// </summary>
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public MinMaxCurve gravityModifier { get => ps.m_GravityModifier; set => ps.m_GravityModifier = value; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = Math.Max(0, value); }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.m_SimulationSpace; set => ps.m_SimulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => ps.m_ScalingMode; set => ps.m_ScalingMode = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
        }

        static readonly List<ParticleSystem> live = new List<ParticleSystem>();

        static ParticleSystem()
        {
            Engine.AfterUpdate += TickAll;
            Engine.Resetting += () => live.Clear();
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartDelay = 0f;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] MinMaxCurve m_GravityModifier = 0f;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f;

        [NonSerialized] bool emitting;
        [NonSerialized] bool paused;
        [NonSerialized] float elapsed;        // simulated seconds since Play, start delay included
        [NonSerialized] float particlesLeft;  // how long emitted particles live on after emission ended
        [NonSerialized] bool hasParticles;
        [NonSerialized] bool wasActive;
        [NonSerialized] bool registered;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public bool isEmitting => emitting && !paused;
        public bool isPlaying => !paused && (emitting || particlesLeft > 0f);
        public bool isStopped => !paused && !emitting && particlesLeft <= 0f;

        /// <summary>Playback position in seconds within the duration.</summary>
        public float time
        {
            get => Mathf.Max(0f, elapsed - m_StartDelay.constantMax);
            set => elapsed = m_StartDelay.constantMax + Mathf.Max(0f, value);
        }

        void Awake()
        {
            Register();
            wasActive = true;
            if (m_PlayOnAwake) PlaySelf();
        }

        void Register()
        {
            if (registered || gameObject == null || gameObject.isAsset) return;
            registered = true;
            live.Add(this);
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) ps.PlaySelf();
        }

        void PlaySelf()
        {
            if (gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
            Register();
            if (paused) { paused = false; return; }
            if (emitting) return;
            emitting = true;
            elapsed = 0f;
            hasParticles = false;
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren)) ps.StopSelf(stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        void StopSelf(bool clear)
        {
            if (emitting) EndEmission();
            emitting = false;
            paused = false;
            elapsed = 0f;
            if (clear) particlesLeft = 0f;
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) if (ps.isPlaying) ps.paused = true;
        }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) { ps.particlesLeft = 0f; ps.hasParticles = false; }
        }

        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Systems(withChildren).Any(ps => ps.emitting || ps.particlesLeft > 0f);

        void EndEmission()
        {
            emitting = false;
            // After emission ends, every particle here lives for the upper lifetime constant.
            // Unity picks each particle's lifetime within the range, and with curve modes it
            // evaluates the curve.
            if (hasParticles) particlesLeft = Mathf.Max(particlesLeft, m_StartLifetime.constantMax);
            hasParticles = false;
        }

        static void TickAll()
        {
            foreach (var ps in live.ToList())
            {
                if (ps.destroyed) { live.Remove(ps); ps.registered = false; continue; }
                ps.Tick(Time.deltaTime);
            }
        }

        void Tick(float dt)
        {
            bool active = gameObject.activeInHierarchy;
            if (!active)
            {
                if (wasActive) { emitting = paused = false; elapsed = particlesLeft = 0f; hasParticles = false; }
                wasActive = false;
                return;
            }
            if (!wasActive)
            {
                wasActive = true;
                if (m_PlayOnAwake) PlaySelf();
            }
            if (paused) return;
            dt *= m_SimulationSpeed;
            if (particlesLeft > 0f) particlesLeft = Mathf.Max(0f, particlesLeft - dt);
            if (!emitting) return;
            elapsed += dt;
            float delay = m_StartDelay.constantMax;
            // No particles are counted or moved here: a single flag records that anything was
            // emitted once the delay has passed. In Unity, rateOverTime sets how many particles
            // are spawned each second.
            if (elapsed > delay && m_EmissionEnabled && m_RateOverTime.constantMax > 0f && m_MaxParticles > 0) hasParticles = true;
            if (!m_Loop && elapsed >= delay + m_Duration) EndEmission();
            else if (m_Loop && elapsed >= delay + m_Duration) elapsed = delay + (elapsed - delay) % m_Duration;
        }
    }
}

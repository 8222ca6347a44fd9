// Stand-in for Unity's legacy Animation component and AnimationState (engine not available here): Play starts a
// clip's state, which plays for the clip's length (divided by its speed) in simulated time unless it loops.
// A clip name the component does not hold gets a 1 s placeholder clip, as missing art does elsewhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
    }

    public sealed class Animation : Behaviour
    {
        static readonly List<Animation> live = new List<Animation>();

        static Animation()
        {
            Engine.AfterUpdate += TickAll;
            Engine.Resetting += () => live.Clear();
        }

        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        [NonSerialized] readonly List<AnimationState> states = new List<AnimationState>();
        [NonSerialized] bool statesBuilt;
        [NonSerialized] bool registered;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }

        void Awake() => Register();
        void OnEnable()
        {
            Register();
            if (playAutomatically && m_Animation != null) Play();
        }
        void OnDisable() => Stop();

        void Register()
        {
            if (registered || gameObject == null || gameObject.isAsset) return;
            registered = true;
            live.Add(this);
        }

        List<AnimationState> States()
        {
            if (!statesBuilt)
            {
                statesBuilt = true;
                foreach (var c in m_Animations)
                    if (c != null && states.All(s => s.name != c.name)) states.Add(new AnimationState(c, c.name));
            }
            if (m_Animation != null && states.All(s => s.clip != m_Animation)) states.Add(new AnimationState(m_Animation, m_Animation.name));
            return states;
        }

        AnimationState Find(string name) => States().FirstOrDefault(s => s.name == name);

        public AnimationState this[string name]
        {
            get
            {
                var s = Find(name);
                // Unity's indexer returns null for an unknown name. This stub adds a 1 s
                // placeholder clip under that name and returns its state.
                if (s == null && name != null) { AddClip(new AnimationClip { name = name }, name); s = Find(name); }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var list = States();
            list.RemoveAll(s => s.name == newName);
            list.Add(new AnimationState(clip, newName));
            if (!m_Animations.Contains(clip)) m_Animations = m_Animations.Append(clip).ToArray();
        }

        public bool isPlaying => States().Any(s => s.enabled);

        public bool Play() => m_Animation != null && Play(m_Animation.name);
        public bool Play(string animation)
        {
            if (gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return false;
            var target = this[animation];
            if (target == null) return false;
            Register();
            foreach (var s in States())
                if (s != target && s.enabled) { s.enabled = false; s.time = 0f; }
            if (!target.enabled) { target.enabled = true; target.time = target.speed < 0 ? target.length : 0f; }
            return true;
        }

        public void Stop()
        {
            foreach (var s in States()) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            var s = Find(name);
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        WrapMode EffectiveWrap(AnimationState s) => s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;

        static void TickAll()
        {
            foreach (var a in live.ToList())
            {
                if (a.destroyed) { live.Remove(a); a.registered = false; continue; }
                if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            }
        }

        void Tick(float dt)
        {
            foreach (var s in States())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                var wrap = EffectiveWrap(s);
                if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) continue;
                bool ended = s.speed >= 0 ? s.time >= s.length : s.time <= 0f;
                if (!ended) continue;
                if (wrap == WrapMode.ClampForever) { s.time = Mathf.Clamp(s.time, 0f, s.length); continue; }
                s.enabled = false;
                s.time = 0f;
            }
        }
    }
}

// Stand-in for Unity's AudioSource and AudioListener (engine not available here): nothing is heard; a source plays
// its clip for the clip's length (over |pitch|) in simulated time, looping if loop is set, and one-shots likewise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        static AudioListener() => Engine.Resetting += () => { s_Volume = 1f; pause = false; };

        public static float volume { get => s_Volume; set => s_Volume = value; }
        public static bool pause { get; set; }
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> live = new List<AudioSource>();

        static AudioSource()
        {
            Engine.AfterUpdate += TickAll;
            Engine.Resetting += () => live.Clear();
        }

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500f;
        public int priority { get; set; } = 128;

        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float position;
        [NonSerialized] float delay;
        [NonSerialized] readonly List<float> oneShotsLeft = new List<float>();
        [NonSerialized] bool registered;

        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (m_Clip == value) return;
                m_Clip = value;
                playing = paused = false;
                position = 0f;
            }
        }

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        /// <summary>True while the clip plays (until its length has passed, unless loop) or a one-shot still sounds.</summary>
        public bool isPlaying => (playing && !paused) || oneShotsLeft.Count > 0;

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get => position;
            set => position = Mathf.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f);
        }

        void Awake() => Register();
        void OnEnable()
        {
            Register();
            if (playOnAwake && m_Clip != null) Play();
        }
        void OnDisable()
        {
            Stop();
            oneShotsLeft.Clear();
        }

        bool CanPlay()
        {
            if (gameObject == null || gameObject.isAsset) return false;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return false; }
            return true;
        }

        void Register()
        {
            if (registered || gameObject == null || gameObject.isAsset) return;
            registered = true;
            live.Add(this);
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (m_Clip == null || !CanPlay()) return;
            Register();
            playing = true;
            paused = false;
            position = 0f;
            this.delay = Mathf.Max(0f, delay);
        }

        /// <summary>Nothing is heard here: the spectrum is silence.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => System.Array.Clear(samples, 0, samples.Length);

        public void Stop()
        {
            playing = paused = false;
            position = 0f;
            delay = 0f;
        }

        public void Pause() { if (playing) paused = true; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// The volume scale is ignored here, whereas Unity multiplies the one-shot's loudness by
        /// it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            Register();
            oneShotsLeft.Add(clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        }

        /// <summary>Plays the clip from a temporary "One shot audio" object that is destroyed when it ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }

        static void TickAll()
        {
            if (AudioListener.pause) return;
            foreach (var s in live.ToList())
            {
                if (s.destroyed) { live.Remove(s); s.registered = false; continue; }
                if (s.isActiveAndEnabled) s.Tick(Time.unscaledDeltaTime);
            }
        }

        void Tick(float dt)
        {
            float rate = Mathf.Abs(pitch);
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
            {
                oneShotsLeft[i] -= dt;
                if (oneShotsLeft[i] <= 0f) oneShotsLeft.RemoveAt(i);
            }
            if (!playing || paused) return;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            float length = m_Clip != null ? m_Clip.length : 0f;
            // Because the absolute value of pitch is used, a negative pitch still moves time
            // forward, unlike Unity, which plays the clip backwards.
            position += dt * rate;
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else Stop();
        }
    }
}

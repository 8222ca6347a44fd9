// Stand-in for Unity's UnityEngine.Video VideoPlayer and VideoClip (engine not available here): nothing is shown;
// a player plays its clip for the clip's length in simulated time, then raises loopPointReached and stops (or
// starts over when isLooping). A URL source has no known length here, so it ends on the first frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed class VideoClip : Object
    {
        // Unity reads these from the imported file; a placeholder clip lasts 1 s at 30 frames per second.
        public double length { get; set; } = 1.0;
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        static readonly List<VideoPlayer> live = new List<VideoPlayer>();

        static VideoPlayer()
        {
            Engine.AfterUpdate += TickAll;
            Engine.Resetting += () => live.Clear();
        }

        [SerializeField] VideoClip m_Clip;
        public VideoSource source { get; set; }
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] double position;
        [NonSerialized] bool registered;

        public event EventHandler loopPointReached;

        public VideoClip clip { get => m_Clip; set => m_Clip = value; }

        public bool isPlaying => playing && !paused;

        public double length => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.length : 0.0;
        double rate => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.frameRate : 0.0;
        public ulong frameCount => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.frameCount : 0UL;

        public double time { get => position; set => position = Math.Max(0.0, Math.Min(value, length)); }
        public long frame
        {
            get => rate > 0 ? Math.Min((long)(position * rate), Math.Max(0L, (long)frameCount - 1)) : -1L;
            set { if (rate > 0) time = value / rate; }
        }

        void Awake() => Register();
        void OnEnable()
        {
            Register();
            if (playOnAwake) Play();
        }
        void OnDisable() => Stop();

        void Register()
        {
            if (registered || gameObject == null || gameObject.isAsset) return;
            registered = true;
            live.Add(this);
        }

        /// <summary>
        /// Playback starts at once in this stub. Unity's Play first prepares the source
        /// asynchronously, so there isPlaying and time only advance once preparation is done.
        /// </summary>
        public void Play()
        {
            if (source == VideoSource.VideoClip ? m_Clip == null : string.IsNullOrEmpty(url)) return;
            if (gameObject == null || gameObject.isAsset || !isActiveAndEnabled) return;
            Register();
            if (!playing) position = 0.0;
            playing = true;
            paused = false;
        }

        public void Pause() { if (playing) paused = true; }

        public void Stop()
        {
            playing = paused = false;
            position = 0.0;
        }

        static void TickAll()
        {
            foreach (var v in live.ToList())
            {
                if (v.destroyed) { live.Remove(v); v.registered = false; continue; }
                if (v.isActiveAndEnabled) v.Tick(Time.unscaledDeltaTime);
            }
        }

        void Tick(float dt)
        {
            if (!playing || paused) return;
            position += dt;
            if (position < length) return;
            if (isLooping && length > 0) position %= length;
            else { playing = false; position = length; }
            try { loopPointReached?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

// Stand-in for RenderHeads AVPro Video's MediaPlayer (not available here): keeps the audio volume; no media is played.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        [SerializeField] float m_Volume = 1f;

        public float AudioVolume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
    }
}

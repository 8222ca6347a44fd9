// Stand-in for Keijiro's Kino.Bloom image effect (not available here): keeps its settings; nothing is rendered.
using UnityEngine;

namespace Kino
{
    public class Bloom : MonoBehaviour
    {
        [SerializeField] float _threshold = 0.8f;
        [SerializeField] float _intensity = 1f;

        public float thresholdGamma { get => Mathf.Max(_threshold, 0f); set => _threshold = value; }
        public float intensity { get => Mathf.Max(_intensity, 0f); set => _intensity = value; }
    }
}

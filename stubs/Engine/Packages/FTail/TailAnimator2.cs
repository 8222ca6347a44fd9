// Stand-in for FImpossible Creations' Tail Animator FIMSpace.FTail.TailAnimator2 (not available here): keeps the tail settings; bones are not animated.
using UnityEngine;

namespace FIMSpace.FTail
{
    public class TailAnimator2 : MonoBehaviour
    {
        public float Slithery = 1f;
        public float Curling = 0.5f;
        public float Springiness;
        public float MaxStretching = 0.375f;
        public float AngleLimit = 181f;
        public float AlternateWave = 1f;
        public float WavingSpeed = 3f;
        public float WavingRange = 0.8f;
        public Vector3 WavingAxis = new Vector3(1f, 1f, 1f);
        public float Deflection;
    }
}

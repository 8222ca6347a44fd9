// Stand-in for the Volumetric Light Beam package's VLB.VolumetricLightBeam (not available here): keeps the beam settings; nothing is drawn.
using System;
using UnityEngine;

namespace VLB
{
    public enum BlendingMode { Additive, SoftAdditive, TraditionalTransparency }

    public class VolumetricLightBeam : MonoBehaviour
    {
        public Color color = Color.white;
        public float intensityGlobal = 1f;
        public float spotAngle = 35f;
        public float coneRadiusStart = 0.1f;
        public float fallOffStart;
        public float cameraClippingDistance = 0.5f;
        public float fresnelPow = 8f;
        public float glareFrontal = 0.5f;
        public float glareBehind = 0.5f;
        public BlendingMode blendingMode = BlendingMode.Additive;

        // Counts how often the settings were pushed to the (absent) beam geometry.
        [NonSerialized] public int propertyUpdateCount;

        public void UpdateAfterManualPropertyChange() => propertyUpdateCount++;
    }
}

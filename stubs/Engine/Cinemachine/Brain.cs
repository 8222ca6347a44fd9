// Stand-in for Cinemachine's CinemachineBrain and blend settings (package not available here): each LateUpdate the
// brain picks the enabled, active virtual camera with the highest Priority (the latest enabled wins ties) and
// moves its own camera to it, blending over the custom/default blend's time with the blend's curve. A camera that
// follows a target with nothing to look at turns with the target, as a third-person follow does.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear, Custom }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }

        public float BlendTime => m_Style == Style.Cut ? 0f : m_Time;

        // The blend weight at t in [0, 1].
        internal float Weight(float t)
        {
            t = Mathf.Clamp01(t);
            switch (m_Style)
            {
                case Style.Cut: return 1f;
                case Style.EaseInOut: return t * t * (3f - 2f * t);
                case Style.EaseIn: return t * t * (2f - t);
                case Style.EaseOut: return t * (1f + t - t * t);
                case Style.HardIn: return t * t * t;
                case Style.HardOut: { var u = 1f - t; return 1f - u * u * u; }
                // In this stub Custom gives the linear curve, while Cinemachine evaluates the
                // definition's own custom curve for it.
                default: return t;
            }
        }
    }

    public class CinemachineBlenderSettings : ScriptableObject
    {
        public const string kBlendFromAnyCameraLabel = "**ANY CAMERA**";

        [Serializable]
        public struct CustomBlend
        {
            public string m_From;
            public string m_To;
            public CinemachineBlendDefinition m_Blend;
        }

        public CustomBlend[] m_CustomBlends = new CustomBlend[0];

        public CinemachineBlendDefinition GetBlendForVirtualCameras(string fromCameraName, string toCameraName, CinemachineBlendDefinition defaultBlend)
        {
            var blends = m_CustomBlends ?? new CustomBlend[0];
            foreach (var b in blends) if (b.m_From == fromCameraName && b.m_To == toCameraName) return b.m_Blend;
            foreach (var b in blends) if (b.m_From == kBlendFromAnyCameraLabel && b.m_To == toCameraName) return b.m_Blend;
            foreach (var b in blends) if (b.m_From == fromCameraName && b.m_To == kBlendFromAnyCameraLabel) return b.m_Blend;
            return defaultBlend;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public bool m_IgnoreTimeScale;
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        public CinemachineBlenderSettings m_CustomBlends;

        [NonSerialized] CinemachineVirtualCameraBase active;
        [NonSerialized] string activeName;
        [NonSerialized] bool blending;
        [NonSerialized] float blendElapsed;
        [NonSerialized] CinemachineBlendDefinition blend;
        [NonSerialized] Vector3 fromPosition;
        [NonSerialized] Quaternion fromRotation;

        public Camera OutputCamera => GetComponent<Camera>();
        public bool IsBlending => blending;

        static CinemachineVirtualCameraBase Pick() =>
            CinemachineVirtualCameraBase.enabledCameras
                .Where(v => v != null && v.isActiveAndEnabled)
                .OrderByDescending(v => v.Priority)
                .ThenByDescending(v => v.activationStamp)
                .FirstOrDefault();

        void LateUpdate()
        {
            float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            var best = Pick();
            if (best == null)
            {
                active = null;
                activeName = null;
                blending = false;
                return;
            }
            if (!ReferenceEquals(best, active))
            {
                var def = activeName == null
                    ? new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.Cut, 0f)
                    : m_CustomBlends != null
                        ? m_CustomBlends.GetBlendForVirtualCameras(activeName, best.Name, m_DefaultBlend)
                        : m_DefaultBlend;
                blending = def.BlendTime > 0f;
                blend = def;
                blendElapsed = 0f;
                fromPosition = transform.position;
                fromRotation = transform.rotation;
                active = best;
                activeName = best.Name;
                dt = 0f;
            }

            var targetPosition = active.transform.position;
            var targetRotation = active.Follow != null && active.LookAt == null ? active.Follow.rotation : active.transform.rotation;
            if (blending)
            {
                blendElapsed += dt;
                float t = blendElapsed / blend.BlendTime;
                if (t >= 1f) blending = false;
                else
                {
                    float w = blend.Weight(t);
                    targetPosition = Vector3.Lerp(fromPosition, targetPosition, w);
                    targetRotation = Quaternion.Slerp(fromRotation, targetRotation, w);
                }
            }
            transform.position = targetPosition;
            transform.rotation = targetRotation;

            var cam = OutputCamera;
            if (cam != null)
            {
                // Only the field of view and the clip planes reach the camera here. Cinemachine
                // also applies the orthographic size and the Dutch roll.
                var lens = active.Lens;
                cam.fieldOfView = lens.FieldOfView;
                cam.nearClipPlane = lens.NearClipPlane;
                cam.farClipPlane = lens.FarClipPlane;
            }
        }
    }
}

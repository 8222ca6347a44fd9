// Stand-in for Cinemachine's virtual cameras (package not available here): a vcam keeps its priority, lens, Follow
// and LookAt; it does not move itself (no body/aim components), the brain reads its transform (and its Follow
// target's rotation when it has nothing to look at).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        Transform LookAt { get; set; }
        Transform Follow { get; set; }
        GameObject VirtualCameraGameObject { get; }
        bool IsValid { get; }
    }

    [Serializable]
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings(40f, 10f, 0.1f, 5000f, 0f);

        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
        public float Dutch;

        public LensSettings(float verticalFOV, float orthographicSize, float nearClip, float farClip, float dutch)
        {
            FieldOfView = verticalFOV;
            OrthographicSize = orthographicSize;
            NearClipPlane = nearClip;
            FarClipPlane = farClip;
            Dutch = dutch;
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        static int activationCounter;
        internal static readonly List<CinemachineVirtualCameraBase> enabledCameras = new List<CinemachineVirtualCameraBase>();

        public int m_Priority = 10;
        [NonSerialized] internal int activationStamp;

        static CinemachineVirtualCameraBase() => Engine.Resetting += () => { enabledCameras.Clear(); activationCounter = 0; };

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public string Name => name;
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public bool IsValid => this != null;
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
        public virtual LensSettings Lens => LensSettings.Default;

        protected virtual void OnEnable()
        {
            activationStamp = ++activationCounter;
            if (!enabledCameras.Contains(this)) enabledCameras.Add(this);
        }

        protected virtual void OnDisable() => enabledCameras.Remove(this);

        protected virtual void OnDestroy() => enabledCameras.Remove(this);
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
        public override LensSettings Lens => m_Lens;
    }
}

// Stand-in for RLD's RTFocusCamera (package not available here): the camera it drives and its settings; Focus moves the
// camera back along its view direction until the objects' bounding sphere fits a 60 degree view. No input is read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
    [Serializable]
    public class CameraSettings
    {
        public bool CanProcessInput = true;
    }

    public class CameraPrjSwitchTransition
    {
        public enum Type
        {
            ToOrtho = 0,
            ToPerspective = 1
        }
    }

    public class RTSceneGizmoCamera { }

    public class RTFocusCamera : MonoSingleton<RTFocusCamera>
    {
        [SerializeField] Camera _targetCamera;
        public CameraSettings _settings = new CameraSettings();

#pragma warning disable 67 // raised by input handling, which this stand-in does not do
        public event CameraCanProcessInputHandler CanProcessInput;
#pragma warning restore 67

        public CameraSettings Settings => _settings;
        // Without a camera set, the main camera.
        public Camera TargetCamera => _targetCamera != null ? _targetCamera : Camera.main;
        public Vector3 FocusPoint { get; private set; }

        public void Focus(IEnumerable<GameObject> objects)
        {
            var qConfig = ObjectBounds.DefaultQConfig;
            qConfig.NoVolumeSize = Vector3Ex.FromValue(1f);
            var aabb = AABB.GetInvalid();
            if (objects != null)
                foreach (var go in objects)
                    if (go != null) aabb.Encapsulate(ObjectBounds.CalcHierarchyWorldAABB(go, qConfig));
            if (aabb.IsValid) Focus(aabb);
        }

        public void Focus(AABB aabb)
        {
            Camera camera = TargetCamera;
            if (camera == null || !aabb.IsValid) return;
            float radius = Mathf.Max(new Sphere(aabb).Radius, 0.5f);
            float distance = radius / Mathf.Sin(30f * Mathf.Deg2Rad);
            Transform t = camera.transform;
            t.position = aabb.Center - t.forward * distance;
            FocusPoint = aabb.Center;
        }
    }
}

// Stand-in for RLD's RTObjectSelectionGizmos and gizmo types (package not available here): the gizmos keep their work
// gizmo, enabled state and custom world pivot; nothing is drawn. The move gizmo's drag is the one drag here: the left
// button pressed off the UI within 20 pixels of its centre handle (the selected objects' mean position) and moved carries
// the selection in the plane facing the camera; the release raises PostDragEnd.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RLD
{
    public enum ObjectSelectionGizmoId
    {
        None = 0,
        MoveGizmo = 1,
        RotationGizmo = 2,
        ScaleGizmo = 3,
        BoxScaleGizmo = 4,
        UniversalGizmo = 5,
        ExtrudeGizmo = 6
    }

    public class Gizmo { }

    public class GizmoTransform
    {
        public struct ChangeData { }
    }

    public class GizmoHandleHoverData { }

    public class RTObjectSelectionGizmos : MonoSingleton<RTObjectSelectionGizmos>
    {
        [SerializeField] ObjectSelectionGizmoId _workGizmoId = ObjectSelectionGizmoId.MoveGizmo;
        [SerializeField] bool _isWorkGizmoEnabled = true;
        [SerializeField] Vector3 _customWorldPivot;

        public ObjectSelectionGizmoId WorkGizmoId => _workGizmoId;
        public Vector3 CustomWorldPivot => _customWorldPivot;
        public int NumTargetGroupUpdates { get; private set; }

        public event GizmoPostDragEndHandler PostDragEnd;
        readonly Gizmo moveGizmo = new Gizmo();
        List<GameObject> dragged;
        Plane dragPlane;
        Vector3 dragPoint;

        // Choosing a work gizmo also turns it on.
        public void SetWorkGizmo(int gizmoId) => SetWorkGizmo((ObjectSelectionGizmoId)gizmoId);
        public void SetWorkGizmo(ObjectSelectionGizmoId gizmoId)
        {
            _workGizmoId = gizmoId;
            _isWorkGizmoEnabled = true;
        }

        public void EnableWorkGizmo() => _isWorkGizmoEnabled = true;
        public void DisableWorkGizmo() => _isWorkGizmoEnabled = false;

        // Space and pivot shape rotate and scale drags, which this stand-in does not do.
        public void SetTransformSpace(GizmoSpace transformSpace) { }
        public void SetTransformPivot(GizmoObjectTransformPivot transformPivot) { }
        public void SetCustomWorldPivot(Vector3 pivot) => _customWorldPivot = pivot;

        // The targets moved or changed: a drawn gizmo would be refitted; here it is only counted.
        public void OnTargetObjectGroupUpdated() => NumTargetGroupUpdates++;

        void Update()
        {
            if (dragged != null && !Input.GetMouseButton(0))
            {
                dragged = null;
                PostDragEnd?.Invoke(moveGizmo, 0);
                return;
            }
            if (dragged == null && (!Input.GetMouseButtonDown(0) || !_isWorkGizmoEnabled || _workGizmoId != ObjectSelectionGizmoId.MoveGizmo)) return;
            Camera camera = MonoSingleton<RTFocusCamera>.Get.TargetCamera;
            if (camera == null) return;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (dragged == null)
            {
                if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()) return;
                List<GameObject> roots = RTObjectSelection.ParentMost(MonoSingleton<RTObjectSelection>.Get.SelectedObjects);
                if (roots.Count == 0) return;
                Vector3 centre = roots.Aggregate(Vector3.zero, (sum, go) => sum + go.transform.position) / roots.Count;
                Vector3 handle = camera.WorldToScreenPoint(centre);
                if (handle.z <= 0 || Vector2.Distance(handle, Input.mousePosition) > 20) return;
                dragged = roots;
                dragPlane = new Plane(-camera.transform.forward, centre);
                dragPoint = dragPlane.Raycast(ray, out float at) ? ray.GetPoint(at) : centre;
            }
            else if (dragPlane.Raycast(ray, out float enter))
            {
                Vector3 point = ray.GetPoint(enter);
                foreach (GameObject go in dragged) if (go != null) go.transform.position += point - dragPoint;
                dragPoint = point;
            }
        }
    }
}

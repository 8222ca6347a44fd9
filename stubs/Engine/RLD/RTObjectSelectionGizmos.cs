// Stand-in for RLD's RTObjectSelectionGizmos and gizmo types (package not available here): the gizmos keep their work
// gizmo, enabled state, transform space and pivot; nothing is drawn or dragged.
using UnityEngine;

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
        [SerializeField] GizmoSpace _transformSpace = GizmoSpace.Global;
        [SerializeField] GizmoObjectTransformPivot _transformPivot = GizmoObjectTransformPivot.ObjectGroupCenter;
        [SerializeField] Vector3 _customWorldPivot;

        public ObjectSelectionGizmoId WorkGizmoId => _workGizmoId;
        public bool IsWorkGizmoEnabled => _isWorkGizmoEnabled;
        public GizmoSpace TransformSpace => _transformSpace;
        public GizmoObjectTransformPivot TransformPivot => _transformPivot;
        public Vector3 CustomWorldPivot => _customWorldPivot;
        public int NumTargetGroupUpdates { get; private set; }

        // Choosing a work gizmo also turns it on.
        public void SetWorkGizmo(int gizmoId) => SetWorkGizmo((ObjectSelectionGizmoId)gizmoId);
        public void SetWorkGizmo(ObjectSelectionGizmoId gizmoId)
        {
            _workGizmoId = gizmoId;
            _isWorkGizmoEnabled = true;
        }

        public void EnableWorkGizmo() => _isWorkGizmoEnabled = true;
        public void DisableWorkGizmo() => _isWorkGizmoEnabled = false;

        public void SetTransformSpace(GizmoSpace transformSpace) => _transformSpace = transformSpace;
        public void SetTransformPivot(GizmoObjectTransformPivot transformPivot) => _transformPivot = transformPivot;
        public void SetCustomWorldPivot(Vector3 pivot) => _customWorldPivot = pivot;

        // The targets moved or changed: a drawn gizmo would be refitted; here it is only counted.
        public void OnTargetObjectGroupUpdated() => NumTargetGroupUpdates++;
    }
}

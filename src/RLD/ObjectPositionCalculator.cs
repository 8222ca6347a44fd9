/*
 * Computes where a hierarchy's root must go so that, once given a new world rotation and scale,
 * its world OBB center lands on a requested point.
 */
using UnityEngine;

namespace RLD
{
    public static class ObjectPositionCalculator
    {
        private static ObjectBounds.QueryConfig _boundsQConfig;

        static ObjectPositionCalculator()
        {
            _boundsQConfig = ObjectBounds.DefaultQConfig;
            _boundsQConfig.NoVolumeSize = Vector3.zero;
            _boundsQConfig.ObjectTypes = GameObjectTypeHelper.AllCombined;
        }

        public static Vector3 CalculateRootPosition(GameObject root, Vector3 desiredOBBCenter, Vector3 desiredWorldScale, Quaternion desiredWorldRotation)
        {
            OBB currentOBB = ObjectBounds.CalcHierarchyWorldOBB(root, _boundsQConfig);
            Transform rootTransform = root.transform;
            // Both matrices have zero translation, so the delta only rotates and scales vectors.
            // It maps the root's offset from the OBB center under the old rotation and scale onto
            // the desired ones.
            Matrix4x4 originalTRS = Matrix4x4.TRS(Vector3.zero, rootTransform.rotation, rootTransform.lossyScale);
            Matrix4x4 desiredTRS = Matrix4x4.TRS(Vector3.zero, desiredWorldRotation, desiredWorldScale);
            Matrix4x4 deltaOBBxTRS = desiredTRS * originalTRS.inverse;

            // This is the root's offset from the current OBB center. Once transformed, adding it
            // to the desired center gives the new root position.
            Vector3 rootToOBBOffset = rootTransform.position - currentOBB.Center;
            rootToOBBOffset = deltaOBBxTRS.MultiplyVector(rootToOBBOffset);

            return desiredOBBCenter + rootToOBBOffset;
        }
    }
}

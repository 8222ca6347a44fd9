// Stand-in for RLD's ObjectBounds and GameObjectType (package not available here): bounds come from the renderers' (else the
// colliders') boxes of each object in a hierarchy; an object with neither counts as a box of QueryConfig.NoVolumeSize.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RLD
{
    [Flags]
    public enum GameObjectType
    {
        None = 0,
        Empty = 1,
        Mesh = 2,
        Terrain = 4,
        Sprite = 8,
        Camera = 16,
        Light = 32,
        ParticleSystem = 64
    }

    public static class GameObjectTypeHelper
    {
        public const GameObjectType AllCombined = GameObjectType.Empty | GameObjectType.Mesh | GameObjectType.Terrain |
            GameObjectType.Sprite | GameObjectType.Camera | GameObjectType.Light | GameObjectType.ParticleSystem;

        // Component types of other packages are matched by name, so this file needs none of them.
        public static GameObjectType GetObjectType(GameObject gameObject)
        {
            if (Has(gameObject, "Terrain")) return GameObjectType.Terrain;
            if (gameObject.GetComponent<MeshRenderer>() != null || Has(gameObject, "SkinnedMeshRenderer")) return GameObjectType.Mesh;
            if (Has(gameObject, "SpriteRenderer")) return GameObjectType.Sprite;
            if (Has(gameObject, "Light")) return GameObjectType.Light;
            if (Has(gameObject, "ParticleSystem")) return GameObjectType.ParticleSystem;
            if (Has(gameObject, "Camera")) return GameObjectType.Camera;
            return GameObjectType.Empty;
        }

        static bool Has(GameObject gameObject, string typeName)
        {
            foreach (var c in gameObject.GetComponents<Component>())
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    if (t.Name == typeName) return true;
            return false;
        }
    }

    public static class ObjectBounds
    {
        public struct QueryConfig
        {
            public GameObjectType ObjectTypes;
            public Vector3 NoVolumeSize;
        }

        public static QueryConfig DefaultQConfig => new QueryConfig { ObjectTypes = GameObjectTypeHelper.AllCombined, NoVolumeSize = Vector3.zero };

        public static AABB CalcWorldAABB(GameObject gameObject, QueryConfig qConfig)
        {
            if (gameObject == null || !Allowed(gameObject, qConfig)) return AABB.GetInvalid();
            var boxes = LocalBoxes(gameObject);
            if (boxes.Count == 0) return new AABB(gameObject.transform.position, qConfig.NoVolumeSize);
            var aabb = AABB.GetInvalid();
            var toWorld = gameObject.transform.localToWorldMatrix;
            foreach (var box in boxes)
                foreach (var corner in Corners(box)) aabb.Encapsulate(toWorld.MultiplyPoint3x4(corner));
            return aabb;
        }

        public static AABB CalcHierarchyWorldAABB(GameObject root, QueryConfig qConfig)
        {
            var aabb = AABB.GetInvalid();
            if (root == null) return aabb;
            foreach (var go in Hierarchy(root)) aabb.Encapsulate(CalcWorldAABB(go, qConfig));
            return aabb;
        }

        // The box is aligned with the root: its rotation is the root's, its size is measured in the root's space and
        // scaled by the root's scale.
        public static OBB CalcHierarchyWorldOBB(GameObject root, QueryConfig qConfig)
        {
            if (root == null) return OBB.GetInvalid();
            Transform rootT = root.transform;
            Matrix4x4 toRoot = rootT.worldToLocalMatrix;
            Vector3 rootScale = Vector3Ex.Abs(rootT.lossyScale);
            var model = AABB.GetInvalid();
            foreach (var go in Hierarchy(root))
            {
                if (!Allowed(go, qConfig)) continue;
                var boxes = LocalBoxes(go);
                if (boxes.Count == 0)
                {
                    Vector3 size = new Vector3(Div(qConfig.NoVolumeSize.x, rootScale.x), Div(qConfig.NoVolumeSize.y, rootScale.y), Div(qConfig.NoVolumeSize.z, rootScale.z));
                    model.Encapsulate(new AABB(toRoot.MultiplyPoint3x4(go.transform.position), size));
                    continue;
                }
                Matrix4x4 m = toRoot * go.transform.localToWorldMatrix;
                foreach (var box in boxes)
                    foreach (var corner in Corners(box)) model.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            if (!model.IsValid) return OBB.GetInvalid();
            return new OBB(rootT.localToWorldMatrix.MultiplyPoint3x4(model.Center), Vector3.Scale(model.Size, rootScale), rootT.rotation);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        static bool Allowed(GameObject go, QueryConfig qConfig) => (qConfig.ObjectTypes & GameObjectTypeHelper.GetObjectType(go)) != 0;

        // The root and its descendants; a child switched off (activeSelf false) is left out with its subtree.
        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
                if (child.gameObject.activeSelf)
                    foreach (var go in Hierarchy(child.gameObject)) yield return go;
        }

        // Boxes in the object's own space: its renderers' boxes, or when it has none with volume, its colliders' boxes.
        static List<Bounds> LocalBoxes(GameObject go)
        {
            var boxes = go.GetComponents<Renderer>().Select(r => r.localBounds).Where(b => b.size != Vector3.zero).ToList();
            if (boxes.Count == 0) boxes = go.GetComponents<Collider>().Select(c => c.LocalBox()).ToList();
            return boxes;
        }

        static IEnumerable<Vector3> Corners(Bounds b)
        {
            Vector3 c = b.center, e = b.extents;
            for (int i = 0; i < 8; i++)
                yield return c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
        }
    }
}

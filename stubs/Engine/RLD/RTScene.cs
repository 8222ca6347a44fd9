// Stand-in for RLD's RTScene (package not available here): a scene raycast against the colliders of active objects
// (their world boxes, triggers left out) and the scene grid, the XZ plane at y = 0; the closer of the two is reported.
// Like RLD, whose scene takes in new objects once a frame, objects made since the current frame's update began are
// not hit yet (so a model just spawned does not hit itself).
using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
    public enum SceneRaycastPrecision
    {
        BestFit = 0,
        Box = 1
    }

    public class SceneRaycastFilter
    {
        // Empty: every object type is allowed.
        public List<GameObjectType> AllowedObjectTypes = new List<GameObjectType>();
        public List<GameObject> IgnoreObjects = new List<GameObject>();
    }

    public class ObjectRayHit
    {
        public Ray HitRay;
        public GameObject HitObject;
        public float HitEnter;
        public Vector3 HitPoint;
        public Vector3 HitNormal;
        public Plane HitPlane;
    }

    public class XZGridCell { }

    public class XZGridRayHit
    {
        public Ray HitRay;
        public float HitEnter;
        public Vector3 HitPoint;
        public Vector3 HitNormal;
        public Plane HitPlane;
    }

    public class SceneRaycastHit
    {
        public ObjectRayHit ObjectHit;
        public XZGridRayHit GridHit;
        public bool WasAnObjectHit => ObjectHit != null;
        public bool WasGridHit => GridHit != null;
    }

    // Which objects are new this frame: instance ids only grow, so the first id handed out after the frame's update
    // began divides old from new.
    internal static class NewObjectTracker
    {
        static int frameStartId;

        static NewObjectTracker()
        {
            frameStartId = NextId();
            Engine.BeforeUpdate += () => frameStartId = NextId();
            Engine.Resetting += () => frameStartId = NextId();
        }

        static int NextId() => new UnityEngine.Object().GetInstanceID();

        internal static void Touch() { }
        internal static bool IsNew(GameObject go) => go.GetInstanceID() >= frameStartId;
    }

    public class RTScene : MonoSingleton<RTScene>
    {
        public static readonly Plane GridPlane = new Plane(Vector3.up, 0f);

        public SceneRaycastHit Raycast(Ray ray, SceneRaycastPrecision precision, SceneRaycastFilter filter)
        {
            var result = new SceneRaycastHit();
            ObjectRayHit best = null;
            foreach (var collider in Physics.LiveColliders())
            {
                if (collider.isTrigger) continue;
                GameObject go = collider.gameObject;
                if (NewObjectTracker.IsNew(go)) continue;
                if (filter != null && filter.IgnoreObjects.Contains(go)) continue;
                if (filter != null && filter.AllowedObjectTypes.Count > 0 && !filter.AllowedObjectTypes.Contains(SurfaceType(go))) continue;
                if (!Physics.RaycastCollider(collider, ray, float.PositiveInfinity, out RaycastHit hit)) continue;
                if (best != null && best.HitEnter <= hit.distance) continue;
                best = new ObjectRayHit
                {
                    HitRay = ray, HitObject = go, HitEnter = hit.distance, HitPoint = hit.point,
                    HitNormal = hit.normal, HitPlane = new Plane(hit.normal, hit.point)
                };
            }

            XZGridRayHit grid = null;
            if (GridPlane.Raycast(ray, out float t))
            {
                Vector3 normal = Vector3.Dot(ray.direction, Vector3.up) <= 0f ? Vector3.up : Vector3.down;
                Vector3 point = ray.GetPoint(t);
                grid = new XZGridRayHit { HitRay = ray, HitEnter = t, HitPoint = point, HitNormal = normal, HitPlane = new Plane(normal, point) };
            }

            if (best != null && (grid == null || best.HitEnter <= grid.HitEnter)) result.ObjectHit = best;
            else result.GridHit = grid;
            return result;
        }

        // A collider is a surface: a terrain or sprite by its object, any other object counts as a mesh.
        static GameObjectType SurfaceType(GameObject go)
        {
            var type = GameObjectTypeHelper.GetObjectType(go);
            return type == GameObjectType.Terrain || type == GameObjectType.Sprite ? type : GameObjectType.Mesh;
        }
    }
}

/*
 * Places a model, either as a clone or the model itself, in front of a camera. Each path measures
 * the hierarchy's world AABB, wraps it in a sphere and keeps the root's offset from the sphere
 * center. SpawnModel and SetDummyModelOnGround then push the model out along the camera's forward
 * axis, cast a ray through its OBB center and, on a hit, drop it onto the surface found.
 */
using UnityEngine;

namespace RLD
{
    public static class ObjectSpawnUtil
    {
        public struct Config
        {
            /// <summary>
            /// Half of this value is used as the wanted ratio of bounding-sphere radius to distance
            /// from the camera.
            /// </summary>
            public float ObjectSize;
        }

        private static Config _defaultConfig = new Config
        {
            ObjectSize = 0.3f
        };

        /// <summary>
        /// Config is a struct, so callers get a copy and cannot change the shared default.
        /// </summary>
        public static Config DefaultConfig => _defaultConfig;

        public static GameObject SimpleSpawnModel(GameObject sourceObject, Config config)
        {
            ObjectBounds.QueryConfig qconfig = ObjectBounds.DefaultQConfig;
            qconfig.ObjectTypes = GameObjectTypeHelper.AllCombined;
            // Objects with no volume use size one here, whereas ObjectPositionCalculator uses
            // zero.
            qconfig.NoVolumeSize = Vector3Ex.FromValue(1);
            AABB aabb = ObjectBounds.CalcHierarchyWorldAABB(sourceObject, qconfig);
            if (!aabb.IsValid)
                return null;

            Sphere sphere = new Sphere(aabb);
            // This is the vector from the sphere center to the root. Adding it to a target center
            // gives the root position that puts the center there.
            Vector3 offsetCenterToParent = sourceObject.transform.position - sphere.Center;

            // Spawn object.
            GameObject spawnedObject = GameObject.Instantiate(sourceObject, offsetCenterToParent, sourceObject.transform.rotation);
            // The copy's position is the offset alone, which means a target center of zero. Its
            // bounding-sphere center therefore sits at the world origin.
            spawnedObject.SetActive(true);

            SceneRaycastFilter surfaceFilter = new SceneRaycastFilter();
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Mesh);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Terrain);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Sprite);

            return spawnedObject;
        }

        /// <summary>
        /// Clones sourceObject in front of the camera and sets it on the surface the camera ray
        /// meets. It returns null when the source AABB is invalid.
        /// </summary>
        public static GameObject SpawnModel(GameObject sourceObject, Camera _camera, Config config)
        {
            // With the default ObjectSize of 0.3, this is 0.15.
            float screenScale = config.ObjectSize * 0.5f;
            ObjectBounds.QueryConfig qconfig = ObjectBounds.DefaultQConfig;
            qconfig.ObjectTypes = GameObjectTypeHelper.AllCombined;
            qconfig.NoVolumeSize = Vector3Ex.FromValue(1);

            Transform cameraT = _camera.transform;

            // [RAY] 1) Calc Hierarchy AABB
            AABB aabb = ObjectBounds.CalcHierarchyWorldAABB(sourceObject, qconfig);
            if (!aabb.IsValid)
                return null;

            Sphere sphere = new Sphere(aabb);
            Vector3 offsetCenterToParent = sourceObject.transform.position - sphere.Center;


            // [RAY] 2) Calc spawn origin
            float offsetDist = Mathf.Max(_camera.nearClipPlane + sphere.Radius, sphere.Radius / screenScale);
            // The distance above takes the larger of two values: one keeps the whole sphere past
            // the near clip plane, the other is radius / screenScale. For example, radius 1.5,
            // near plane 0.3 and screenScale 0.15 give max(1.8, 10) = 10.
            Vector3 spawnOrigin = cameraT.position + cameraT.forward * offsetDist ;


            // [RAY] 3) Spawn prefab at ray origin
            GameObject spawnedObject = GameObject.Instantiate(sourceObject, spawnOrigin + offsetCenterToParent, sourceObject.transform.rotation);
            spawnedObject.SetActive(true);


            // [RAY] 4) Calc Hierarchy OBB to aim raycast at.
            OBB spawnedOBB = ObjectBounds.CalcHierarchyWorldOBB(spawnedObject, qconfig);

            // [RAY] 5) Raycast to surfaces
            Ray raycastRay = new Ray(_camera.transform.position, (spawnedOBB.Center - _camera.transform.position).normalized);

            SceneRaycastFilter surfaceFilter = new SceneRaycastFilter();
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Mesh);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Terrain);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Sprite);

            // The ray runs from the camera through the clone's OBB center, aiming where the model
            // already appears on screen.
            SceneRaycastHit sceneRaycastHit = MonoSingleton<RTScene>.Get.Raycast(raycastRay, SceneRaycastPrecision.BestFit, surfaceFilter);            

            // An object hit is preferred over a grid hit. With neither, the model stays at
            // spawnOrigin.
            if (sceneRaycastHit.WasAnObjectHit)
            {
                // Snap model to object below (Wooden Floor, etc..)
                Vector3 oldOBBCenter = spawnedOBB.Center;
                spawnedOBB.Center = sceneRaycastHit.ObjectHit.HitPoint;
                // This translation moves the OBB center onto the hit point. For example, center
                // (0,1,10) and hit (0,0,8) give (0,-1,-2).
                Vector3 position2 = spawnedOBB.Center - oldOBBCenter;
                // The box has already been moved to the hit point, so the sit-on-surface offset is
                // measured from there. The sum is then applied to the transform in one step.
                position2 += ObjectSurfaceSnap.CalculateSitOnSurfaceOffset(spawnedOBB, sceneRaycastHit.ObjectHit.HitPlane);
                spawnedObject.transform.position += position2;
            }
            else if (sceneRaycastHit.WasGridHit)
            {
                // Snap model to object below (Wooden Floor, etc..)
                Vector3 oldOBBCenter = spawnedOBB.Center;
                // These are the same steps as the object-hit case, using the grid's hit point and
                // plane.
                spawnedOBB.Center = sceneRaycastHit.GridHit.HitPoint;
                Vector3 position2 = spawnedOBB.Center - oldOBBCenter;
                position2 += ObjectSurfaceSnap.CalculateSitOnSurfaceOffset(spawnedOBB, sceneRaycastHit.GridHit.HitPlane);
                spawnedObject.transform.position += position2;
            }

            return spawnedObject;
        }

        /// <summary>
        /// Moves sourceObject itself, not a clone, with the same steps as SpawnModel, and then
        /// applies the building-land limit.
        /// </summary>
        public static void SetDummyModelOnGround(GameObject sourceObject, Camera _camera, Config config)
        {
            float screenScale = config.ObjectSize * 0.5f;
            ObjectBounds.QueryConfig qconfig = ObjectBounds.DefaultQConfig;
            qconfig.ObjectTypes = GameObjectTypeHelper.AllCombined;
            qconfig.NoVolumeSize = Vector3Ex.FromValue(1);

            Transform cameraT = _camera.transform;

            // [RAY] 1) Calc Hierarchy AABB
            AABB aabb = ObjectBounds.CalcHierarchyWorldAABB(sourceObject, qconfig);
            if (!aabb.IsValid)
                return;

            Sphere sphere = new Sphere(aabb);
            Vector3 offsetCenterToParent = sourceObject.transform.position - sphere.Center;


            // [RAY] 2) Calc spawn origin
            float offsetDist = Mathf.Max(_camera.nearClipPlane + sphere.Radius, sphere.Radius / screenScale);
            Vector3 spawnOrigin = cameraT.position + cameraT.forward * offsetDist;
            // No clone is made here, so every move below changes the source object directly.
            GameObject spawnedObject = sourceObject;

            // [RAY] 3) Move model to ray origin
            sourceObject.transform.position = spawnOrigin + offsetCenterToParent;

            // [RAY] 4) Calc Hierarchy OBB to aim raycast at.
            OBB spawnedOBB = ObjectBounds.CalcHierarchyWorldOBB(spawnedObject, qconfig);

            // [RAY] 5) Raycast to surfaces
            Ray raycastRay = new Ray(_camera.transform.position, (spawnedOBB.Center - _camera.transform.position).normalized);

            SceneRaycastFilter surfaceFilter = new SceneRaycastFilter();
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Mesh);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Terrain);
            surfaceFilter.AllowedObjectTypes.Add(GameObjectType.Sprite);

            SceneRaycastHit sceneRaycastHit = MonoSingleton<RTScene>.Get.Raycast(raycastRay, SceneRaycastPrecision.BestFit, surfaceFilter);

            if (sceneRaycastHit.WasAnObjectHit)
            {
                // Snap model to object below (Wooden Floor, etc..)
                Vector3 oldOBBCenter = spawnedOBB.Center;
                spawnedOBB.Center = sceneRaycastHit.ObjectHit.HitPoint;
                Vector3 position2 = spawnedOBB.Center - oldOBBCenter;
                position2 += ObjectSurfaceSnap.CalculateSitOnSurfaceOffset(spawnedOBB, sceneRaycastHit.ObjectHit.HitPlane);
                spawnedObject.transform.position += position2;
            }
            else if (sceneRaycastHit.WasGridHit)
            {
                // Snap model to object below (Wooden Floor, etc..)
                Vector3 oldOBBCenter = spawnedOBB.Center;
                spawnedOBB.Center = sceneRaycastHit.GridHit.HitPoint;
                Vector3 position2 = spawnedOBB.Center - oldOBBCenter;
                position2 += ObjectSurfaceSnap.CalculateSitOnSurfaceOffset(spawnedOBB, sceneRaycastHit.GridHit.HitPlane);
                spawnedObject.transform.position += position2;
            }

            // This runs after the surface drop, so the limit acts on the final position. It is
            // skipped when the invalid-AABB return fires.
            HomeBuilder.Instance.LimitModelBasedOnLandBound(HomeBuilder.Instance.currentBuildingLand, spawnedObject.transform);
        }
    }
}

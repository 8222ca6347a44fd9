// Stand-in for RayFire's RayfireRigid (not available here): physics setup on Initialize, accumulated damage, demolition (the object is deactivated; no fragments are cut).
using System;
using UnityEngine;

namespace RayFire
{
    public enum SimType { Dynamic, Kinematic, Static }
    public enum DemolitionType { None, Runtime }
    public enum ObjectType { Mesh }

    public class RayfireRigid : MonoBehaviour
    {
        public SimType simulationType = SimType.Dynamic;
        public DemolitionType demolitionType = DemolitionType.Runtime;
        public ObjectType objectType = ObjectType.Mesh;
        public float maxDamage = 100f;

        [NonSerialized] public float currentDamage;
        [NonSerialized] public bool initialized;
        [NonSerialized] public bool demolished;

        // Gives the object its physics: a collider for the mesh and, unless static, a Rigidbody
        // that is kinematic for the Kinematic simulation type.
        public void Initialize()
        {
            if (GetComponent<Collider>() == null)
            {
                var mc = gameObject.AddComponent<MeshCollider>();
                mc.convex = simulationType != SimType.Static;
            }
            if (simulationType != SimType.Static)
            {
                var rb = GetComponent<Rigidbody>();
                if (rb == null) rb = gameObject.AddComponent<Rigidbody>();
                rb.isKinematic = simulationType == SimType.Kinematic;
                rb.useGravity = simulationType == SimType.Dynamic;
            }
            initialized = true;
        }

        // Adds the damage; once the total reaches maxDamage an object with runtime demolition is
        // demolished. Returns true when this call demolished it. Point, radius and collider only say
        // where the hit landed.
        public bool ApplyDamage(float damageValue, Vector3 damagePoint, float damageRadius = 0f, Collider collider = null)
        {
            if (demolished || damageValue <= 0f) return false;
            currentDamage += damageValue;
            if (currentDamage < maxDamage || demolitionType == DemolitionType.None) return false;
            Demolish();
            return true;
        }

        public void Demolish()
        {
            if (demolished) return;
            demolished = true;
            gameObject.SetActive(false);
        }
    }
}

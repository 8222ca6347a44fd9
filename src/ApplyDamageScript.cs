/*
 * When Space is pressed, damageValue is applied within damageRadius to the assigned RayfireRigid,
 * with coll passed along. Nothing happens when rigid is null.
 */
using UnityEngine;
using RayFire;

public class ApplyDamageScript : MonoBehaviour
    {

        [Header("Push Space To Apply Damage")]
        public RayfireRigid rigid;
        public Transform damagePoint;
        public Collider coll;
        public float damageValue = 50f;
        public float damageRadius = 2f;
        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown("space"))
            {
                if (rigid != null)
                {
                    // The damage centre stays at the world origin when no damagePoint is assigned.
                    Vector3 damagePos = Vector3.zero;
                    if (damagePoint != null)
                    {
                        damagePos = damagePoint.position;
                    }
                    rigid.ApplyDamage(damageValue, damagePos, damageRadius, coll);
                }
            }
        }
    }

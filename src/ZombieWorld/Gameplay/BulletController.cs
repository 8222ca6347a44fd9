/*
 * Moves a projectile toward a target point each frame. Within one unit of it, the projectile
 * disables itself and reports its damage and the target point.
 */
using System;
using UnityEngine;

namespace ZombieWorld.Gameplay
{
    public class BulletController : MonoBehaviour
    {
        [SerializeField] float moveSpeed = 5f;

        [field: SerializeField]
        public int Damage { get; private set; }

        private Transform tr;

        public Action<int, Vector3> OnReceivedTarget;

        public Vector3 Target { get; set; }

        private void Awake()
        {
            tr = transform;
        }

        private void Update()
        {
            // Steps at most moveSpeed times the frame time; at 5 units per second and 0.02
            // seconds, that is 0.1 units.
            tr.position = Vector3.MoveTowards(tr.position, Target, moveSpeed * Time.deltaTime);
            if (Vector3.Distance(tr.position, Target) < 1f)
            {
                // Disabling stops further Update calls, so the callback fires once per activation.
                gameObject.SetActive(false);
                OnReceivedTarget?.Invoke(Damage, Target);
            }
        }
    }
}

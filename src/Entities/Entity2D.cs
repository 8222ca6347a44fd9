/*
 * Keeps a moving, damageable scene object registered in a shared static list while it is enabled
 * and removes it again on disable or destroy. Health is delegated to a HealthModule: OnEnable
 * initialises it and then subscribes ApplyDeath to its death event. A death plays the animator's
 * death trigger and deactivates the object after deathTime. It fires the static kill callback and
 * death audio only when the state is Death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Entities
{
    public class Entity2D : MonoBehaviour, IDamagable
    {
        /// <summary>
        /// Shared registry that the Entity2DHelper queries scan; order follows enable order.
        /// </summary>
        public static List<Entity2D> Entites = new List<Entity2D>();
        private const string DeathTrigger = "Death";
        
        [field: SerializeField] public EntityType type { get; private set; }
        [field: SerializeField] public int heartDamage { get; private set; } = 1;
        [field: SerializeField] public int RewardCoin { get; private set; } = 3;
        [field: SerializeField] public HealthModule Health { get; set; }
        
        [SerializeField] protected float moveSpeed = 5f;
        [SerializeField] private float deathTime = 1f;
        [SerializeField] private AudioPlayer dieAudio;
        
        protected Transform tr;
        protected Animator animator;

        /// <summary>
        /// Single static slot: SetOnKillAction replaces any earlier callback instead of adding to
        /// it.
        /// </summary>
        private static Action<Entity2D> OnKillAction;

        public static void SetOnKillAction(Action<Entity2D> action)
        {
            OnKillAction= action;
        }

        /// <summary>
        /// True for every health state except Alive, not only Death.
        /// </summary>
        private bool IsDead => Health.State != HealthModule.HealthStates.Alive;

        private void Awake()
        {
            tr = transform;
            animator = GetComponentInChildren<Animator>();
        }

        private void OnEnable()
        {
            Health.Init();
            Entites.Add(this);
            Health.OnDeath += ApplyDeath;
        }

        private void OnDisable()
        {
            Entites.Remove(this);
        }

        private void OnDestroy()
        {
            Entites.Remove(this);
        }

        public virtual void MoveToTarget(Vector2 target)
        {
            // A zero vector is treated as "no target"; dead entities stop moving.
            if (target == Vector2.zero || IsDead)
                return;

            var direction = target - (Vector2)tr.position;

            tr.position =
                Vector2.MoveTowards(tr.position, target, moveSpeed * Time.deltaTime);

            // Flips horizontally by the sign of x; Mathf.Sign returns 1 for 0, so a purely
            // vertical move faces right.
            tr.localScale = new Vector2(Mathf.Sign(direction.x), 1);
        }

        public virtual void ApplyDamage(int damage)
        {
            Health.ApplyDamage(damage);
        }

        public virtual void ApplyDeath()
        {
            if (animator)
            {
                animator.SetTrigger(DeathTrigger);
            }
            StartCoroutine(ApplyDeathAnimation());

            // Other non-Alive states still animate and deactivate, but give no kill callback or
            // audio.
            if (Health.State == HealthModule.HealthStates.Death)
            {
                OnKillAction?.Invoke(this);
                dieAudio.PlayAudio();
            }
        }

        private IEnumerator ApplyDeathAnimation()
        {
            yield return new WaitForSeconds(deathTime);
            // Deactivation runs OnDisable, which takes the entity out of Entites.
            gameObject.SetActive(false);
        }
    }
}

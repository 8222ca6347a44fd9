using System;
using UnityEngine;

namespace Entities
{
    /// <summary>
    /// Health of a pooled entity. Init refills it for a new life; damage down to zero is a Death,
    /// a forced end (at the end of the path) a ForceDeath. Listeners are added again on every
    /// activation (by the spawner and the entity's components), so they are dropped when the
    /// object is switched off and each one hears a single life.
    /// </summary>
    public class HealthModule : MonoBehaviour
    {
        public enum HealthStates
        {
            Alive,
            Death,
            ForceDeath
        }

        [SerializeField] private int maxHealth = 10;
        private int current;

        public event Action OnDeath;
        /// <summary>
        /// Raised when health is refilled, with the new health and the amount added.
        /// </summary>
        public event Action<int, int> OnAdd;
        /// <summary>
        /// Raised on each hit, with the health left.
        /// </summary>
        public event Action<int> OnDamage;

        public HealthStates State { get; private set; }

        public float CurrentFillAmount => (float)current / maxHealth;

        public void Init()
        {
            int added = maxHealth - current;
            current = maxHealth;
            State = HealthStates.Alive;
            OnAdd?.Invoke(current, added);
        }

        public void ApplyDamage(int damage)
        {
            if (State != HealthStates.Alive)
            {
                return;
            }
            current = Mathf.Max(current - damage, 0);
            OnDamage?.Invoke(current);
            if (current == 0)
            {
                Die(HealthStates.Death);
            }
        }

        public void ApplyForceDeath()
        {
            if (State == HealthStates.Alive)
            {
                Die(HealthStates.ForceDeath);
            }
        }

        private void Die(HealthStates state)
        {
            State = state;
            OnDeath?.Invoke();
        }

        private void OnDisable()
        {
            OnDeath = null;
            OnAdd = null;
            OnDamage = null;
        }
    }
}

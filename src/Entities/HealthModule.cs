using System;
using UnityEngine;

namespace Entities
{
    /// <summary>
    /// Health of a pooled entity. Init refills it for a new life; damage down to zero is a Death,
    /// a forced end (for example at the end of the path) a ForceDeath. OnDeath listeners belong to
    /// one life: they are called once and dropped when that death is raised, and dropped when the
    /// object is switched off, so a reused entity only carries the listeners of its current life
    /// (the spawner's, added just before activation, and the entity's own, added in OnEnable).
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

        /// <summary>
        /// Raised once when this life ends, by damage or forced.
        /// </summary>
        public event Action OnDeath;
        /// <summary>
        /// Raised when health goes up, with the new health and the amount added.
        /// </summary>
        public event Action<int, int> OnAdd;
        /// <summary>
        /// Raised on each hit, with the health left.
        /// </summary>
        public event Action<int> OnDamage;

        public HealthStates State { get; private set; } = HealthStates.Alive;

        public float CurrentFillAmount => maxHealth > 0 ? (float)current / maxHealth : 0f;

        private int current = -1;
        private bool hasLived;

        /// <summary>
        /// Refills health and makes the entity alive again. The first Init raises nothing, since a
        /// new health bar starts full; a refill on reuse is reported through OnAdd.
        /// </summary>
        public void Init()
        {
            int added = maxHealth - Mathf.Max(current, 0);
            current = maxHealth;
            State = HealthStates.Alive;
            if (hasLived && added > 0)
            {
                OnAdd?.Invoke(current, added);
            }
            hasLived = true;
        }

        /// <summary>
        /// Ignored once the entity is no longer alive; health does not go below zero.
        /// </summary>
        public void ApplyDamage(int damage)
        {
            if (State != HealthStates.Alive || damage <= 0)
            {
                return;
            }
            current = Mathf.Max(current - damage, 0);
            OnDamage?.Invoke(current);
            if (current == 0)
            {
                RaiseDeath(HealthStates.Death);
            }
        }

        /// <summary>
        /// Ends the life without a kill: listeners still get OnDeath, and State tells them it was
        /// forced.
        /// </summary>
        public void ApplyForceDeath()
        {
            if (State != HealthStates.Alive)
            {
                return;
            }
            current = 0;
            RaiseDeath(HealthStates.ForceDeath);
        }

        private void RaiseDeath(HealthStates state)
        {
            State = state;
            Action listeners = OnDeath;
            OnDeath = null;
            listeners?.Invoke();
        }

        private void OnDisable()
        {
            OnDeath = null;
            OnAdd = null;
            OnDamage = null;
        }
    }
}

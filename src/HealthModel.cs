/*
 * Tracks hit points for either a player or a zombie owner, bound through Init or InitZombie, both
 * of which reset Current to Default. ApplyDamage is the single damage path. For a boss zombie it
 * first adds the hit to a per-source tally in playerZombieBossAttackConfigs and rewards that
 * source each time its tally reaches 100. A player with no weapon selected takes no damage.
 * Otherwise Current drops, and at zero or below the bound owner's death routine runs.
 */
using System;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;

[Serializable]
public class HealthModel
{
    public PlayerHealth myObject;
    public ZombieController myZombieObject;
    /// <summary>
    /// Derived from Current on each read, so it also reflects direct writes to the public Current
    /// field.
    /// </summary>
    public bool IsDead => Current <= 0;

    [field: SerializeField] public int Max { get; private set; } = 100;
    [field: SerializeField] public int Default { get; private set; } = 100;
    public int Current;

    public List<PlayerZombieBossAttackConfig> playerZombieBossAttackConfigs = new List<PlayerZombieBossAttackConfig>();
    /// <summary>
    /// Must run before ApplyDamage on a player model so myObject is bound; it also clears the
    /// player's isDead flag.
    /// </summary>
    public void Init(PlayerHealth _myObject)
    {
        myObject = _myObject;
        myObject.isDead = false;
        Current = Default;
    }

    public void InitZombie(ZombieController _myObject)
    {
        myZombieObject = _myObject;
        Current = Default;
    }

    /// <summary>
    /// Clears isDead only when a player owner is bound; a zombie-only model just gets Current back
    /// to Default.
    /// </summary>
    public void ResetHealth()
    {
        if (myObject)
        {
            myObject.isDead = false;
        }
        Current = Default;
    }


    /// <summary>
    /// Apply damage and return the remaining health
    /// </summary>
    public int ApplyDamage(GameObject sourceObject ,int damage = 1)
    {
        if (myZombieObject != null && myZombieObject.isBoss)
        {
            // The lookup is by GameObject reference; a source's first hit on the boss creates its
            // entry.
            PlayerZombieBossAttackConfig element = playerZombieBossAttackConfigs.Find(x => x.playerObject == sourceObject);

            if (element == null)
            {
                element = new PlayerZombieBossAttackConfig();
                element.playerObject = sourceObject;
                playerZombieBossAttackConfigs.Add(element);
            }

            element.damageDealth += damage;

            // Example with 30 damage per hit: the tally goes 30, 60, 90, 120; on the fourth hit it
            // is reset to 0, so the surplus 20 is dropped, and the source gains 2 zombieScore. The
            // source GameObject is expected to carry PlayerMovments and NetworkIdentity.
            if (element.damageDealth >= 100)
            {
                element.damageDealth = 0;

                if (element.playerObject != null)
                {
                    sourceObject.GetComponent<PlayerMovments>().zombieScore += 2;
                    myZombieObject.GoToBossDamage(sourceObject);
                }
            }
        }

        // A weaponless player (index -1) returns 0 here rather than the remaining health, and
        // Current is left unchanged.
        if(myObject != null)
        {
            if (myObject.GetComponent<PlayerGunManager>().currentWeaponNumber == -1)
                return 0;
        }

        // Current is not clamped, so it can go negative, and each later hit at or below zero
        // reaches the death branch again.
        Current -= damage;
        if (Current <= 0)
        {
            if (myObject != null)
            {
                // If CanDieNow is false, the player stays alive with Current at or below zero
                // while IsDead reports true.
                if (myObject.CanDieNow())
                    myObject.Death();
            }
            else if (myZombieObject != null)
            {
                myZombieObject.GoToDeath(sourceObject);
            }
        }

        return Current;
    }
}

/// <summary>
/// One record per damage source on a boss, holding the damage dealt since that source last crossed
/// the 100 threshold.
/// </summary>
[Serializable]
public class PlayerZombieBossAttackConfig
{
    public GameObject playerObject;
    public int damageDealth;
}

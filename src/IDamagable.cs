/*
 * Global-namespace damage contract, separate from Entities.IDamagable, passing the amount, hit
 * point and dealing GameObject.
 */
using UnityEngine;

public interface IDamagable
{
    void ApplyDamage(int damage, Vector3 damagePoint, GameObject sourceDamageDealer);
}

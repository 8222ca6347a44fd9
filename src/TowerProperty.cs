/*
 * Tower stats and their per-level growth. TowerProperty holds base damage, fire-rate, radius and
 * price values; Create derives a stronger copy from a count and the fractions in
 * TowerPropertyPercent.
 */
using Entities;
using System;
using UnityEngine;

[Serializable]
public class TowerProperty
{
    [field: SerializeField] public Vector2Int DamageRange { get; private set; } = new Vector2Int(3, 5);
    [field: SerializeField] public Vector2 FireRateRange { get; private set; } = new Vector2(1f, 2f);
    [field: SerializeField] public float FireRadius { get; private set; } = 20f;
    [field: SerializeField] public int Price { get; private set; } = 70;

    [SerializeField, Range(0, 1)]
    private float priceSellPercent = 0.5f;

    public int PriceSell
    {
        get
        {
            // Truncates toward zero: price 70 at 0.5 gives 35.
            return (int)(Price * priceSellPercent);
        }
    }
    public float FireRate
    {
        get
        {
            // A fresh random value on each read.
            return UnityEngine.Random.Range(FireRateRange.x, FireRateRange.y);
        }
    }

    [field: SerializeField] public EntityType targetType { get; private set; } = EntityType.Both;
    [field: SerializeField] public EntityType favoriteTargetType { get; private set; }
    public TowerProperty(Vector2 fireRate, float fireRadius, Vector2Int damage, int price)
    {
        FireRateRange = fireRate;
        FireRadius = fireRadius;
        DamageRange = damage;
        Price = price;
    }

    /// <summary>
    /// Example with defaults and count 2: damage adds 2*0.3*(3,5) = (1.8,3.0), truncated to (1,3),
    /// giving (4,8); fire rate becomes (1,2)/1.6 = (0.625,1.25); radius 20+2*20*0.3 = 32; price
    /// 70+2*70*0.2 = 98. Values come from this instance, so calling Create on a result compounds
    /// the growth.
    /// </summary>
    public TowerProperty Create(int count, TowerPropertyPercent percent)
    {
        Vector2 multiplayer = count * percent.Damage * new Vector2(DamageRange.x, DamageRange.y);
        return new TowerProperty(FireRateRange / (1 + count * percent.FireRate),
            FireRadius + (count * FireRadius * percent.FireRadius),
            DamageRange + new Vector2Int((int)multiplayer.x, (int)multiplayer.y), (int)(Price + (count * Price * percent.Price)))
        { targetType = targetType, favoriteTargetType = favoriteTargetType };
    }
}

/// <summary>
/// Per-count growth fractions read by TowerProperty.Create, each limited to 0 through 1 in the
/// inspector.
/// </summary>
[Serializable]
public class TowerPropertyPercent
{
    [field: SerializeField, Range(0f, 1f)] public float Damage { get; private set; } = .3f;
    [field: SerializeField, Range(0f, 1f)] public float FireRate { get; private set; } = .3f;
    [field: SerializeField, Range(0f, 1f)] public float FireRadius { get; private set; } = .3f;
    [field: SerializeField, Range(0f, 1f)] public float Price { get; private set; } = .2f;
    public TowerPropertyPercent()
    {

    }
}

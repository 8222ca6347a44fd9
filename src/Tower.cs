/*
 * Runs one placed tower. Each frame it keeps its target while that target stays active, within
 * FireRadius and aimable by the head; otherwise it asks the static lookup for a new one. With a
 * valid target it turns the head and, every FireRate seconds, fires one pooled bullet per fire
 * point. Each bullet carries a callback that damages the target only while this tower still
 * exists. The tower hides the placement spot it occupies and shows it again on Remove. Upgrade
 * replaces it with the next level's prefab from its card.
 */
using System;
using Entities;
using UIs.HUD;
using ScreensState;
using UnityEngine;

public class Tower : MonoBehaviour
{
    [field: SerializeField] public TowerCard Card { get; private set; }
    [SerializeField] private int level;
    private TowerPlacement placement;

    [field: SerializeField] public TowerProperty Property { get; private set; }

    private float lastFireTime;

    [SerializeField] private Transform target;
    [SerializeField] private TowerHead head;
    private Transform tr;
    [SerializeField] private Transform[] firePoints;

    [SerializeField] private Pool<Bullet> bulletPool;

    [SerializeField] private AudioPlayer fireAudio;

    /// <summary>
    /// Shared by every tower and called by FindTarget without a null check, so it must be set
    /// through SetTarget before any tower updates.
    /// </summary>
    private static Func<EntityType, EntityType, Vector2, float, Func<Transform, bool>, Transform> GetTarget;

    public static void SetTarget(Func<EntityType, EntityType, Vector2, float, Func<Transform, bool>, Transform> getTarget)
    {
        GetTarget = getTarget;
    }

    private void Awake()
    {
        // Starting the clock at spawn delays the first shot by a full FireRate.
        lastFireTime = Time.time;
        tr = transform;
    }

    private void Update()
    {
        if (!target
            || Vector2.Distance(tr.position, target.position) > Property.FireRadius
            || target.gameObject.activeSelf == false
            || (head && !head.CanFire(target)))
        {
            // Returning right after the search means a newly found target is first engaged on the
            // next frame.
            FindTarget();

            return;
        }

        if (head)
        {
            head.Rotate(target);

            if (!head.AllowFire)
            {
                return;
            }
        }


        // With FireRate 1 and a shot at 10.0, the next shot fires on the first frame after 11.0.
        if (lastFireTime + Property.FireRate < Time.time)
        {
            lastFireTime = Time.time;
            Fire();
        }
    }

    private void OnMouseDown()
    {
        HUDScreenState state = ScreenState.GetScreen<HUDScreenState>();
        
        state.TowerPanel(this);
    }

    private void Fire()
    {
        for (int i = 0; i < firePoints.Length; i++)
        {
            Bullet bullet = bulletPool.GetActive;
            bullet.transform.position = firePoints[i].transform.position;

            // The local captures the current target for this bullet's callback, so retargeting
            // later does not redirect its damage.
            var transform = target;
            bullet.SetDamage(Property.DamageRange);
            bullet.SetTarget(target, damage => DamageTarget(transform, damage));
        }

        if (fireAudio)
        {
            fireAudio.PlayAudio();
        }
    }

    private void DamageTarget(Transform target, int damage)
    {
        // Skips damage if the target was destroyed or this tower is destroyed or inactive.
        if (!target || !this || !gameObject.activeSelf)
        {
            return;
        }

        Entities.IDamagable damagable = target.GetComponent<Entities.IDamagable>();
        if (damagable != null)
        {
            damagable.ApplyDamage(damage);
        }
    }

    private void FindTarget()
    {
        // VerifyTarget lets the lookup reject candidates outside the head's angle limits.
        target = GetTarget(Property.favoriteTargetType, Property.targetType, tr.position, Property.FireRadius, VerifyTarget);
    }

    private bool VerifyTarget(Transform target)
    {
        return !head || head.CanFire(target);
    }

    public void Remove()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);
        if (placement)
        {
            placement.gameObject.SetActive(true);
        }
    }

    public void SetPlacement(TowerPlacement placement)
    {
        this.placement = placement;
        placement.gameObject.SetActive(false);
    }

    /// <summary>
    /// Levels index Card.towers, so the last prefab is the top level; with 3 prefabs, only levels 0
    /// and 1 can upgrade.
    /// </summary>
    public bool AllowUpgrade => level < Card.towers.Length - 1;

    public TowerProperty UpgradeCard => !AllowUpgrade ? null : Card.LevelProperty(level + 1);

    public Tower Upgrade()
    {
        Tower tower = Card.Create(level + 1, transform.position, transform.rotation);
        tower.SetPlacement(placement);
        // Upgrading needs a placement, since the new tower is parented beside it.
        tower.transform.SetParent(placement.transform.parent);

        Destroy(gameObject);

        return tower;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, Property.FireRadius);
    }

    public void Set(TowerProperty property)
    {
        this.Property = property;
    }
}

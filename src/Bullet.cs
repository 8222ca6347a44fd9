/*
 * Drives a reusable projectile that, once given a target, moves toward a point and tracks a
 * Transform when allowed; with no target it flies straight forward. It deactivates itself after
 * lifeTime seconds. On arrival it deals damage through the caller's callback, to the target's
 * IDamagable, or to every EntityWaypointInput within damageRange. It then shows an optional
 * explosion object and particles. OnDisable clears the target state so the same object can be
 * fired again.
 */
using System;
using Entities;
using UnityEngine;


public class Bullet : MonoBehaviour
{
    public enum DamageType
    {
        Target,
        Range
    }

    private Transform tr;

    [SerializeField] private float lifeTime = 5;
    [SerializeField] private float moveSpeed = 5;
    [field: SerializeField] public Vector2Int Damage { get; private set; } = new Vector2Int(5, 7);
    [SerializeField] private DamageType damageType;
    [SerializeField] private float damageRange = 2;
    [SerializeField] private bool allowFollowTarget = true;
    /// <summary>
    /// The int form of Random.Range excludes the maximum, so the default (5, 7) yields 5 or 6.
    /// </summary>
    private int damageRandomNum => UnityEngine.Random.Range(Damage.x, Damage.y);
    private float bornTime;
    private Transform targetTr;
    private Vector3 targetPoint;
    private bool target;
    private Action<int> OnDamage;

    [SerializeField] private ParticleSystem[] muzzle;
    [SerializeField] private ParticleSystem[] explotions;
    [SerializeField] private GameObject explotionsObject;
    private SphereDamage explotionObjectSphereDamage;

    private void Awake()
    {
        tr = transform;

        if (explotionsObject)
        {
            // Replaces the prefab reference with one instance per bullet, reused for every
            // explosion; it sits under GameRoot.Parent so deactivating the bullet does not hide
            // it.
            explotionsObject = Instantiate(explotionsObject);
            explotionsObject.transform.SetParent(GameRoot.Parent);
            explotionsObject.SetActive(false);
            explotionObjectSphereDamage = explotionsObject.GetComponent<SphereDamage>();
        }
    }

    private void OnEnable()
    {
        bornTime = Time.time;

        if (muzzle.Length > 0)
        {
            PlayParticle(muzzle[UnityEngine.Random.Range(0, muzzle.Length)]);
        }
    }

    private void OnDisable()
    {
        target = false;
        OnDamage = null;
        targetTr = null;
    }

    private void Update()
    {
        // Unity's bool check on Transform is false for a destroyed target, so the last known point
        // is kept and the bullet still completes its flight.
        if (targetTr && allowFollowTarget)
        {
            targetPoint = targetTr.position;
        }

        if (bornTime + lifeTime < Time.time)
        {
            gameObject.SetActive(false);
        }

        if (target)
        {
            MoveToTarget();
            return;
        }

        tr.position += tr.forward * (moveSpeed * Time.deltaTime);
    }

    private void MoveToTarget()
    {
        tr.position = Vector3.MoveTowards(tr.position, targetPoint, moveSpeed * Time.deltaTime);
        // MoveTowards lands exactly on the point once the remaining distance is within one step,
        // so this tolerance is met at the latest on that frame.
        if (Vector3.Distance(tr.position, targetPoint) <= 0.01f)
        {
            Explode();
        }
    }

    private void Explode()
    {
        switch (damageType)
        {
            case DamageType.Target:
                // A caller's damage callback deals the hit itself (a tower skips it once removed).
                if (OnDamage != null)
                {
                    OnDamage(damageRandomNum);
                }
                else if (targetTr && targetTr.GetComponent<Entities.IDamagable>() != null)
                {
                    targetTr.GetComponent<Entities.IDamagable>().ApplyDamage(damageRandomNum);
                }

                break;
            case DamageType.Range:
                // Searches the whole scene on every explosion; Vector2.Distance ignores z, so only
                // the x and y gap decides who is hit.
                EntityWaypointInput[] targets = FindObjectsOfType<EntityWaypointInput>();

                for (int i = 0; i < targets.Length; i++)
                {
                    if (Vector2.Distance(tr.position, targets[i].transform.position) < damageRange)
                    {
                        targets[i].GetComponent<Entities.IDamagable>().ApplyDamage(damageRandomNum);
                    }
                }

                break;
        }

        if (explotionsObject)
        {
            explotionsObject.SetActive(true);

            if (explotionObjectSphereDamage)
            {
                explotionObjectSphereDamage.SetDamage(Damage);
            }

            // The explosion is placed at the target point, which the bullet has just reached.
            explotionsObject.transform.position = targetPoint;
        }

        targetTr = null;
        // The chosen particle system is moved under GameRoot.Parent by PlayParticle, which keeps
        // it playing after the bullet is inactive.
        gameObject.SetActive(false);

        if (explotions.Length > 0)
        {
            PlayParticle(explotions[UnityEngine.Random.Range(0, explotions.Length)]);
        }
    }

    private void PlayParticle(ParticleSystem ps)
    {
        ps.transform.position = transform.position;
        ps.transform.SetParent(GameRoot.Parent);
        if (ps.GetComponent<AudioSource>())
        {
            ps.GetComponent<AudioSource>().Play();
        }

        ps.Play();
    }

    public void SetTarget(Transform target, Action<int> damage = null)
    {
        targetTr = target;
        // Storing the Transform lets Update keep following it; the rest of the setup is shared
        // with the point overload.
        SetTarget(target.position, damage);
    }

    public void SetTarget(Vector3 target, Action<int> damage = null)
    {
        targetPoint = target;
        this.target = true;
        // A null callback makes Explode fall back to the target's own IDamagable.
        OnDamage = damage;
    }

    public void SetDamage(Vector2Int damage)
    {
        Damage = damage;
    }

    /// <summary>
    /// Draws the area radius in the editor, only for Range bullets.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (damageType != DamageType.Range)
        {
            return;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, damageRange);
    }
}

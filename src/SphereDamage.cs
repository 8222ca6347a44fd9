/*
 * Damages each target within damageRange of damageOrigin for lifeTime seconds after being enabled,
 * hitting each one at most once per activation. Targets come from a static lookup set through
 * SetTargetAction and shared by all instances; with no lookup set, nothing is damaged. When time
 * runs out it plays the Hide animator state and deactivates itself half a second later. OnEnable
 * resets the timer and hit list for the next use.
 */
using System;
using System.Collections.Generic;
using Entities;
using UnityEngine;

public class SphereDamage : MonoBehaviour
{
    [SerializeField] private Transform damageOrigin = null;

    [SerializeField] private float lifeTime = 3;
    [SerializeField] private float damageRange = 2;
    [SerializeField] private Vector2Int damage = new Vector2Int(2, 5);
    private List<Entities.IDamagable> damagables = new List<Entities.IDamagable>();
    
    private float startLifeTime;
    private Animator animator;
    private const string HideStateAnimator = "Hide";
    private Transform tr;
    private static Func<Vector2, float, Entities.IDamagable[]> GetTargets;

    public static void SetTargetAction(Func<Vector2, float, Entities.IDamagable[]> getTargets)
    {
        GetTargets = getTargets;
    }

    public void SetDamage(Vector2Int damage)
    {
        this.damage = damage;
    }

    private void Awake()
    {
        tr = transform;
        animator = GetComponent<Animator>();
    }

    private bool isDead;

    private void OnEnable()
    {
        startLifeTime = Time.time;
        isDead = false;
        damagables = new List<Entities.IDamagable>();
    }

    private void Update()
    {
        if (isDead)
        {
            return;
        }

        if (startLifeTime + lifeTime < Time.time)
        {
            isDead = true;
            animator.Play(HideStateAnimator);
            // The delay runs in scaled time, so it is held while timeScale is 0; isDead stops this
            // branch from scheduling it twice.
            GlobalCoroutine.CallAction(() => { gameObject.SetActive(false); }, .5f);
        }

        if (GetTargets == null)
        {
            return;
        }

        Entities.IDamagable[] targets = GetTargets(damageOrigin.position, damageRange);

        if (targets.Length > 0)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                // A target the lookup returns again on later frames is skipped, so lingering
                // inside the sphere does not stack damage.
                if (damagables.Contains(targets[i]))
                {
                    continue;
                }

                // The int form of Random.Range excludes damage.y, so (2, 5) yields 2 to 4.
                targets[i].ApplyDamage(UnityEngine.Random.Range(damage.x, damage.y));

                damagables.Add(targets[i]);
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (!damageOrigin)
        {
            return;
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(damageOrigin.position, damageRange);
    }
}

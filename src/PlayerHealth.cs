using Mirror;
using StarterAssets;
using UnityEngine;

/// <summary>
/// The player's health in the zombie game. Zombies damage it on the server; the remaining health
/// reaches the owning client through a SyncVar, whose hook updates the health bar, the red damage
/// overlay and the hurt sound. At zero the player dies once: the server drops the round's score,
/// and the owning client is sent back out of the game.
/// </summary>
public class PlayerHealth : NetworkBehaviour, IDamagable
{
    public HealthModel Health = new HealthModel();

    [HideInInspector]
    public bool isDead;

    [SyncVar(hook = nameof(OnHealthChanged))]
    public int currentHealth = 100;

    /// <summary>
    /// Public because PlayerGunManager calls it again to refill health when this component is
    /// already enabled.
    /// </summary>
    public void OnEnable()
    {
        Health.Init(this);
        // A refill changes the SyncVar, so the owning client's hook shows the full bar.
        currentHealth = Health.Current;
    }

    /// <summary>
    /// Ignored while disabled or dead. HealthModel calls Death when the health runs out.
    /// </summary>
    public void ApplyDamage(int damage, Vector3 damagePoint, GameObject sourceDamageDealer)
    {
        if (!enabled || isDead)
        {
            return;
        }

        Health.ApplyDamage(sourceDamageDealer, damage);
        currentHealth = Health.Current;
    }

    public bool CanDieNow()
    {
        return !isDead && enabled;
    }

    public void Death()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        GetComponent<PlayerMovments>().ResetZombieRound();
        RpcDeath();
    }

    [ClientRpc]
    private void RpcDeath()
    {
        if (!IsMyPlayer() || ZombieEvent.Instance == null)
        {
            return;
        }
        ZombieEvent.Instance.OnDeathResetPlayerScoresOnServer();
    }

    private void OnHealthChanged(int oldHealth, int newHealth)
    {
        if (!IsMyPlayer() || ZombieEvent.Instance == null)
        {
            return;
        }
        ShowHealth(newHealth);
        if (newHealth < oldHealth)
        {
            ZombieEvent.Instance.PlayHurtSound();
        }
    }

    /// <summary>
    /// ZombieEvent's bar and overlay read health on a 0 to 1000 scale (full bar at 1000, red from
    /// 100, overlay from 200), so the value is scaled from Health.Max to that range.
    /// </summary>
    private void ShowHealth(int health)
    {
        float scaledHealth = Health.Max > 0 ? health * 1000f / Health.Max : 0f;
        ZombieEvent.Instance.ShowHealthOnUI(scaledHealth);
        ZombieEvent.Instance.IncreaseHealthShow(scaledHealth);
    }

    private bool IsMyPlayer()
    {
        return ReferenceManager.Instance != null && ReferenceManager.Instance.playerMovments != null
            && gameObject == ReferenceManager.Instance.playerMovments.gameObject;
    }
}

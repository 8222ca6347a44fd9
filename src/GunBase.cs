/*
 * A networked gun that gates shots by a cooldown and remaining ammo, plays the shot's sound and
 * particle effects, and, only for the local player's gun, builds camera rays and sends them to the
 * server through the parent PlayerGunManager. The manager reference is looked up lazily from the
 * parent hierarchy by FixedUpdate, Fire and PlayWallImpactEffect, so any of them may run first.
 * Fire does not check the cooldown itself; AllowFire checks both the cooldown and the ammo count.
 * PlayWallImpactEffect is a separate entry point that spawns the hit effect and a projectile aimed
 * at the hit position.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class GunBase : NetworkBehaviour
{
    public PlayerGunManager playerGunManager;
    public WeaponType weaponType;

    [SerializeField]
    protected float fireRate = 0.3f;

    [SerializeField]
    protected float fireRange = 10f;

    [SerializeField]
    protected int attackDamage = 15;

    public float FireRange => fireRange;
    public int AttackDamage => attackDamage;

    [SerializeField]
    protected ParticleSystem[] muzzles;

    [SerializeField]
    protected GameObject shellObject;

    [SerializeField]
    protected GameObject projectileObject;

    [SerializeField]
    protected GameObject wallImpactObject;

    [SerializeField]
    protected Transform firePoint;

    /// <summary>
    /// Holds the time of the last shot, stamped by Fire, not a rate; AllowFire adds fireRate to it.
    /// </summary>
    private float lastFireRate;

    [SerializeField]
    protected AudioClip fireClip;

    /// <summary>
    /// Returns true only once strictly more than fireRate seconds have passed since the last shot
    /// and this weaponType has ammo left; e.g. with fireRate 0.3 and a shot at time 10.0, it stays
    /// false until Time.time exceeds 10.3. A missing ZombieEvent counts as no ammo.
    /// </summary>
    public bool AllowFire()
    {
        if (lastFireRate + fireRate < Time.time)
        {
            if (ZombieEvent.Instance == null)
                return false;
            if (ZombieEvent.Instance.GetRemaininBulletsByWeaponType(weaponType) <= 0)
                return false;
            return true;
        }
        return false;
    }

    private void FixedUpdate()
    {
        // Retried every fixed step until found, so a gun placed under a manager later still
        // attaches.
        if (playerGunManager == null)
            playerGunManager = gameObject.GetComponentInParent<PlayerGunManager>();

        if (playerGunManager == null)
            return;


        if (playerGunManager != null && !playerGunManager._gameConfig.IsServer())
        {
            if (!playerGunManager.enabled)
            {
                // when not the server and the gun manager is disabled, this gun is switched off; shooting logic is handled on the server
                gameObject.SetActive(false);
            }
        }
    }

    [ContextMenu("Fire")]
    public void Fire()
    {
        Fire(firePoint.forward);
    }

    /// <summary>
    /// Returns before touching the cooldown when any singleton, the manager or the ammo is missing.
    /// </summary>
    public void Fire(Vector3 forwardDir)
    {
        if (ReferenceManager.Instance.playerMovments == null)
            return;

        if (ZombieEvent.Instance == null)
            return;

        if (playerGunManager == null)
            playerGunManager = gameObject.GetComponentInParent<PlayerGunManager>();

        if (playerGunManager == null)
            return;

        if (gamemanager.Instance == null)
            return;

        if (ZombieEvent.Instance.AmmoIsFinished(weaponType))
            return;

        // Stamped before the effects and server calls so the cooldown starts for every shot that
        // passed the checks above.
        lastFireRate = Time.time;

        // Only the gun under the local player's object spends ammo and sends rays; for other
        // players' guns Fire only plays sound, muzzle and shell effects.
        if (playerGunManager.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            // we reduce ammo count regardless its client or not.
            // we dont rely on server to notify this change so we are updating this immidietly
            ZombieEvent.Instance.ReduceAmmoCountByWeaponType(weaponType);
        }

        if (fireClip)
        {
            // A fire point exactly at the world origin plays no sound.
            if (firePoint.position == Vector3.zero)
            {
                // a bug in firepoint
            }
            else
            {
                if (ZombieEvent.Instance)
                {
                    if (ZombieEvent.Instance.gameObject.activeInHierarchy)
                    {
                        if (playerGunManager.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
                        {
                            // The local player hears a flat one-shot; volume is the user setting
                            // times five.
                            ZombieEvent.Instance.soundPlayer.PlayOneShot(fireClip, Settings.Get().soundVolume * 5);
                        }
                        else
                        {
                            // for remote player it will be as local player sound but with 3d effect
                            AudioSource.PlayClipAtPoint(fireClip, firePoint.position, Settings.Get().soundVolume * 5);
                        }
                    }
                }
            }
        }


        // Stopping all muzzles before playing restarts the flash even when the previous one is
        // still emitting.
        for (int i = 0; i < muzzles.Length; i++)
        {
            muzzles[i].Stop();
        }

        for (int i = 0; i < muzzles.Length; i++)
        {
            muzzles[i].Play();
        }

        if (shellObject != null)
        {
            // The shell template is cloned at its own current world pose and activated, since a
            // clone keeps the template's inactive state.
            GameObject shell = Instantiate(shellObject, shellObject.transform.position, shellObject.transform.rotation);
            shell.transform.parent = null;
            shell.SetActive(true);
        }

        if (playerGunManager.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            List<Ray> rays = new List<Ray>();
            // Revolver, Uzi and M4 send one ray through the screen centre, the shotgun sends a
            // spread, and other types send nothing. Screen.width / 2 is integer division, so a
            // width of 1921 gives x = 960.
            if (weaponType == WeaponType.Revolver || weaponType == WeaponType.Uzi || weaponType == WeaponType.M4)
            {
                Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2f);
                rays.Add(Camera.main.ScreenPointToRay(center));

                playerGunManager.CmdFireRayWeaponToZombieOnServer(rays);
            }
            else if (weaponType == WeaponType.Shotgun)
            {
                playerGunManager.CmdFireCapsuleRayWeaponToZombieOnServer(CreateShotgunRays());
            }
        }
    }

    /// <summary>
    /// Always spawns a projectile from firePoint told to travel to pos, but the wall impact effect,
    /// turned to face the manager, only when showBulletImpact is true. Without a manager or
    /// wallImpactObject, nothing is spawned.
    /// </summary>
    public void PlayWallImpactEffect(Vector3 pos, bool showBulletImpact)
    {
        if (playerGunManager == null)
            playerGunManager = gameObject.GetComponentInParent<PlayerGunManager>();

        if (playerGunManager == null)
            return;

        if (wallImpactObject == null)
            return;

        if (showBulletImpact)
        {
            GameObject g = Instantiate(wallImpactObject, pos, Quaternion.identity);
            g.SetActive(true);
            g.transform.LookAt(playerGunManager.transform.position);
        }



        var g2 = Instantiate(projectileObject, firePoint.position, Quaternion.identity);
        g2.GetComponent<ProjectileGunZombie>().SetPos(pos);
    }

    private void OnEnable()
    {
        // A gun enabled exactly at the world origin is switched off at once.
        if (transform.position == Vector3.zero)
        {
            //Fix for shotgun glitch position bug
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds nine rays across a horizontal fan, x from 38% to 62% of screen width in 3% steps,
    /// each with its own vertical jitter of up to 5% of screen height; e.g. on an 800-pixel-tall
    /// screen every y falls between 360 and 440.
    /// </summary>
    private List<Ray> CreateShotgunRays()
    {
        var rayList = new List<Ray>();
        {
            var center = new Vector2(Screen.width * 0.5f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.47f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.44f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }
        {
            var center = new Vector2(Screen.width * 0.41f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.38f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.53f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }
        {
            var center = new Vector2(Screen.width * 0.56f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.59f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        {
            var center = new Vector2(Screen.width * 0.62f, Screen.height * (0.5f + Random.Range(-0.05f, 0.05f)));
            rayList.Add(Camera.main.ScreenPointToRay(center));
        }

        return rayList;
    }
}

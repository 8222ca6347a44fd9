using System;
using UnityEngine;

/// <summary>
/// One weapon slot of PlayerGunManager: the gun prefab it puts in the player's hand, the equip
/// sound and the animator state and GunIndex value for holding it. Create makes the gun once;
/// firing and impact effects go to that gun.
/// </summary>
[Serializable]
public class GunModel
{
    public GunBase gunPrefab;
    public AudioClip equipSound;
    /// <summary>
    /// State played on the weapon layer when the gun is equipped.
    /// </summary>
    public string IdleStateAnimation;
    /// <summary>
    /// Value of the animator's GunIndex parameter for this gun.
    /// </summary>
    public int GunStateIntAnimation;

    [NonSerialized]
    private GunBase createdGun;

    /// <summary>
    /// False until the gun exists and its fire rate and ammunition allow a shot.
    /// </summary>
    public bool AllowFire => createdGun != null && createdGun.AllowFire();

    /// <summary>
    /// Puts the gun under the hand bone, keeping the prefab's local pose, and leaves it inactive
    /// until the manager selects it. Calling it again while the gun exists does nothing, so the
    /// guns under the hand stay in slot order.
    /// </summary>
    public void Create(Transform rig, PlayerGunManager playerGunManager)
    {
        if (createdGun != null || gunPrefab == null || rig == null)
        {
            return;
        }

        GameObject gunObject = UnityEngine.Object.Instantiate(gunPrefab.gameObject, rig, false);
        gunObject.SetActive(false);
        createdGun = gunObject.GetComponent<GunBase>();
        createdGun.playerGunManager = playerGunManager;
    }

    public void Fire(Vector3 forwardDir)
    {
        if (createdGun == null)
        {
            return;
        }
        createdGun.Fire(forwardDir);
    }

    public void PlayWallImpactEffect(Vector3 pos, bool showBulletImpact)
    {
        if (createdGun == null)
        {
            return;
        }
        createdGun.PlayWallImpactEffect(pos, showBulletImpact);
    }
}

/*
 * Runs a networked player's guns with Mirror. The local player picks a weapon number and asks the
 * server to store it in the synced currentWeaponNumber. On every client, OnWeaponChanged runs as
 * the SyncVar hook and once per Update; it shows the matching gun child, hides the rest and hands
 * that gun's bone values to the BoneIkManager. A shot goes from the local client to the server and
 * back out to all clients, and each client then calls Current.Fire. Hit tests run on the server
 * from client rays, using the range and damage the server holds for this player's weapon. Numbers
 * 0 revolver, 1 uzi, 2 m4 and 3 shotgun index Guns, allGunBoneValues, the permission checks and
 * the usage flags alike.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class PlayerGunManager : NetworkBehaviour
{
    public GameConfig _gameConfig;

    /// <summary>
    /// Animator parameter names; they must match the parameters in the controller that the Animator
    /// uses.
    /// </summary>
    private const string FireTrigger = "Fire";
    private const string GunIndex = "GunIndex";
    private const string IsGroundedBool = "Grounded";

    public LayerMask targetLY;

    /// <summary>
    /// Transform.Find paths to the hand that guns attach to; the second path is tried when the
    /// first finds nothing, and if neither is found no guns are created.
    /// </summary>
    [SerializeField] private string gunRigPath = "Skeleton/Hips/Spine/Chest/UpperChest/Right_Shoulder/Right_UpperArm/Right_LowerArm/Right_Hand";
    [SerializeField] private string gunRigPath2 = "Skeleton/Hips/Spine/Chest/UpperChest/Right_Shoulder/Right_UpperArm/Right_LowerArm/Right_Hand";

    [SerializeField] private Animator animator;

    /// <summary>
    /// Indexed by weapon number; CmdChangeMyWeaponNumberOnServer rejects any number at or past its
    /// length.
    /// </summary>
    [SerializeField] protected GunModel[] Guns;

    [SerializeField] private BoneIkManager _boneIkManager;

    [SerializeField]
    public List<AllGunBoneValues> allGunBoneValues = new List<AllGunBoneValues>();

    public bool canBeTargetedByZombies;

    /// <summary>
    /// -1 means no weapon; the owning client changes it through CmdChangeMyWeaponNumberOnServer,
    /// and Mirror replicates it to the other clients.
    /// </summary>
    [SyncVar(hook = nameof(OnWeaponChanged))]
    public int currentWeaponNumber = -1;

    /// <summary>
    /// The setter Mirror's weaver generates for the SyncVar; the hook runs when the change is seen.
    /// </summary>
    public int NetworkcurrentWeaponNumber
    {
        get => currentWeaponNumber;
        set => currentWeaponNumber = value;
    }

    private int lastHealth = 1000;

    /// <summary>
    /// Index chosen locally, which can run ahead of currentWeaponNumber until the server's value
    /// arrives; Current reads Guns through it and returns null only for -1.
    /// </summary>
    private int currentIndex;
    private bool doFiring;

    public GunModel Current
    {
        get
        {
            if (currentIndex == -1)
                return null;

            return Guns[currentIndex];
        }
    }

    /// <summary>
    /// Makes OnEnable ask the server to build guns at most once per component instance.
    /// </summary>
    private bool gunsCreatead;
    /// <summary>
    /// Last weapon number whose bone values were sent to the IK manager; it lets OnWeaponChanged
    /// skip resending them every frame, and resetting it to -1 forces a resend on the next equip.
    /// </summary>
    private int lastTimeBonesChangedWeaponNumber = -1;

    /// <summary>
    /// Set on the server by the change command to record which weapons this player has equipped.
    /// </summary>
    public bool revolverUsedInGame = false;
    public bool uziUsedInGame = false;
    public bool shotgunUsedInGame = false;
    public bool m4UsedInGame = false;

    private float weaponCheckTimer;

    #region Unity Methods
    /// <summary>
    /// Turns IK and health back on for every instance; the server stops there. The local player
    /// then requests gun creation once and picks a starting weapon, while every other player's
    /// animator gets full weight on layers 0 and 3.
    /// </summary>
    private void OnEnable()
    {
        _gameConfig = GameConfig.Get();
        _boneIkManager = GetComponent<BoneIkManager>();
        _boneIkManager.enabled = true;

        // Either enabling PlayerHealth or calling its OnEnable directly makes sure its enable
        // logic runs even when it is already enabled.
        if (!GetComponent<PlayerHealth>().enabled)
            GetComponent<PlayerHealth>().enabled = true;
        else
            GetComponent<PlayerHealth>().OnEnable();

        if (_gameConfig.IsServer())
            return;

        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {


            if (!gunsCreatead)
            {
                gunsCreatead = true;
                CmdCreateGunsForMeOnServer();
            }

            GetFirstWeapon();
        }
        else
        {
            animator.SetLayerWeight(0, 1);
            animator.SetLayerWeight(3, 1);
        }
    }

    /// <summary>
    /// With requiresAuthority off, any client may call this; the server answers with an RPC so that
    /// every client builds the guns for this player.
    /// </summary>
    [Command(requiresAuthority = false)]
    private void CmdCreateGunsForMeOnServer()
    {
        RpcCreateGunForMeOnClient();
    }
    
    [ClientRpc]
    private void RpcCreateGunForMeOnClient()
    {
        // Clients without an active ZombieEvent skip building the models.
        if (ZombieEvent.Instance == null || !ZombieEvent.Instance.gameObject.activeInHierarchy)
            return;

        CreateMyWeapons();
    }

    /// <summary>
    /// Calls Create on each GunModel with the hand transform. It is also called from
    /// OnWeaponChanged and from every fire RPC, so what a repeated call does depends on
    /// GunModel.Create.
    /// </summary>
    public void CreateMyWeapons()
    {


        Transform gunRig = transform.Find(gunRigPath);

        if (gunRig == null)
        {
            gunRig = transform.Find(gunRigPath2);
        }

        if (gunRig == null)
            return;



        for (var i = 0; i < Guns.Length; i++)
        {
            Guns[i].Create(gunRig, this);
        }
    }

    /// <summary>
    /// Restores the saved weapon if it is still permitted, otherwise takes the first permitted
    /// weapon in the order revolver, uzi, m4, shotgun. For example, if the saved value is 2 with M4
    /// denied, revolver denied and uzi allowed, it ends with Change(1). If nothing is permitted,
    /// currentIndex is left unchanged.
    /// </summary>
    private void GetFirstWeapon()
    {
        if (PlayerPrefs.HasKey("LastWeaponUsed"))
        {
            var lastWeaponUsed = PlayerPrefs.GetInt("LastWeaponUsed");


            if (lastWeaponUsed == 0 && InGamePermissionManager.Instance.CanUseRevolver())
            {
                Change(0);
                return;
            }
            else if (lastWeaponUsed == 1 && InGamePermissionManager.Instance.CanUseUzi())
            {
                Change(1);
                return;
            }
            else if (lastWeaponUsed == 2 && InGamePermissionManager.Instance.CanUseM4())
            {
                Change(2);
                return;
            }
            else if (lastWeaponUsed == 3 && InGamePermissionManager.Instance.CanUseShotgun())
            {
                Change(3);
                return;
            }

        }

        if (InGamePermissionManager.Instance.CanUseRevolver())
        {
            Change(0);
            return;
        }


        if (InGamePermissionManager.Instance.CanUseUzi())
        {
            Change(1);
            return;
        }


        if (InGamePermissionManager.Instance.CanUseM4())
        {
            Change(2);
            return;
        }


        if (InGamePermissionManager.Instance.CanUseShotgun())
        {
            Change(3);
            return;
        }
    }

    /// <summary>
    /// Sets the local index on any instance, but only the local player sends the command, saves the
    /// choice and updates the sound, UI and animator. A value of -1 stops right after the command.
    /// </summary>
    public void Change(int gunNumber)
    {
        currentIndex = gunNumber;

        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {

            CmdChangeMyWeaponNumberOnServer(gunNumber);

            // Update counts this down and DoFire refuses to shoot while it is above zero, so there
            // is no firing for 0.2 seconds after a switch.
            changeWeaponDelay = 0.2f;
        }

        if (gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;

        if (gunNumber == -1)
        {
      
            return;
        }





        PlayerPrefs.SetInt("LastWeaponUsed", gunNumber);
        // Current is read through the index set above, so the sound and animations belong to the
        // new gun.
        ZombieEvent.Instance.GetComponent<AudioSource>().PlayOneShot(Current.equipSound);
        ZombieEvent.Instance.ChangeSelectedWeaponUi(gunNumber);
        animator.Play(Current.IdleStateAnimation, 3);
        animator.SetInteger(GunIndex, Current.GunStateIntAnimation);
    }

    /// <summary>
    /// Disables the component for the local player when no ZombieEvent exists, or for any player
    /// while the lobby has not been entered. OnWeaponChanged and the server commands can enable it
    /// again.
    /// </summary>
    private void Update()
    {
        if (_gameConfig.IsServer())
            return;

        if ((gameObject == ReferenceManager.Instance.playerMovments.gameObject && ZombieEvent.Instance == null) ||
            (ZombieEvent.Instance != null && !ZombieEvent.Instance.enteredLobby))
        {
            enabled = false;
            return;
        }


        // The hook ignores its arguments and reads currentIndex and currentWeaponNumber instead,
        // so calling it every frame keeps models and bones in step and drives the three-second
        // resend.
        OnWeaponChanged(currentIndex, currentIndex);

        if (changeWeaponDelay > 0)
            changeWeaponDelay -= Time.deltaTime;

        if (gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;



        if (Input.GetMouseButton(0) && !_gameConfig.IsMobilePlatform())
            DoFire();

        DoAutoFireForMobileAndJoysticks();

        // Keys 3 and 4 map to shotgun (3) and M4 (2), so key order differs from index order.
        if (Input.GetKeyDown(KeyCode.Alpha1) && InGamePermissionManager.Instance.CanUseRevolver())
            Change(0);
        else if (Input.GetKeyDown(KeyCode.Alpha2) && InGamePermissionManager.Instance.CanUseUzi())
            Change(1);
        else if (Input.GetKeyDown(KeyCode.Alpha3) && InGamePermissionManager.Instance.CanUseShotgun())
            Change(3);
        else if (Input.GetKeyDown(KeyCode.Alpha4) && InGamePermissionManager.Instance.CanUseM4())
            Change(2);
    }

    /// <summary>
    /// Cycles to the next permitted weapon, but only on mobile. The order from each index is 0 to
    /// 1, 3, 2; 1 to 3, 2, 0; 2 to 0, 3, 1; and 3 to 2, 1, 0. For example, from uzi with shotgun
    /// denied and M4 allowed, it calls Change(2). It does nothing when no other weapon is allowed.
    /// </summary>
    public void ChangeWeaponsWithJoystick()
    {
        if (_gameConfig.IsMobilePlatform())
        {
            if (currentIndex == 0)
            {
                if (InGamePermissionManager.Instance.CanUseUzi())
                {
                    Change(1);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseShotgun())
                {
                    Change(3);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseM4())
                {
                    Change(2);
                    return; ;
                }
            }
            else if (currentIndex == 1)
            {
                if (InGamePermissionManager.Instance.CanUseShotgun())
                {
                    Change(3);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseM4())
                {
                    Change(2);
                    return; ;
                }
                else if (InGamePermissionManager.Instance.CanUseRevolver())
                {
                    Change(0);
                    return;
                }
            }
            else if (currentIndex == 2)
            {
                if (InGamePermissionManager.Instance.CanUseRevolver())
                {
                    Change(0);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseShotgun())
                {
                    Change(3);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseUzi())
                {
                    Change(1);
                    return;
                }
            }
            else if (currentIndex == 3)
            {
                if (InGamePermissionManager.Instance.CanUseM4())
                {
                    Change(2);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseUzi())
                {
                    Change(1);
                    return;
                }
                else if (InGamePermissionManager.Instance.CanUseRevolver())
                {
                    Change(0);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Sets the focusing flag and activates either the focus camera or the follow camera.
    /// </summary>
    void SetFocuse(bool _setFocuse)
    {
        InGamePermissionManager.Instance.focusing = _setFocuse;
        ReferenceManager.Instance.playerMovments.focuseCamera.gameObject.SetActive(_setFocuse);
        ReferenceManager.Instance.playerMovments.followCamera.gameObject.SetActive(!_setFocuse);
    }

    /// <summary>
    /// Disables PlayerHealth on every instance, including on the server. On clients, the local
    /// player's weapon state is cleared both locally and on the server, and every instance hides
    /// its gun children and turns off IK.
    /// </summary>
    void OnDisable()
    {
        GetComponent<PlayerHealth>().enabled = false;
        if (_gameConfig.IsServer())
            return;

        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            // The property shown only assigns the field and does not run the hook; the command
            // below carries the -1 to the server.
            NetworkcurrentWeaponNumber = -1;
            lastTimeBonesChangedWeaponNumber = -1;
            currentIndex = 0;
            animator.SetLayerWeight(3, 0);
            CmdChangeMyWeaponNumberOnServer(-1);
        }

        GunBase[] allGunsInHirarchy = gameObject.GetComponentsInChildren<GunBase>(true);


        for (int i = 0; i < allGunsInHirarchy.Length; i++)
        {
            allGunsInHirarchy[i].gameObject.SetActive(false);
        }

        _boneIkManager.enabled = false;
    }


    /// <summary>
    /// Clears the weapon without disabling the component or IK. Because currentWeaponNumber has
    /// just been set to -1, the command sends -1 to the server.
    /// </summary>
    public void DisableGuns()
    {


        NetworkcurrentWeaponNumber = -1;
        lastTimeBonesChangedWeaponNumber = -1;
        currentIndex = 0;

        GunBase[] allGunsInHirarchy = gameObject.GetComponentsInChildren<GunBase>(true);


        for (int i = 0; i < allGunsInHirarchy.Length; i++)
        {
            allGunsInHirarchy[i].gameObject.SetActive(false);
        }

        // The null checks let this run while the ReferenceManager or playerMovments references are
        // missing.
        if (ReferenceManager.Instance && ReferenceManager.Instance.playerMovments && gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            changeWeaponDelay = 0.2f;
            CmdChangeMyWeaponNumberOnServer(currentWeaponNumber);
        }
    }

    /// <summary>
    /// Owner-only command. For example, with four Guns it accepts -1 through 3 and drops 4 or -2
    /// without any reply.
    /// </summary>
    [Command]
    public void CmdChangeMyWeaponNumberOnServer(int _weaponNumber)
    {
        if (_weaponNumber < -1 || _weaponNumber >= Guns.Length)
            return;
        if (_weaponNumber == 0)
            revolverUsedInGame = true;
        if (_weaponNumber == 1)
            uziUsedInGame = true;
        if (_weaponNumber == 2)
            m4UsedInGame = true;
        if (_weaponNumber == 3)
            shotgunUsedInGame = true;

        NetworkcurrentWeaponNumber = _weaponNumber;

        // Selecting a real weapon re-enables a component that was disabled on the server.
        if (_weaponNumber != -1 && !enabled)
        {
            enabled = true;
        }
    }

    float changeWeaponDelay;

    /// <summary>
    /// Adds up time while the local pick differs from the server's value; it is only reset when a
    /// resend fires.
    /// </summary>
    float timeToChangeWeaponCheck;
    /// <summary>
    /// Its parameters are unused, and it works from the current field values each time it is
    /// called.
    /// </summary>
    void OnWeaponChanged(int _old, int _new)
    {
        if (ReferenceManager.Instance.playerMovments == null)
            return;

        // Brings back a component that Update disabled: other players' components at once, the
        // local player's only after the lobby has been entered.
        if (!enabled)
        {
            if (gameObject == ReferenceManager.Instance.playerMovments.gameObject)
            {
                if (ZombieEvent.Instance != null && ZombieEvent.Instance.enteredLobby)
                {
                    enabled = true;
                }
            }
            else
                enabled = true;

        }

        // While a local change is waiting for the server, the models are left alone. After more
        // than three seconds of mismatch, the change is sent again.
        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject && currentIndex != -1 && currentIndex != currentWeaponNumber)
        {
            timeToChangeWeaponCheck += Time.deltaTime;

            if (timeToChangeWeaponCheck > 3)
            {

                timeToChangeWeaponCheck = 0;
                changeWeaponDelay = 0.2f;
                CmdChangeMyWeaponNumberOnServer(currentIndex);
            }

            return;
        }

        GunBase[] allGunsInHirarchy = gameObject.GetComponentsInChildren<GunBase>(true);
        Transform gunRig = transform.Find(gunRigPath);

        if (gunRig == null)
        {
            gunRig = transform.Find(gunRigPath2);
        }

        // With no GunBase children, the models are built if the hand is found. The array was
        // fetched before that build, so the new models are shown on a later call.
        if (allGunsInHirarchy.Length == 0)
        {
            if (gunRig == null)
                return;

            CreateMyWeapons();
        }

        if (currentWeaponNumber == -1)
        {
            for (int i = 0; i < allGunsInHirarchy.Length; i++)
            {
                allGunsInHirarchy[i].gameObject.SetActive(false);
            }


            _boneIkManager.SetActivationOnGunBones(false);
            return;
        }


        // For other players this is what points Current at the gun the server reports.
        currentIndex = currentWeaponNumber;
        for (int i = 0; i < allGunsInHirarchy.Length; i++)
        {
            // Assumes children come back in weapon-number order: child i is shown only when i
            // equals currentWeaponNumber.
            allGunsInHirarchy[i].gameObject.SetActive(i == currentWeaponNumber);
        }

        if (lastTimeBonesChangedWeaponNumber == currentWeaponNumber)
            return;

        lastTimeBonesChangedWeaponNumber = currentWeaponNumber;
        _boneIkManager.SetActivationOnGunBones(true);
        _boneIkManager.SetGunBoneValues(allGunBoneValues[currentWeaponNumber].gunBoneValues);
    }



    /// <summary>
    /// Set when DoFire sends a shot and cleared when the fire RPC reaches this client, so only one
    /// shot is pending at a time.
    /// </summary>
    private bool fire = false;

    /// <summary>
    /// Only the local player fires, and only with the map closed and weapons allowed.
    /// </summary>
    public void DoFire()
    {
        if (gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;
        if (InGamePermissionManager.Instance.mapIsOpen)
            return;

        if (ZombieEvent.Instance && ZombieEvent.Instance.canFireWeapons)
        {
            // Blocks firing during the switch delay, while the gun disallows it, while a shot is
            // pending, or while the player is off the ground.
            if (changeWeaponDelay > 0 || !Current.AllowFire || fire || !animator.GetBool(IsGroundedBool))
                return;
            fire = true;

            animator.SetTrigger(FireTrigger);
            Fire();
        }
    }

    public void Fire()
    {
        CmdFireForMeOnServer();
    }

    [Command(requiresAuthority = false)]
    public void CmdFireForMeOnServer()
    {
        RpcFireForMeOnClient();
    }

    /// <summary>
    /// Runs on every client: it clears the pending flag, makes sure the models exist and fires the
    /// current gun along the player's forward direction.
    /// </summary>
    [ClientRpc]
    public void RpcFireForMeOnClient()
    {
        fire = false;

        if (!enabled)
            enabled = true;

        Transform gunRig = transform.Find(gunRigPath);

        if (gunRig == null)
        {
            gunRig = transform.Find(gunRigPath2);
        }

        if (gunRig == null)
        {
            return; 
        }
      
            CreateMyWeapons();

        if (Current == null)
            return;

        Current.Fire(transform.forward);
    }

    /// <summary>
    /// Each ray is cast separately up to the weapon's range against targetLY. A hit with an
    /// IDamagable in its parents takes the full damage, so several rays can land several hits in
    /// one call. A hit on an enabled MeshRenderer only shows an impact effect.
    /// </summary>
    [Command]
    public void CmdFireRayWeaponToZombieOnServer(List<Ray> ray)
    {
        // Range and damage come from the weapon the server holds for this player, not from the client.
        if (currentWeaponNumber == -1)
            return;
        float fireRange = Guns[currentWeaponNumber].gunPrefab.FireRange;
        int attackDamage = Guns[currentWeaponNumber].gunPrefab.AttackDamage;

        for (int i = 0; i < ray.Count; i++)
        {
            if (Physics.Raycast(ray[i], out RaycastHit hit, fireRange, targetLY))
            {
                if (hit.collider == null)
                    return;

                var result = hit.collider.gameObject.GetComponentInParent<IDamagable>();
                if (result != null)
                {
                    result.ApplyDamage(attackDamage, hit.point, gameObject);
                    RpcShowGunEffectWall(hit.point, false);
                }
                else
                {
                    MeshRenderer wall = hit.transform.GetComponent<MeshRenderer>();
                    if (wall && wall.enabled)
                    {
                        RpcShowGunEffectWall(hit.point, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same steps as CmdFireRayWeaponToZombieOnServer, applied to the rays this command receives.
    /// </summary>
    [Command]
    public void CmdFireCapsuleRayWeaponToZombieOnServer(List<Ray> ray)
    {
        // Range and damage come from the weapon the server holds for this player, not from the client.
        if (currentWeaponNumber == -1)
            return;
        float fireRange = Guns[currentWeaponNumber].gunPrefab.FireRange;
        int attackDamage = Guns[currentWeaponNumber].gunPrefab.AttackDamage;
        for (int i = 0; i < ray.Count; i++)
        {
            if (Physics.Raycast(ray[i], out RaycastHit hit, fireRange, targetLY))
            {
                if (hit.collider == null)
                    return;

                var result = hit.collider.gameObject.GetComponentInParent<IDamagable>();
                if (result != null)
                {
                    result.ApplyDamage(attackDamage, hit.point, gameObject);
                    RpcShowGunEffectWall(hit.point, false);
                }
                else
                {
                    MeshRenderer wall = hit.transform.GetComponent<MeshRenderer>();
                    if (wall && wall.enabled)
                    {
                        RpcShowGunEffectWall(hit.point, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// When autoFire is on, casts a 1000-unit ray from Camera.main through the screen centre and
    /// calls DoFire only when something damageable is under it; all of DoFire's gates still apply.
    /// </summary>
    void DoAutoFireForMobileAndJoysticks()
    {
        if (!ZombieEvent.Instance.autoFire)
            return;

        RaycastHit hit;
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2f);

        if (Physics.Raycast(Camera.main.ScreenPointToRay(center), out hit, 1000, targetLY))
        {
            if (hit.collider != null)
            {

                var iDamage = hit.collider.gameObject.GetComponentInParent<IDamagable>();
                if (iDamage != null)
                {
                    DoFire();
                }
            }
        }
    }

    /// <summary>
    /// Plays on all clients inside a zombie game through this player's current gun;
    /// showBulletImpact is true for wall hits and false for damage hits.
    /// </summary>
    [ClientRpc]
    public void RpcShowGunEffectWall(Vector3 pos, bool showBulletImpact)
    {
        if (!InGamePermissionManager.Instance.inZombieGame)
            return;
        if (Current != null)
        {

            Current.PlayWallImpactEffect(pos, showBulletImpact);
        }
    }
    #endregion



}

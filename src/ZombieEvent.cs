using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Manages the Zombie event in the game, including player interactions, tutorial steps, weapon usage, and event states.
/// </summary>
public class ZombieEvent : MonoBehaviour
{
    /// <summary>
    /// Singleton instance of the ZombieEvent class.
    /// </summary>
    public static ZombieEvent Instance;

    public bool         autoFire;             // Indicates if automatic firing is enabled.
    public bool         enteredLobby;         // Indicates if the player has entered the lobby.
    public bool         canUseWeapons;        // Indicates if the player can use weapons.
    public bool         canFireWeapons;       // Indicates if the player can fire weapons.
    public bool         canEnterZombieGame;   // Indicates if the player can play an action today.
    public bool         enteredZombieGame;    // Indicates if the player has engaged the shooting event.

    public string       tutPrefName;              // Preference to track tutorial status.
    public int          revolverBulletAmount;     // Number of revolver bullets remaining.
    public int          uziBulletAmount;          // Number of Uzi bullets remaining.
    public int          m4BulletAmount;           // Number of M4 bullets remaining.
    public int          shotgunBulletAmount;      // Number of shotgun bullets remaining.
    public int          totalZombiesKilled;       // Total count of zombies killed.

    [SerializeField] private string      _profilePictureDownloadUrl; // URL for downloading profile pictures.

    [SerializeField] public AudioSource       soundPlayer;    // Audio source for playing sound effects.
    [SerializeField] private AudioClip[]      miscSounds;      // Array of miscellaneous sounds.
    [SerializeField] private AudioClip[]      musicSounds; // Array of action music clips.
    [SerializeField] private List<ZombiKillAnnouncerConfig> _zombiKillAnnouncerConfigs = new List<ZombiKillAnnouncerConfig>();

    public GameObject   musicPlayerObject; // Music player GameObject    
    
    public GameObject   crosshair;         // Crosshair UI GameObject.
    public GameObject   msg_board;         // Message board UI GameObject.
    public TextMeshProUGUI msg_board_msg;       // Text UI for displaying messages.

    public Image        healthImage;       // Image representing health UI.
    public Image        avatarImage;       // Image displaying player avatar.
    public CanvasGroup[] weaponSwitchButtons; // Buttons for switching weapons.
    public Image[]      weaponFillShowers;    // Fill indicators for weapon ammo.

    public AudioClip[]  maleHitSound;      // Male player hit sounds.
    public AudioClip[]  femaleHitSound;    // Female player hit sounds.

    public GameObject   tutorialStarter; // Trigger to start the tutorial.
    [SerializeField] private GameObject[]   tutorialCameras;   // Array of tutorial cameras

    public GameObject   blockCollider;          // Collider preventing access to the game.

    public GameObject   canvasObject;                  // Main UI canvas.
    public GameObject   totalZombiesKilledUiObject;		// Ui for 'your total zombie killed +amount' warrning object
    public GameObject   missionsTextUiObject;			// Ui for 'Missions' informations object
    public TMP_Text     babacollectedText;              // Text for regular zombies killed.
    public TMP_Text     totalZombiesKilledText;			// Text for total zombie killed.
    public TMP_Text     bloodTextAnnouncer;				// Text for kill count announcements.
    public Animation    mrMApeard;						// animator for mr M UI image. added when zombe score %10 == 0
    public AudioClip[]  mrMApeardSounds;				// sounds played when mr M UI image appears
												    
    public GameObject   mobileUiObject;                  // Ui for mobile devices for jump and interact buttons
    public Image        healthShowerImage;              // Ui for when player damaged showed red
    public CanvasGroup  healthShowerCanvasGroup;        // Ui for when player damaged showed red		
    public GameObject   youCantPlayObject;              // Ui for showing you can't play zombie game befor did't pay you must wait for tomorrow
    public GameObject   DeathPosition; // Position where player's respawn after death.
    public BoxCollider enterZombieGameCollider; // Collider for entering the zombie game.

    public Transform canvasTransform;                   // Transform element of main canvas to set info boxies to ui
    public MobileDisableAutoSwitchControls mobileDisableAutoSwitchControls;
    private GameConfig _gameConfig;
    
    // Additional flags and data
    private bool                profilePicutreDownloaded;

    // Bullet configurations for each weapon type.
    public int                  revolverAmount;
    /// <summary>
    /// These are set from the start_zombie reply and are the denominators of the ammo fill bars.
    /// </summary>
    public int                  uziAmount;
    public int                  shotgunAmount;
    public int                  m4Amount;

    // motivation sounds when lose
    public List<AudioClip> loseMotivateSounds;

    /// <summary>
    /// Tutorial step from 0 to 4. Steps 0 to 3 each show one of tutorialCameras, and step 4
    /// finishes.
    /// </summary>
    private int                 currentTutorialNumber; 
    private bool                showingTutorial;
    private float               timeTutInitiated;

    /// <summary>
    /// True while a daily play check runs or waits out its 4 second delay.
    /// </summary>
    private bool                checkingCanPlay;

    // Initializes instance and ensures control setup.
    IEnumerator Start ()
    {
        Instance = this;
        if (!GameConfig.Get().IsServer()) {
            tutorialStarter.SetActive(PlayerPrefs.GetInt(tutPrefName) == 0);
        }

        yield return new WaitForSeconds(1);
        // _gameConfig is already set here because OnEnable runs before Start on an active object.
        if (_gameConfig.IsMobilePlatform())
        {
            // The lookup is for mobile only and runs one second late. EnteredLobby and ExitedLobby
            // use this reference on mobile, so they depend on it having run.
            mobileDisableAutoSwitchControls = FindObjectOfType<MobileDisableAutoSwitchControls>();
        }
    }

    // Enables setup for avatar image and audio adjustments.
    void OnEnable ()
    {
        _gameConfig = GameConfig.Get();
        
        if (!_gameConfig.IsServer() && !profilePicutreDownloaded)
        {
            StartCoroutine(DownloadProfileTextureFromWeb());
        }

        var soundVolumeSetters = FindObjectsOfType<AudioVolumeSetter>();

        for (var i = 0; i < soundVolumeSetters.Length; i++)
        {
            if (soundVolumeSetters[i].isZombieHouseSound)
            {
                soundVolumeSetters[i].SetSoundEffectForZombieHouse(true);
            }
        }

        if (_gameConfig.IsMobilePlatform())
        {
            autoFire = true;
        }
    }

    void OnDestroy ()
    {
        // Clears the singleton so nothing keeps calling a destroyed instance.
        Instance = null;
        StopAllCoroutines();
    }

    // Disables actions and resets sound adjustments.
    void OnDisable ()
    {
        // This also stops an unfinished profile download. profilePicutreDownloaded is then still
        // false, so the next OnEnable retries it.
        StopAllCoroutines();
        
        var soundVolumeSetters = FindObjectsOfType<AudioVolumeSetter>();
        for (var i = 0; i < soundVolumeSetters.Length; i++)
        {
            if (soundVolumeSetters[i].isZombieHouseSound)
            {
                soundVolumeSetters[i].SetSoundEffectForZombieHouse(false);
            }
        }
    }

    // Plays Mr. M appearance animation and sound
    public void PlayMrMApear ()
    {
        // The Mr M animation and sound play only while the local player is inside the zombie game.
        if (!InGamePermissionManager.Instance.inZombieGame)
        {
            return;
        }
        
        mrMApeard.Play();
        mrMApeard.GetComponent<AudioSource>().PlayOneShot(mrMApeardSounds[UnityEngine.Random.Range(0, mrMApeardSounds.Length)]);
    }

    // Handles player entering the tutorial or lobby.
    public void EnteredLobby()
    {
        // The enter sound plays only when the canvas was hidden, so a repeated call stays quiet.
        if (!canvasObject.activeInHierarchy)
        {
            PlayMiscSound(3);
        }

        CameraManager.Instance.SetMainCanvas(false);
        CameraManager.Instance.ChangeTopLeftDetailsParent(canvasTransform);
        
        InGamePermissionManager.Instance.mapIsOpen = false;
        canvasObject.SetActive(true);
        ReferenceManager.Instance.mainChatObject.SetActive(false);
        enteredLobby = true;

        if (!SceneContent.Get().Security)
        {
            InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
        }
        else
        {
            crosshair.SetActive(true);
        }

        InGamePermissionManager.Instance.SetChatPermission(false);
        InGamePermissionManager.Instance.SetMenuPermission(false);

        InGamePermissionManager.Instance.SetRunningNft(false);
        InGamePermissionManager.Instance.SetJumpingNftPermission(false);
        InGamePermissionManager.Instance.SetSkateNftPermission(false);
        InGamePermissionManager.Instance.SetSelfiPermission(false);
        
        // An equipped jetpack is taken off both on entry and on exit.
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
        }
        
        InGamePermissionManager.Instance.SetJetPackNftPermission(false);
        InGamePermissionManager.Instance.SetTaunt(false);

        ReferenceManager.Instance.playerMovments.SetSprintSpeedByNftUpgrade(0);
        ReferenceManager.Instance.playerMovments.SetJumpHeightByNftUpgrade(0);
        
        HomeBuilder.Instance.ResetAllLandedLoad();

        if (_gameConfig.IsMobilePlatform())
        {
            mobileDisableAutoSwitchControls.SetZombieDisabledUi(false);            
        }
    }

    // Handles player exiting the lobby and reverting settings.
    public void ExitedLobby (bool isDead = false)
    {
        // Calling this without a matching EnteredLobby does nothing.
        if (!enteredLobby)
        {
            return;
        }

        // The exit sound plays only while the lobby canvas is still visible.
        if (canvasObject.gameObject.activeInHierarchy)
        {
            PlayMiscSound(4);
        }

        CameraManager.Instance.SetMainCanvas(true);
        CameraManager.Instance.ChangeTopLeftDetailsParent(null);

        ReferenceManager.Instance.mainChatObject.SetActive(true);
        canvasObject.SetActive(false);
        enteredLobby = false;
        // After a death, DeathCoroutine turns these features back on itself after its 9 second
        // freeze, so they are not turned on here.
        if (!isDead)
        {
            InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        }
        
        InGamePermissionManager.Instance.SetChatPermission(true);
        InGamePermissionManager.Instance.SetMenuPermission(true);

        InGamePermissionManager.Instance.SetRunningNft(true);
        InGamePermissionManager.Instance.SetJumpingNftPermission(true);
        InGamePermissionManager.Instance.SetSkateNftPermission(true);
        
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
        }
        
        InGamePermissionManager.Instance.SetJetPackNftPermission(true);
        InGamePermissionManager.Instance.SetSelfiPermission(true);
        InGamePermissionManager.Instance.SetTaunt(true);

        
        HomeBuilder.Instance.ResetPlayerLandDetector();

        if (_gameConfig.IsMobilePlatform())
        {
            mobileDisableAutoSwitchControls.SetZombieDisabledUi(true);
        }
        
        // Resetting also clears canFireWeapons, so a second exit does not reset again.
        if (canFireWeapons) {
            ResetZombieGameValues();
        }
    }

    // Plays sound effects based on the number of zombies killed.
    public void PlayAnnouncerSound (int counterNumber)
    {
        // Only an exact kill count triggers the announcer. A boss hit adds 2, so a threshold
        // stepped over that way never fires. With duplicate counterNeed entries, the first one in
        // the list wins.
        var pair = _zombiKillAnnouncerConfigs.Find(x=> x.counterNeed == counterNumber);
        if (pair == null)
        {
            return;
        }
        
        bloodTextAnnouncer.text = pair.text;
        bloodTextAnnouncer.GetComponent<Animation>().Play();
        // Announcer volume is five times the sound setting.
        soundPlayer.PlayOneShot(pair.audioClip, Settings.Get().soundVolume * 5);
    }

    // Resets necessary game values when exiting the zombie game.
    public void ResetZombieGameValues()
    {
        // Reopens every closed state left by the game, including popups and cursor lock.
        // canEnterZombieGame goes back to true until the next daily check.
        InGamePermissionManager.Instance.MenuIsOpen = false;
        InGamePermissionManager.Instance.mapIsOpen = false;
        
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        
        InGamePermissionManager.Instance.inAction = false;
        if (gamemanager.Instance.curentOpenPopup)
        {
            gamemanager.Instance.curentOpenPopup.SetActive(false);
            gamemanager.Instance.curentOpenPopup = null;
        }

        InGamePermissionManager.Instance.inZombieGame = false;
        musicPlayerObject.SetActive(false);
        healthShowerCanvasGroup.alpha = 0;
        
        // Clearing the flag lets Update start a fresh check, even if one is still waiting out its
        // delay.
        checkingCanPlay = false;
        canEnterZombieGame = true;
        canFireWeapons = false;
        enteredZombieGame = false;
        crosshair.SetActive(false);

        if (!gamemanager.Instance.isMale)
        {
            ReferenceManager.Instance.playerMovments.GetComponent<Animator>().avatar = gamemanager.Instance.PlayerWOMENAvatarAnimator.avatar;
        }
        else
        {
            ReferenceManager.Instance.playerMovments.GetComponent<Animator>().avatar = gamemanager.Instance.PlayerMeAvatarAnimator.avatar;
        }

        totalZombiesKilledUiObject.SetActive(false);
        missionsTextUiObject.SetActive(false);


        // Resetting color for better ui experiance
        totalZombiesKilled = 0;
        totalZombiesKilledText.text = "0";
        babacollectedText.text = "0";
        healthImage.fillAmount = 1f;
        healthImage.color = Color.green;

        enterZombieGameCollider.enabled = true;

        ReferenceManager.Instance.ControllerModifier.ChangeControlType(ControlType.Walking);

        // Fill indices are 0 revolver, 1 uzi, 2 m4, 3 shotgun, so both arrays need at least four
        // entries.
        weaponFillShowers[0].fillAmount = 1f;
        weaponFillShowers[1].fillAmount = 1f;
        weaponFillShowers[2].fillAmount = 1f;
        weaponFillShowers[3].fillAmount = 1f;

        if (InGamePermissionManager.Instance.CanUseRevolver())
        {
            revolverBulletAmount = revolverAmount;
            weaponSwitchButtons[0].alpha = 1;
            weaponSwitchButtons[0].interactable = true;

            if (!_gameConfig.IsMobilePlatform())
            {
                // Child 0 holds the key number label, which is shown on desktop only.
                weaponSwitchButtons[0].transform.GetChild(0).gameObject.SetActive(true); // key number texts
            }
        }
        else
        {
            revolverBulletAmount = 0;
            weaponSwitchButtons[0].alpha = 0.5f;
            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[0].transform.GetChild(0).gameObject.SetActive(false); // key number texts
            }
        }

        if (InGamePermissionManager.Instance.CanUseUzi())
        {
            uziBulletAmount = uziAmount;
            weaponSwitchButtons[1].alpha = 1;
            weaponSwitchButtons[1].interactable = true;

            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[1].transform.GetChild(0).gameObject.SetActive(true); // key number texts
            }
        }
        else
        {
            uziBulletAmount = 0;
            weaponSwitchButtons[1].alpha = 0.5f;
            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[1].transform.GetChild(0).gameObject.SetActive(false); // key number texts
            }
        }

        if (InGamePermissionManager.Instance.CanUseM4())
        {
            m4BulletAmount = m4Amount;
            weaponSwitchButtons[2].alpha = 1;
            weaponSwitchButtons[2].interactable = true;

            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[2].transform.GetChild(0).gameObject.SetActive(true); // key number texts
            }
        }
        else
        {
            m4BulletAmount = 0;
            weaponSwitchButtons[2].alpha = 0.5f;
            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[2].transform.GetChild(0).gameObject.SetActive(false); // key number texts
            }
        }

        if (InGamePermissionManager.Instance.CanUseShotgun())
        {
            shotgunBulletAmount = shotgunAmount;
            weaponSwitchButtons[3].alpha = 1;
            weaponSwitchButtons[3].interactable = true;

            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[3].transform.GetChild(0).gameObject.SetActive(true); // key number texts
            }
        }
        else
        {
            shotgunBulletAmount = 0;
            weaponSwitchButtons[3].alpha = 0.5f;
            if (!_gameConfig.IsMobilePlatform())
            {
                weaponSwitchButtons[3].transform.GetChild(0).gameObject.SetActive(false); // key number texts
            }
        }

        ReferenceManager.Instance.playerMovments.GetComponent<PlayerHealth>().Health.ResetHealth();
        StartCoroutine(ReduceHealthShowRed());

        bloodTextAnnouncer.GetComponent<Animation>().Stop();
        bloodTextAnnouncer.gameObject.SetActive(false);
        bloodTextAnnouncer.text = "";

        // The gun manager stays disabled until something outside this class turns it back on.
        ReferenceManager.Instance.playerMovments.GetComponent<PlayerGunManager>().enabled = false;
    }

    // Gradually reduces the health display to indicate recovery.
    private IEnumerator ReduceHealthShowRed()
    {
        while (healthShowerCanvasGroup.alpha > 0)
        {
            healthShowerCanvasGroup.alpha -= Time.deltaTime;
            yield return null;
        }
    }

    // Saves the game score based on zombies killed.
    public void SaveGameEndScoreByZombiesKilledAmount (int netId, int totalScore, string weaponUsedData)
    {
        if (_gameConfig.IsServer()) // save score for all in server
        {
            // Throws if this netId has no entry in AllAccessKeys.
            var acckey = gamemanager.Instance.AllAccessKeys[netId];
            StartCoroutine(SendTotalZombiesKilledByServerIE(acckey, totalScore, weaponUsedData));
            return;
        }
        
        // Clients handle only their own netId, and both ids are compared as strings. The server
        // saves for every player through that player's access key.
        if (netId.ToString() != SceneContent.Get().MyNetId.ToString()) // for client is just for client
        {
            return;
        }

        // The score sound plays only when at least one zombie was killed.
        if (totalZombiesKilled > 0)
        {
            PlayMiscSound(1);
        }

        ResetZombieGameValues();
    }

    // Resets player scores upon death.
    public void OnDeathResetPlayerScoresOnServer ()
    {
        PlayMiscSound(2);
        ResetZombieGameValues();
        // Order matters: ResetZombieGameValues has already cleared canFireWeapons, so ExitedLobby
        // does not reset a second time. Passing true keeps simple player features off for
        // DeathCoroutine.
        ExitedLobby(true);
        StartCoroutine(DeathCoroutine());
    }

    private IEnumerator DeathCoroutine ()
    {
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
        // The CharacterController is turned off during the teleport so its own movement does not
        // fight the position change. It is turned back on only after the 9 second freeze.
        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
        
        yield return StartCoroutine(PlayerFeaturesManager.Instance.TeleportPalyerToPositionIE(DeathPosition.transform.position, false));
        yield return null;

        ReferenceManager.Instance.playerMovments.GetComponent<PlayerGunManager>().enabled = false;
        // The player is kept active after the teleport, and the frame yields let the move settle
        // before the death trigger.
        ReferenceManager.Instance.playerMovments.gameObject.SetActive(true);
        yield return null;
        
        ReferenceManager.Instance.playerMovments.GetComponent<NetworkAnimator>().SetTrigger("Dead");
        yield return new WaitForSeconds(0.1f);
        
        // Throws if loseMotivateSounds is empty.
        GetComponent<AudioSource>().PlayOneShot(loseMotivateSounds[UnityEngine.Random.Range(0, loseMotivateSounds.Count)], Settings.Get().soundVolume * 2);
        
        InGamePermissionManager.Instance.SetPlayerCanMove(false);
        // The player stays frozen and unable to move for 9 seconds after the death trigger.
        yield return new WaitForSeconds(9);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.SetPlayerCanMove(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        
        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = true;
    }

    // Retrieves remaining bullets based on weapon type.
    public int GetRemaininBulletsByWeaponType (WeaponType weaponType)
    {
        switch (weaponType)
        {
            default:
                // A weapon type not listed reports zero bullets.
                return 0;
            case WeaponType.Revolver:
                return revolverBulletAmount;
            case WeaponType.Uzi:
                return uziBulletAmount;
            case WeaponType.M4:
                return m4BulletAmount;
            case WeaponType.Shotgun:
                return shotgunBulletAmount;
        }
    }

    // Checks if ammo is finished for a weapon type.
    public bool AmmoIsFinished (WeaponType weaponType)
    {
        switch (weaponType)
        {
            default:
                // A weapon type not listed counts as empty.
                return true;
            case WeaponType.Revolver:
                // <= 0 means a count that went negative still counts as empty.
                return revolverBulletAmount <= 0;
            case WeaponType.Uzi:
                return uziBulletAmount <= 0;
            case WeaponType.M4:
                return m4BulletAmount <= 0;
            case WeaponType.Shotgun:
                return shotgunBulletAmount <= 0;
        }
    }

    // Reduces ammo count by weapon type.
    public void ReduceAmmoCountByWeaponType (WeaponType weaponType)
    {
        // In the editor ammo is never spent, so the counts and fill bars stay full there.
        if (Application.isEditor)
        {
            return;
        }

        switch (weaponType)
        {
            case WeaponType.Revolver:
                revolverBulletAmount -= 1;
                // The fill is remaining over configured. Example: 29 left of 30 gives about 0.967.
                weaponFillShowers[0].fillAmount = (float) revolverBulletAmount / revolverAmount;
                break;
            case WeaponType.Uzi:
                uziBulletAmount -= 1;
                weaponFillShowers[1].fillAmount = (float) uziBulletAmount / uziAmount;
                break;
            case WeaponType.M4:
                m4BulletAmount -= 1;
                weaponFillShowers[2].fillAmount = (float) m4BulletAmount / m4Amount;
                break;
            case WeaponType.Shotgun:
                shotgunBulletAmount -= 1;
                weaponFillShowers[3].fillAmount = (float) shotgunBulletAmount / shotgunAmount;
                break;
        }
    }

    // Sends total zombies killed to the server.
    public IEnumerator SendTotalZombiesKilledByServerIE (string acckey, int totalZombiesKilled, string weaponUsedData)
    {
        // The multiple is whole reward units of ten kills, truncated toward zero. Example: 27
        // kills sends multiple=2&killed=27, and 9 kills sends multiple=0.
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=savereward&reward=16&multiple=" +
                     ((int) (totalZombiesKilled / 10f)) + "&killed=" + totalZombiesKilled + "&weapons=" + UnityWebRequest.EscapeURL(weaponUsedData ?? string.Empty);
        using (UnityWebRequest webRequest = UnityWebRequest.Get (url)) // saving total zombie killed
        {
            webRequest.SetRequestHeader ("Authorization", "Bearer " + acckey);
            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    // Failures end the request without any retry or message. The score is not sent
                    // again.
                    yield break;
                case UnityWebRequest.Result.ProtocolError:
                    yield break;
                case UnityWebRequest.Result.Success:
                    // A successful reply is read but not used.
                    _ = webRequest.downloadHandler.text;
                    break;
            }
        }
    }

    // Detects player entering the trigger zone to start the zombie game.
    void OnTriggerEnter (Collider other)
    {
        if (_gameConfig.IsServer())
        {
            return;
        }

        // Triggers can fire before the local player exists.
        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }

        // Only the local player's own collider counts, not other players or objects.
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        var sceneContent = SceneContent.Get();
        canUseWeapons = InGamePermissionManager.Instance.HasAnyWeaponNft();

        SetCanEnterLobby(canUseWeapons);
    }

    // Sets whether the player can enter the lobby and shows related UI.
    private void SetCanEnterLobby (bool canEnter)
    {
        // The block collider is active exactly when the player has no weapon NFT. The notice is
        // only ever shown here, never hidden.
        blockCollider.SetActive(!canEnter);
        if (!canEnter)
        {
            ReferenceManager.Instance.zombieLobbyCantEnter.SetActive(true);
        }
    }

    // Advances to the next step in the tutorial.
    public void ShowNextTutorial ()
    {
        // The timestamp feeds the 2 second click delay in Update.
        timeTutInitiated = Time.time;
        InGamePermissionManager.Instance.IsFreezed = true;
        
        if (currentTutorialNumber == 0)
        {
            CursorManager.VisibleCursor();
            CursorManager.UnLockCursor();
            showingTutorial = true;
            tutorialCameras[0].SetActive(true);
        }
        else if (currentTutorialNumber == 1)
        {
            tutorialCameras[0].SetActive(false);
            tutorialCameras[1].SetActive(true);
        }
        else if (currentTutorialNumber == 2)
        {
            tutorialCameras[1].SetActive(false);
            tutorialCameras[2].SetActive(true);
        }
        else if (currentTutorialNumber == 3)
        {
            tutorialCameras[2].SetActive(false);
            tutorialCameras[3].SetActive(true);
        }
        else if (currentTutorialNumber == 4)
        {
            // Step 4 ends the tutorial and stores 1 under tutPrefName, so Start hides
            // tutorialStarter on later runs. Update stops advancing because showingTutorial is now
            // false.
            tutorialCameras[3].SetActive(false);
            showingTutorial = false;
            PlayerPrefs.SetInt(tutPrefName, 1);
            InGamePermissionManager.Instance.IsFreezed = false;
            CursorManager.InvisibleCursor();
            CursorManager.LockCursor();
        }

        currentTutorialNumber++;
    }
    
    void Update()
    {
        if (_gameConfig.IsServer())
        {
            return;
        }

        if (showingTutorial && Input.GetMouseButtonDown(0))
        {
            // Clicks within 2 seconds of a step are ignored, so one click cannot skip several
            // steps.
            if (Time.time - timeTutInitiated > 2)
            {
                ShowNextTutorial();
            }
        }

        // Update starts a new check every frame this holds. The checkingCanPlay guard plus the 4
        // second wait at the end make it poll about every 4 seconds plus request time, until the
        // game is entered.
        if (enteredLobby && !checkingCanPlay && !enteredZombieGame)
        {
            StartCoroutine(CheckIfWeCanPlayZombieGameTodayIE());
        }
    }

    private void SetTextUiInfoes (float matchTime)
    {
        // Convert timer from seconds to minutes and seconds
        TimeSpan timeSpan = TimeSpan.FromSeconds(matchTime);
        string formattedTimer = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }
    
    // Changes the player's weapon based on the selected number.
    public void ChangeWeaponByNumber (int weaponNumber)
    {
        // Only mobile buttons switch weapons through this path. Each switch also requires the
        // weapon to be usable.
        if (!enteredZombieGame || !_gameConfig.IsMobilePlatform())
        {
            return;
        }
        
        var playerGun = ReferenceManager.Instance.playerMovments.GetComponent<PlayerGunManager>();
        
        if (weaponNumber == 0 && InGamePermissionManager.Instance.CanUseRevolver())
        {
            playerGun.Change (0);
        }

        if (weaponNumber == 1 && InGamePermissionManager.Instance.CanUseUzi())
        {
            playerGun.Change (1);
        }

        if (weaponNumber == 2 && InGamePermissionManager.Instance.CanUseM4())
        {
            playerGun.Change (2);
        }

        if (weaponNumber == 3 && InGamePermissionManager.Instance.CanUseShotgun())
        {
            playerGun.Change (3);
        }
    }

    // Updates UI to indicate selected weapon.
    public void ChangeSelectedWeaponUi (int weaponNumber)
    {
        for (int i = 0; i < weaponSwitchButtons.Length; i++)
        {
            // A number outside the array, such as -1, leaves every button white.
            weaponSwitchButtons[i].GetComponent<Image>().color = i == weaponNumber ? Color.yellow : Color.white;
        }
    }

    // Initiates entry to the zombie game if conditions are met.
    public void RequestToEnterZombieGame ()
    {
        if (enteredZombieGame)
        {
            return;
        }
        
        // A refused daily check shows the notice and leaves enteredZombieGame false.
        if (!canEnterZombieGame)
        {
            youCantPlayObject.SetActive(true);
            return;
        }

        enteredZombieGame = true;

        InGamePermissionManager.Instance.inZombieGame = true;
        ReferenceManager.Instance.ControllerModifier.ChangeControlType(ControlType.Weapon);
        // During the game the male avatar is always used. ResetZombieGameValues restores the
        // avatar that matches the player's gender.
        ReferenceManager.Instance.playerMovments.GetComponent<Animator>().avatar = gamemanager.Instance.PlayerMeAvatarAnimator.avatar;
        totalZombiesKilledUiObject.SetActive(true);
        musicPlayerObject.GetComponent<AudioSource>().clip = musicSounds[UnityEngine.Random.Range(0, musicSounds.Length)];
        musicPlayerObject.SetActive(true);
        bloodTextAnnouncer.gameObject.SetActive(true);
        crosshair.SetActive(true);
        missionsTextUiObject.SetActive(true);
    }

    // Checks if the player can enter the zombie game today.
    private IEnumerator CheckIfWeCanPlayZombieGameTodayIE ()
    {
        if (checkingCanPlay)
        {
            yield break;
        }
        checkingCanPlay = true;
        string result = "";
        string leaderboardurl = GameConfig.Get().endPointBaseURL + "index.aspx?action=start_zombie";
        using (UnityWebRequest webRequest = UnityWebRequest.Get (leaderboardurl))
        {
            webRequest.SetRequestHeader ("Authorization", "Bearer " + PlayerData.Get().accesskey);

            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
            case UnityWebRequest.Result.ConnectionError:
            case UnityWebRequest.Result.DataProcessingError:
                break;
            case UnityWebRequest.Result.ProtocolError:
                break;
            case UnityWebRequest.Result.Success:
                result = webRequest.downloadHandler.text;
                    
                    // A body shorter than five characters, or one without "success" in any case,
                    // is a refusal. The collider stays enabled, so the player stays outside.
                    if (result.Length < 5 || !result.ToLower().Contains("success"))
                    {
                        canEnterZombieGame = false;
                        enterZombieGameCollider.enabled = true;
                        var errorMessage = ExtractErrorMessage(result);
                        ajax.Instance.ShowNotification(errorMessage);
                    }
                    else
                    {
                        // The server lists amounts as revolver, uzi, shotgun, m4, which is not the
                        // revolver, uzi, m4, shotgun order of weaponFillShowers and
                        // weaponSwitchButtons. Example: "30,100,8,60" gives revolver 30, uzi 100,
                        // shotgun 8, m4 60. Fewer than four parsed numbers throws on the indexer.
                        var amountsList = ExtractNumbersFromMessage(result);
                        revolverAmount = amountsList[0];
                        uziAmount = amountsList[1];
                        shotgunAmount = amountsList[2];
                        m4Amount = amountsList[3];

                        revolverBulletAmount = revolverAmount;
                        uziBulletAmount = uziAmount;
                        shotgunBulletAmount = shotgunAmount;
                        m4BulletAmount = m4Amount;
                        
                        canEnterZombieGame = true;
                        enterZombieGameCollider.enabled = false;
                    }
                break;
            }
        }
        // The flag stays set for 4 seconds after the reply, which spaces out the polls from
        // Update. A failed request leaves canEnterZombieGame unchanged.
        yield return new WaitForSeconds(4);
        checkingCanPlay = false;
    }

    // Extracts error message from JSON response.
    private string ExtractErrorMessage (string jsonText)
    {
        // Find the start index of the "msg" field
        int msgStartIndex = jsonText.IndexOf("\"msg\":\"");
        if (msgStartIndex != -1)
        {
            string messagePart = jsonText.Substring(msgStartIndex + "\"msg\":\"".Length);
            // The first quote after the key ends the message, so an escaped quote inside it cuts
            // it short. Example: {"msg":"No plays left"} gives "No plays left".
            int msgEndIndex = messagePart.IndexOf("\"");

            if (msgEndIndex != -1)
            {
                // Extract the message up until the closing quote of the "msg" field
                return messagePart.Substring(0, msgEndIndex);
            }
            else
            {
                Debug.LogError("Failed to find the end of the error message.");
                return string.Empty;
            }
        }
        else
        {
            Debug.LogError("Failed to find the \"msg\" field in JSON.");
            return string.Empty;
        }
    }

    // Extracts numerical values from a message string.
    private List<int> ExtractNumbersFromMessage (string message)
    {
        List<int> numbers = new List<int>();
        // When "msg" is absent, IndexOf returns -1, so the start becomes -1 plus the key length
        // and the cut lands at an unrelated offset. A missing closing quote makes endIndex -1 and
        // Substring throws.
        int startIndex = message.IndexOf("\"msg\":\"") + "\"msg\":\"".Length;
        int endIndex = message.IndexOf("\"", startIndex);
        string numberString = message.Substring(startIndex, endIndex - startIndex);

        // Split the numberString by commas and parse each to an int
        foreach (var item in numberString.Split(','))
        {
            // Items that fail to parse are skipped rather than kept as zero, so every later amount
            // moves one slot to the left in the list.
            if (int.TryParse(item, out int number))
            {
                numbers.Add(number);
            }
            else
            {
                Debug.LogError("Failed to parse a number: " + item);
            }
        }

        return numbers;
    }

    // Updates state and UI when a zombie is killed.
    public void I_Killed_A_Zombie ()
    {
        totalZombiesKilled++; // zombie game total score, send to server on game quit
        totalZombiesKilledText.text = totalZombiesKilled.ToString(); // ui text update
        // One reward unit per ten kills, truncated. Example: 23 kills shows 2.
        babacollectedText.text = ((int) (totalZombiesKilled / 10f)).ToString(); // reward amount text update
        PlayAnnouncerSound (totalZombiesKilled); // play response sounds
    }

    // Updates state and UI when a Zombie Boss is damaged.
    public void I_Damaged_Zombie_Boss ()
    {
        // A boss hit adds 2 points, does not play the announcer, and counts toward the same reward
        // units.
        totalZombiesKilled += 2; // zombie game total score, send to server on game quit
        totalZombiesKilledText.text = totalZombiesKilled.ToString(); // ui text update
        babacollectedText.text = ((int) (totalZombiesKilled / 10f)).ToString(); // reward amount text update
    }

    // Downloads the player's profile picture from the web.
    IEnumerator DownloadProfileTextureFromWeb ()
    {
        if (_gameConfig.IsServer())
        {
            yield break;
        }
        if (ReferenceManager.Instance == null || ReferenceManager.Instance.playerMovments == null)
        {
            yield break;
        }
        // The URL is the configured prefix plus player_id plus ".png".
        var www = UnityWebRequestTexture.GetTexture (_profilePictureDownloadUrl + gamemanager.Instance.player_id + ".png");
        yield return www.SendWebRequest();
        if (www.result != UnityWebRequest.Result.Success)
        {
            yield break;
        }

        Texture2D myTexture = DownloadHandlerTexture.GetContent (www);
        // The sprite uses the whole texture, a centred pivot and 100 pixels per unit.
        Sprite newSprite = Sprite.Create (myTexture, new Rect (0f, 0f, myTexture.width, myTexture.height), new Vector2 (0.5f, 0.5f), 100);
        avatarImage.sprite = newSprite;
        // The flag is set only after a successful download, so failures are retried on the next
        // enable.
        profilePicutreDownloaded = true;
    }

    // Updates health bar UI to reflect player's health status.
    public void ShowHealthOnUI (float _health)
    {
        healthImage.fillAmount = _health / 1000f;
        healthImage.color = Color.Lerp (Color.red, Color.green, _health / 100f);
    }

    // Plays male or female hit sounds with 25% chance.
    public void PlayHurtSound ()
    {
        // Range(0, 4) returns 0 to 3, so a sound plays on one hit in four.
        if ((UnityEngine.Random.Range (0, 4)) != 0)
        {
            return;
        }

        if (gamemanager.Instance.isMale)
        {
            GetComponent<AudioSource>().PlayOneShot (maleHitSound[(UnityEngine.Random.Range (0, maleHitSound.Length))], Settings.Get().soundVolume);
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot (femaleHitSound[(UnityEngine.Random.Range (0, femaleHitSound.Length))], Settings.Get().soundVolume);
        }
    }

    // Plays miscellaneous sounds based on the input number.
    public void PlayMiscSound (int number)
    {
        if (_gameConfig.IsServer())
        {
            return;
        }

        // Indices in use are 1 score, 2 death, 3 enter and 4 exit, so miscSounds needs at least
        // five clips.
        soundPlayer.PlayOneShot (miscSounds[number], Settings.Get().soundVolume);
    }

    // Adjusts health display visibility on the UI.
    public void IncreaseHealthShow (float health)
    {
        // Example: health 200 gives alpha 0, 100 gives 0.5 and 0 gives full red.
        var alpha = 1 - health / 200f;
        healthShowerImage.GetComponent<CanvasGroup>().alpha = alpha;
    }

}

[Serializable]
public class ZombiKillAnnouncerConfig
{
    /// <summary>
    /// Exact kill count that triggers this entry. Totals that skip over it never play it.
    /// </summary>
    public int counterNeed;
    public AudioClip audioClip;
    public string text;
}

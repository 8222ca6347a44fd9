/*
 * Runs start-up for the game scene on both server and client and applies the user's audio,
 * distance and quality settings. Awake sets Instance and starts InitializeGame. On a server,
 * InitializeGame starts networking and strips visual work; on a client, it fills labels and
 * toggles UI. Start then returns at once on a server, while a client connects, loads settings and
 * decides on the avatar popup and anti-aliasing. OnLoadingerEnd runs the first-run how-to video
 * while the player is frozen, then logs into voice chat. OnAvatarLoaded applies the settings and
 * enables the tutorial. SetValuesAfterPlayerDetailsRecieved uses tutorial state and access points,
 * possibly switching the client into a monitoring camera mode.
 */
using System.Collections;
using System.Collections.Generic;
using Michsky.UI.MTP;
using Mirror;
using RenderHeads.Media.AVProVideo;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class gamemanager : MonoBehaviour
{
    [SerializeField] MNetworkManager _networkManager;
    
    /// <summary>
    /// Deactivated on the server once StartServer has been called; null or destroyed entries are
    /// skipped.
    /// </summary>
    [SerializeField] List<GameObject> serverDisableObjects = new List<GameObject>();
    [SerializeField] private GameObject mobilCanvas;
    /// <summary>
    /// On the server, each entry's CreateMyRelationObject is started and the component is then
    /// destroyed, one entry per frame.
    /// </summary>
    [SerializeField] private List<Sections> placeCreators = new List<Sections>();
    public GameObject creatAvatar_popup;
    public GameObject vivoxObject;
    public GameObject MicOff;
    public GameObject MicOn;
    public TextMeshProUGUI vivox;
    public GameObject placeholder;
    public TextMeshProUGUI placeholderTitle;
    public GameObject userProfileHolder;
    public GameObject UserFinalKickWindow;
    public TMP_Text UserFinalKickText;

    public int playerBadgeNumber;
    public bl_MiniMap miniMap;
    public NavmeshPathDraw navmesh;
    public Animator PlayerMeAvatarAnimator;
    public Animator PlayerWOMENAvatarAnimator;
    public string player_avatar = "";
    public string player_nickname = "";
    public string player_id = "";
    public string player_tags = "";
    
    
    public GameObject MforMenu;
    public GameObject AvatarLodingMSG;
    public TutorialManager tutorialManager;
    public PlayerData playerdata;
    public Dictionary<int, string> AllAccessKeys = new Dictionary<int, string>();
    
    public static gamemanager Instance;
    
    public bool isMale = true;
    public AudioSource coinAudioSource;
    public AudioSource xpAudioSource;
    public int isPosed;
    public Transform BallonTriger;
    public int myBallonLoc;
    public Transform BallonFinishTriger;
    public bool clicked;
    
    public TextMeshProUGUI myDebug;
    public GameObject curentOpenPopup;
    
    public StarterAssetsInputs starterAssetsInputs;
    
    public bool _LockCamInWatter;
    [SerializeField] public Image qrImage;
    [SerializeField] public GameObject spiner;

    //!welcomePoppup
    public StyleManager welcomePopup;
    [SerializeField] public TextMeshProUGUI welcomeText1;
    [SerializeField] public TextMeshProUGUI welcomeText11;


    [SerializeField] public TextMeshProUGUI welcomeText2;
    [SerializeField] public TextMeshProUGUI welcomeText22;
    [SerializeField] public TextMeshProUGUI welcomeText3;
    
    public GameObject spawnLoc;


    [SerializeField] public float normalSensitivity;
    [SerializeField] public float aimSensitivity;


    [SerializeField] public Image CrossHair;

    [SerializeField] public Sprite normalCursor;

    [SerializeField] public Sprite pointerCursor;
    //billboard popups
    [SerializeField] public GameObject popupBillboard;
    [SerializeField] public GameObject popupNFT;

    [SerializeField] public Canvas m_canvas;
    [SerializeField] public TextMeshProUGUI bill_title;
    [SerializeField] public TextMeshProUGUI bill_price;
    [SerializeField] public TextMeshProUGUI bill_desc;
    [SerializeField] public TMP_Text bill_buyResultText;

    private float dpi;
    /// <summary>
    /// Filled by SetMusic on each call from a scene search that includes inactive objects.
    /// </summary>
    private AudioVolumeSetter[] audioVolumeSetters;

    public void OnAvatarLoaded()
    {
        // Settings are applied only after the avatar has loaded, and the tutorial component is
        // enabled last; cheat objects appear only when GameConfig allows it.
        AvatarLodingMSG.SetActive(false);
        ReferenceManager.Instance.ajaxObject.SetActive(true);
        SetMusic();
        SetDistance();
        SetQuality();
        tutorialManager.enabled = true;
        if(GameConfig.Get().autoActivateCheatCodes)
            ReferenceManager.Instance.cheatCodeObjects.SetActive(true);
    }


    public void SetMusic()
    {
        // The true argument includes inactive objects, so sources that are switched off still get
        // their volume.
        var musicPlayers = audioVolumeSetters = GameObject.FindObjectsOfType<AudioVolumeSetter>(true);
        for (int i = 0; i < musicPlayers.Length; i++)
        {
            // Unity's bool conversion also skips setters whose objects were destroyed after the
            // search.
            if (!musicPlayers[i])
                continue;

            // A setter flagged both isMusic and isSound is treated as music only.
            if (musicPlayers[i].isMusic)
            {
                // A MediaPlayer takes precedence over an AudioSource on the same object, and
                // GetComponent adjusts only the first AudioSource. Volume is setting times
                // multiplier, e.g. 0.8 × 0.5 = 0.4.
                if (musicPlayers[i].GetComponent<MediaPlayer>())
                {
                    musicPlayers[i].GetComponent<MediaPlayer>().AudioVolume 
                        = Settings.Get().musicVolume * musicPlayers[i].multiplier;
                }else if (musicPlayers[i].GetComponent<AudioSource>())
                {
                    musicPlayers[i].GetComponent<AudioSource>().volume 
                        = Settings.Get().musicVolume * musicPlayers[i].multiplier;
                }
            }else if (musicPlayers[i].isSound)
            {
                // Sound setters adjust every AudioSource on the object, unlike the music branch.
                var _as = musicPlayers[i].GetComponents<AudioSource>();
                for (int j = 0; j < _as.Length; j++)
                {
                    _as[j].volume = Settings.Get().soundVolume * musicPlayers[i].multiplier;
                }
            }
        }
    }
    public void SetDistance()
    {
        // t is FarDistance as a fraction of maxFarDistance, and multiplying back gives FarDistance
        // again. For example, 600 / 1000 = 0.6, and 0.6 × 1000 = 600 for all four cameras.
        float t = Settings.Get().FarDistance / GameConfig.Get().maxFarDistance;
        ReferenceManager.Instance.playerMovments.aimCamera.m_Lens.FarClipPlane = t * GameConfig.Get().maxFarDistance;
        ReferenceManager.Instance.playerMovments.followCamera.m_Lens.FarClipPlane = t * GameConfig.Get().maxFarDistance;
        ReferenceManager.Instance.playerMovments.balloonCamera.m_Lens.FarClipPlane = t * GameConfig.Get().maxFarDistance;
        ReferenceManager.Instance.playerMovments.focuseCamera.m_Lens.FarClipPlane = t * GameConfig.Get().maxFarDistance;
    }

    /// <summary>
    /// Set by CloseVideoTutorial to end the video wait loop early; OnLoadingerEndIE clears it first
    /// so an earlier call does not skip the next video.
    /// </summary>
    private bool closeVideoTut_Flag = false;
    public void CloseVideoTutorial()
    {
        closeVideoTut_Flag = true;
    }
    public void SetQuality()
    {
        float d = Settings.Get().qualityLevel;
        // The int cast truncates, so a qualityLevel of 2.7 selects level 2; SetQualityLevel, with
        // expensive changes applied, runs only when the level actually differs.
        if ((int)d != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel((int)d,true);
        }
        // Bloom uses the raw float, so 0.5 gives quality level 0 with bloom on, while 0.1 gives
        // level 0 with bloom off.
        Camera.main.GetComponent<Kino.Bloom>().enabled = d > 0.2f;
    }
    public void OnLoadingerEnd()
    {
        StartCoroutine(OnLoadingerEndIE());
    }
    IEnumerator OnLoadingerEndIE()
    {
        
        closeVideoTut_Flag = false;
        // Runs the video only on a first run for this nickname; a missing key reads as 0 and
        // counts as not passed.
        if (PlayerPrefs.GetInt(player_nickname + "TutorialPassed2") == 0)
        {
            CursorManager.VisibleCursor();
            CursorManager.UnLockCursor();
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogStartDistance = 100;
            RenderSettings.fogEndDistance = 400;
            if (GameConfig.Get().IsMobilePlatform())
            {
                ReferenceManager.Instance.MobileUiObject.SetActive(false);
            }
            // The player stays frozen, the main canvas and minimap stay hidden, and global audio
            // stays muted until the video loop ends.
            InGamePermissionManager.Instance.SetPlayerFreez(true);
            if (ReferenceManager.Instance.HowToPlayVideoObject != null)
            {
                ReferenceManager.Instance.HowToPlayVideoObject.SetActive(true);
            }
            
            CameraManager.Instance.SetMainCanvas(false);
            CameraManager.Instance.SetMiniMap(false);
            AudioListener.volume = 0;




            // The loop below tests isPlaying, so if the video is not playing after this one-second
            // wait the loop is skipped entirely.
            yield return new WaitForSeconds(1);
            ReferenceManager.Instance.fillBarObject.SetActive(true);
            ReferenceManager.Instance.fillBarFill.fillAmount = 0;
            if (ReferenceManager.Instance.HowToPlayVideoObject != null)
            {
                var _tempVideo = ReferenceManager.Instance.HowToPlayVideoObject.GetComponent<VideoPlayer>();
                while (_tempVideo.isPlaying)
                {
                    // The float cast forces fractional division, e.g. frame 150 of 600 gives a
                    // fill of 0.25.
                    float _tempfilAmount = (_tempVideo.frame) / (float)_tempVideo.frameCount;
                    ReferenceManager.Instance.fillBarFill.fillAmount = _tempfilAmount;
                    // Escape or CloseVideoTutorial ends the wait; both are checked once per frame
                    // before yielding.
                    if (Input.GetKeyDown(KeyCode.Escape) || closeVideoTut_Flag)
                        break;
                    yield return null;
                }
                
            }

            // Mobile UI hidden before the video is restored here along with the mobile canvas.
            if (GameConfig.Get().IsMobilePlatform())
            {
                ReferenceManager.Instance.MobileUiObject.SetActive(true);
                mobilCanvas.SetActive(true);
            }
            ReferenceManager.Instance.fillBarObject.SetActive(false);
            AudioListener.volume = 1;
            CameraManager.Instance.SetMainCanvas(true);
            CameraManager.Instance.SetMiniMap(true);
            // The video object is destroyed after one showing, so the next call to this coroutine
            // finds it null and skips the video.
            Destroy(ReferenceManager.Instance.HowToPlayVideoObject);
            InGamePermissionManager.Instance.SetPlayerFreez(false);
            tutorialManager.gameObject.SetActive(true);
        }
        yield return null;
        // Runs on every call, first run or not, clearing any sprint input one frame after the
        // tutorial branch.
        ReferenceManager.Instance.playerMovments.GetComponent<StarterAssetsInputs>().sprint = false;
        yield return null;
        if (GameConfig.Get().VoiceIsActive() && VivoxVoiceManager.Instance != null)
        {
            // Polls each frame until Vivox reports initialisation, then logs in with the player's
            // network id as the name.
            while (!VivoxVoiceManager.Instance.Initilized())
                yield return null;
            VivoxVoiceManager.Instance.Login(
                ReferenceManager.Instance.playerMovments.netId.ToString(), null);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
    void Awake()
    {
        Instance = this;
        // On a client InitializeGame contains no yield, so all of it finishes inside Awake before
        // Start; the server branch continues across frames.
        StartCoroutine(InitializeGame());
    }
    IEnumerator Start()
    {
        // Restores normal time before anything else, then ends the coroutine on a server so
        // nothing below runs there.
        Time.timeScale = 1;
        if (GameConfig.Get().IsServer())
            yield break;

        NftManager.Instance.SetMyLandsData(playerdata.lands);
        yield return null;
        // Each Loadinger access is guarded because the loading screen may not exist in the scene.
        if (Loadinger.Instance)
        {
            Loadinger.Instance.SetText("Building Lands....");
            Loadinger.Instance.SwitchToImage2();
        }
        yield return new WaitForSeconds(0.1f);
        if (Loadinger.Instance)
        {
            Loadinger.Instance.SetText("Connecting To Server....");
        }
        
        Application.runInBackground = true;

        // The client connects before settings are loaded; the settings calls below run in the same
        // frame.
        NetworkManager.singleton.StartClient();
        // The menu hint is hidden once MenuUsed is stored as 1.
        if (PlayerPrefs.HasKey("MenuUsed") && PlayerPrefs.GetInt("MenuUsed") == 1)
        {
            Instance.MforMenu.SetActive(false);
        }
        
        Settings.Get().LoadSettingValues();
        SetInitialSettingsValues();

        // use_def_avatar is compared as text: any value other than "False", including an empty
        // string, schedules the popup. Otherwise the popup is marked as already shown for this
        // nickname.
        if(playerdata.use_def_avatar != "False")
            StartCoroutine(ShowCreatAvatar_Popup());
        else
            PlayerPrefs.SetInt(player_nickname + "creatAvatarPopupShow", 1);
        // A missing or 0 AntiAliasing_Default switches anti-aliasing off through the handler; any
        // other value applies the stored AntiAliasing_Value.
        if (PlayerPrefs.GetInt("AntiAliasing_Default")==0 )
        {
            if(AntiAliasing_handler.Instance != null)
                AntiAliasing_handler.Instance.setAntialisingTo_None();
        } else SetAntiAliasingValue();

    }

    IEnumerator InitializeGame()
    {
        if (!GameConfig.Get().IsServer())
        {
            // Client branch: labels come from PlayerPrefs and GameConfig, and the voice object is
            // destroyed or activated depending on whether voice is active.
            ReferenceManager.Instance.ServerName.text = "Server Name : " + PlayerPrefs.GetString("SelectedServerName");
            ReferenceManager.Instance.versionName.text = "Version : " + GameConfig.Get().UserVersion;
            SceneContent.Get().ResetPlayerParameters();
            _networkManager.SetServerIp();
            GameConfig.SetJetPackData();
            if (!GameConfig.Get().VoiceIsActive())
            {
                Destroy(vivoxObject);
            }
            else
            {
                vivoxObject.SetActive(true);
                ReferenceManager.Instance.ChatObject.SetActive(true);
            }
            CameraManager.Instance.SetMainCanvas(true);
            CameraManager.Instance.SetMiniMap(true);
            ReferenceManager.Instance.MobileUiObject.SetActive(GameConfig.Get().IsMobilePlatform());
            // The skate button is made interactable only when the scene grants a skate level above
            // zero.
            if (SceneContent.Get().SkateLevel > 0)
            {
                ReferenceManager.Instance.skateUiButtonObject.GetComponent<Button>().interactable = true;
            }
            if (GameConfig.Get().IsMobilePlatform())
            {
                CursorManager.LockCursor();
                CursorManager.InvisibleCursor();
            }
        }
        else
        {
            // Server branch: frame rate is capped at 800 before waiting briefly and starting the
            // server.
            ReferenceManager.Instance.ballonCity.enabled = true;
            Application.targetFrameRate = 800;
            yield return new WaitForSeconds(0.1f);
            if (Loadinger.Instance)
            {
                Loadinger.Instance.SetText("Fetching Profile....");
            }
            _networkManager.StartServer();
            yield return null;
            for (int i = 0; i < serverDisableObjects.Count; i++)
            {
                if (serverDisableObjects[i])
                    serverDisableObjects[i].gameObject.SetActive(false);
            }

            // Each coroutine is started on this component, so it continues after the Sections
            // component is destroyed on the next line; one entry is handled per frame.
            for (int i = 0; i < placeCreators.Count; i++)
            {
                yield return null;
                StartCoroutine(placeCreators[i].CreateMyRelationObject());
                Destroy(placeCreators[i]);
            }
            // The server turns off all particle systems and terrains, including inactive ones.
            var allParticle = GameObject.FindObjectsOfType<ParticleSystem>(true);
            for (int i = 0; i < allParticle.Length; i++)
            {
                allParticle[i].gameObject.SetActive(false);
            }
            var allTerrains = GameObject.FindObjectsOfType<Terrain>(true);
            for (int i = 0; i < allTerrains.Length; i++)
            {
                allTerrains[i].enabled = false;
            }
        }
    }

    private void SetInitialSettingsValues()
    {
        // Coin, XP and message board sources take soundVolume directly, without any multiplier.
        coinAudioSource = ReferenceManager.Instance.RP.GetComponent<AudioSource>();
        xpAudioSource = ReferenceManager.Instance.XP.GetComponent<AudioSource>();
        var messageBoardAudio = ReferenceManager.Instance.msg_board.GetComponent<AudioSource>();
        coinAudioSource.volume = Settings.Get().soundVolume;
        xpAudioSource.volume = Settings.Get().soundVolume;
        messageBoardAudio.volume = Settings.Get().soundVolume;
        // muteSounds silences the whole listener and also forces voice volume to 0 before it is
        // handed to Vivox.
        AudioListener.volume = Settings.Get().muteSounds ? 0 : 1;
        float voiceVolume = Settings.Get().VoiceVolume;
        if (Settings.Get().muteSounds)
            voiceVolume = 0;
        WeatherManager.Instance.CheckSettings();
        if (VivoxVoiceManager.Instance != null)
        {
            VivoxVoiceManager.Instance.SetVolume(voiceVolume);
        }
    }

    IEnumerator ShowCreatAvatar_Popup()
    {
        // After three seconds, the popup changes only if the tutorial has been passed; on a first
        // run it is left as it was.
        yield return new WaitForSeconds(3.0f);
        if (PlayerPrefs.GetInt(player_nickname + "TutorialPassed2") == 1)
        {
            if (PlayerPrefs.GetInt(player_nickname + "creatAvatarPopupShow") == 0)
                creatAvatar_popup.SetActive(true);
            else
                creatAvatar_popup.SetActive(false);
        }
    }
    
    /// <summary>
    /// Set Anti Aliansing
    /// </summary>
    public void SetAntiAliasingValue()
    {
        // Only the stored values 0, 2, 4, 6 and 8 are applied; any other value leaves
        // QualitySettings.antiAliasing unchanged.
        if (PlayerPrefs.GetInt("AntiAliasing_Value") == 0)
        {
            QualitySettings.antiAliasing = 0;
            PlayerPrefs.SetInt("AntiAliasing_Value", 0);
        }
        else if (PlayerPrefs.GetInt("AntiAliasing_Value") == 2)
        {
            QualitySettings.antiAliasing = 2;
            PlayerPrefs.SetInt("AntiAliasing_Value", 2);
        }
        else if (PlayerPrefs.GetInt("AntiAliasing_Value") == 4)
        {
            QualitySettings.antiAliasing = 4;
            PlayerPrefs.SetInt("AntiAliasing_Value", 4);
        }
        else if (PlayerPrefs.GetInt("AntiAliasing_Value") == 6)
        {
            QualitySettings.antiAliasing = 6;
            PlayerPrefs.SetInt("AntiAliasing_Value", 6);
        }
        else if (PlayerPrefs.GetInt("AntiAliasing_Value") == 8)
        {
            QualitySettings.antiAliasing = 8;
            PlayerPrefs.SetInt("AntiAliasing_Value", 8);
        }
    }

    public void LockCursorByClick()
    {
        // With chat open the cursor is left as is, so typing keeps a free cursor.
        if (InGamePermissionManager.Instance.ChatIsOpen)
            return;
        
        if (!InGamePermissionManager.Instance.ChatIsOpen)
        {
            CursorManager.LockCursor();
        }
    }
    
    public IEnumerator SetValuesAfterPlayerDetailsRecieved()
    {
        // Returns at once if this object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
            yield break;
        // TestTutorial clears the passed flag so the tutorial and video replay on every run.
        if (GameConfig.Get().TestTutorial)
        {
            PlayerPrefs.SetInt(player_nickname + "TutorialPassed2" , 0);
        }
        // Players who have passed lose the video and the tutorial object here, before
        // OnLoadingerEnd would look for them.
        if (PlayerPrefs.GetInt(player_nickname + "TutorialPassed2") == 1)
        {
            Destroy(ReferenceManager.Instance.HowToPlayVideoObject);
            tutorialManager.SkipButton.SetActive(false);
            tutorialManager.gameObject.SetActive(false);
        }

        // Monitor mode needs both the access point and CustomFunctions; because of else-if,
        // vccamskate wins when both access points are present.
        if (SceneContent.Get().accessPoints.Contains("vccamskate") && GameConfig.Get().CustomFunctions)
        {
            ReferenceManager.Instance.monitorSkateCamera.SetActive(true);
            Instantiate(Resources.Load("Places/SkatePart_0") as GameObject);
            if (CustomManager.Instance != null)
            {
                CustomManager.Instance.isMonitoring = true;
                CustomManager.Instance.ToggleScreenUi();
            }

            CameraManager.Instance.SetMainCanvas(false);
            // The player is sent far from the play area and its CharacterController is disabled
            // after half a second; the zombie branch disables the controller before moving
            // instead.
            ReferenceManager.Instance.playerMovments.transform.position =
                new Vector3(10000f, 1000f, 1000f);
            yield return new WaitForSeconds(0.5f);
            ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
            Destroy(ReferenceManager.Instance.WeatherManager);
            // GameObject.Find sees only active objects and returns null when none matches, hence
            // the check.
            var crosshair = GameObject.Find("Crosshair");
            if (crosshair)
            {
                crosshair.SetActive(false);
            }
        }
        else if (SceneContent.Get().accessPoints.Contains("vccamzombie") && GameConfig.Get().CustomFunctions)
        {
            ReferenceManager.Instance.monitorZombieCamera.SetActive(true);
            Instantiate(Resources.Load("Places/Zombie Event Place") as GameObject);

            if (CustomManager.Instance != null)
            {
                CustomManager.Instance.isMonitoring = true;
                CustomManager.Instance.ToggleScreenUi();
            }

            CameraManager.Instance.SetMainCanvas(false);
            ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
            ReferenceManager.Instance.playerMovments.transform.position =
                new Vector3(10000f, 1000f, 1000f);
            yield return new WaitForSeconds(0.5f);
            // After the wait, the player is marked as in the zombie lobby and the permission
            // manager's inZombieGame is set directly.
            ZombieEvent.Instance.enteredLobby = true;
            InGamePermissionManager.Instance.inZombieGame = true;
            Destroy(ReferenceManager.Instance.WeatherManager);
            var crosshair = GameObject.Find("Crosshair");
            if (crosshair)
            {
                crosshair.SetActive(false);
            }
        }
    }
}

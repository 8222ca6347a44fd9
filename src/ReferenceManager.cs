/*
 * Acts as one shared registry of scene references, such as HUD objects, text labels, cameras,
 * sliders and managers, all assigned in the Inspector. Other scripts reach it through the static
 * Instance rather than searching the scene. Awake sets Instance and, on a server build with the
 * debug-console flag set, turns on the debug console. SetUiButtonsEvents wires the selfie confirm
 * and cancel buttons to SelfiTaker. No field is checked for null here, so a reference left
 * unassigned in the Inspector only fails when a caller uses it.
 */
using System.Collections.Generic;
using LivelyChatBubbles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using StarterAssets;
using UnityEngine.InputSystem;
using Cinemachine;
using Ricimi;


public class ReferenceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so when more than one ReferenceManager exists the one that wakes last is the
    /// one callers get.
    /// </summary>
    public static ReferenceManager Instance;

    public LandCode mainPlayerEnteredLand;

    /// <summary>
    /// Collection of PlayerMovments components; nothing here adds to or removes from it.
    /// </summary>
    public List<PlayerMovments> allPlayers = new List<PlayerMovments>();
    public List<GameObject> showTextSampleLands = new List<GameObject>();
    public RuntimeAnimatorController animatorController;
    public GameObject currentActiveBuilderHud;
    public NpcConversationHud npcConversationHud;
    public GameObject builderTimerObject;
    public TMP_Text builderTimerText;

    public LetterInputHud letterInputHud;
    public ValueCounterHud valueCounterHud;
    public TMP_Text descriptionHudText;

    public GameObject sampleSavePopUpObject;
    public GameObject enginearGameStartPopUp;


    public GameConfig GameConfig;
    public SceneContent sceneContent;
    public Settings Settings;
    public BuilderData BuilderData;

    public GameObject monitorSkateCamera;
    public GameObject monitorZombieCamera;

    public GameObject hudObject;
    public TemplateHudManager templateHudManager;

    public Popup musicianPopUp;

    public GameObject mobileFreeLookTouchObject;
    public GameObject mainChatObject;

    public GameObject HowToPlayVideoObject;
    public GameObject homeBuilderSourceObject;
    public GameObject TerrainMeshObject;
    public GameObject WaterMeshObject;
    public Transform pathLand;

    public GameObject ChatObject;


    public bl_MiniMap BLMiniMap;
    public MNetworkManager NetworkManager;
    /// <summary>
    /// Other scripts compare trigger colliders against this object's gameObject to tell the local
    /// player apart from every other collider.
    /// </summary>
    public PlayerMovments playerMovments;
    public StarterAssetsInputs _Inputs;
    public SelfiTaker SelfiTaker;
    public ControllerModifier ControllerModifier;
    public InteractionsManager InteractionsManager;
    public WeatherManager WeatherManager;

    public GameObject debugConsole;
    public Animator ballonCity;
    public GameObject cheatCodeObjects;

    public GameObject colorPickerTemplateUI;

    public GameObject skate;
    public GameObject ajaxObject;

    public GameObject chosenEffectCoin;
    public GameObject chosenEffectXP;
    public GameObject chosenEffectCoin_location;

    public UICanvasControllerInput uICanvasControllerInput;
    public GameObject MobileUiObject;

    public GameObject skateUiButtonObject;
    public GameObject fillBarObject;
    public Image fillBarFill;

    public TMP_Text skateLeftText;
    public TMP_Text skateLapText;
    public GameObject skateUIObject;
    public GameObject zombieLobbyCantEnter;
    public GameObject skateLobbyCantEnter;
    public GameObject baloonLobbyEnter;
    public GameObject jetPackDisabled;
    public GameObject jetPackNotOnSky;

    public GameObject crosshairObject;
    public GameObject crosshairPlaceHolderObject;
    public ChatMouthpiece chatMouthpiece;

    public TextMeshProUGUI XP;
    public TextMeshProUGUI XpProgress;
    public TextMeshProUGUI RewardBoost;

    public TextMeshProUGUI ServerName;
    public TextMeshProUGUI nameName;
    public TextMeshProUGUI versionName;

    public TextMeshProUGUI RP;
    public TextMeshProUGUI LEVEL;

    public GameObject XPprogressbar;
    public GameObject msg_board;
    public GameObject spinner;

    /// <summary>
    /// Array of badge UI objects; its length and order come from the Inspector.
    /// </summary>
    public GameObject[] badgesUiObejcts;
    public GameObject verifiedObject;

    public GameObject daoUiObject;
    public GameObject mayorUiObject;
    public GameObject devTeamUiObject;
    public GameObject securotyUiObject;
    public GameObject testerUiObject;

    public GameObject extraInfoObject;

    public AudioSource selfiSound;

    /// <summary>
    /// Selfie popup parts; okkey and cancelkey must carry a Button component, or SetUiButtonsEvents
    /// fails in GetComponent.
    /// </summary>
    public GameObject spiner;
    public GameObject msg;
    public GameObject qustion;
    public GameObject cancelkey;
    public GameObject okkey;
    public RawImage selfiImage;

    public GameObject searchIconObjecet;
    public GameObject closeFullMapObeject;
    public TMP_InputField searchMapFiled;
    public Image selectedMapPointSprite;
    public Sprite defaultMapPointSprite;
    public List<GameObject> mapSelectedShowObjects = new List<GameObject>();
    public GameObject selectedFunctionsObject;

    public GameObject jetpackUiHud;
    public Slider heightSlider;
    public Slider fuelSlider;
    public GameObject energyDepleteObject;

    private void Awake()
    {
        // Assigned before the config check so Instance exists even when GameConfig or debugConsole
        // is missing and the check throws.
        Instance = this;
        if (GameConfig.Get().IsServer() && GameConfig.Get().DebugConsoleOnServer)
        {
            debugConsole.SetActive(true);
        }
    }
    void OndDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// Call this once. Each call adds another pair of listeners, so after two calls one click runs
    /// the SelfiTaker handler twice.
    /// </summary>
    public void SetUiButtonsEvents()
    {



        okkey.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelfiTaker.okButton();
            }
        );
        cancelkey.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelfiTaker.cancelButton();
            }
        );
    }

}

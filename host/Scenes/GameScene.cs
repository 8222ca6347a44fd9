// Scene "1-Game", composed from the game's classes with the objects and references its jobs read.
// The order of creation is the order of Awake: ReferenceManager, CameraManager, then gamemanager, whose Awake
// runs the client or server branch at once. Each area adds its part through one line in BuildGame and
// reaches the shared parts through GameRefs, GameManager and GameHud.
// Layout (x, z; the player spawns at the origin; keep areas apart): Places north (skate park x -50..50, z 40..140),
// east (stadium x 25..45, z -20..20), west (graveyard x -81..-39, z -8..4), south (balloon x -8..8, z -61..-32), obstacle
// challenge x 97..103, z 99..141; Player's no-jetpack zone x -25..-15, z -5..5; World's lands x 60..140, z -2..45 and
// x -320..-90, z -100..-90 (the ones the map search lists) and its boards, NFT exhibits, gift pad and place triggers with
// the places they load x -315..-27, z -220..-140; Zombies x -210..-190, z 0..48; SessionFeatures' menu places x 60..480, z 70..90.
using System.Collections.Generic;
using Cinemachine;
using Funly.SkyStudio;
using Mirror;
using ReadyPlayerMe.Core;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The scene's ReferenceManager, gamemanager and HUD canvas while "1-Game" is built.</summary>
        public static ReferenceManager GameRefs { get; private set; }
        /// <summary>
        /// Assigned in BuildGame right after the camera manager, before any area runs; GameSession
        /// fills its references later, and GamePlaces reads its placeCreators list, so both depend
        /// on this being set first.
        /// </summary>
        public static gamemanager GameManager { get; private set; }
        /// <summary>
        /// Set by GameHudObjects, the second step of BuildGame; every later step that parents UI
        /// under the HUD or looks up its children by name needs that step to have run.
        /// </summary>
        public static Transform GameHud { get; private set; }

        /// <summary>
        /// The order of the calls carries dependencies. GameWorld tags the camera GameWeather looks
        /// up and makes the Balloon City that Balloon parents to. GameHudObjects names the HUD
        /// children GameManagers finds. GameWeather makes the "Sky" object GameSession finds by
        /// name. GameManagers makes the "Tutorial" object GameSession finds. GameNetwork sets the
        /// NetworkManager reference GameSession passes on. GameSession adds the skate park section
        /// that GamePlaces finds. Reordering these calls leaves such lookups null.
        /// </summary>
        static void BuildGame()
        {
            var refsObject = Compose.Object("ReferenceManager");
            // The pairs give the component its GameConfig, SceneContent, Settings and the
            // BuilderData asset by field name. Resources.Load yields null when no "BuilderData"
            // asset exists.
            GameRefs = refsObject.Add<ReferenceManager>(("GameConfig", GameConfig.Get()), ("sceneContent", SceneContent.Get()),
                ("Settings", Settings.Get()), ("BuilderData", Resources.Load<BuilderData>("BuilderData")));
            // Kept local because only GameHudObjects fills its fields.
            var cameraManager = Compose.Object("CameraManager").Add<CameraManager>();
            // Its references are set later, in GameSession.
            GameManager = Compose.Object("GameManager").Add<gamemanager>();

            GameWorld();
            GameHudObjects(cameraManager);
            GameHub();
            GameWeather();
            GameManagers();
            GamePlayer();
            GameNetwork();
            GameSession();
            GameSessionFeatures();
            GamePlaces();
            GameZombies();
            GameWorldArea();
            GameBuilder();
            GameBuilderPanels();
            GameComponentsMedia();
            GameContent();
        }

        /// <summary>The main camera, the event system, the ground the player stands on, a fountain's particles and a terrain.</summary>
        static void GameWorld()
        {
            var camera = Compose.Object("Main Camera");
            camera.tag = "MainCamera";
            camera.Add<Camera>();
            camera.Add<AudioListener>();
            camera.Add<CinemachineBrain>();
            // Bloom and MobilePostProcessing sit on the camera so GameWeather can fetch them from
            // the tagged camera; without them the weather manager gets null for both.
            camera.Add<Kino.Bloom>();
            camera.Add<MobilePostProcessing>();
            // Unity UI receives no pointer or navigation input without an EventSystem in the
            // scene.
            Compose.Object("EventSystem").Add<EventSystem>();

            var world = Compose.Object("World");
            var ground = Compose.Object("Ground", world);
            // A 1-unit-high box lowered by 0.5 has its top face at y 0, where the player spawns.
            ground.transform.localPosition = new Vector3(0, -0.5f, 0);
            // 2000 by 2000 spans x and z from -1000 to 1000, which covers every area in the
            // layout, the farthest being the menu places out to x 480 and the world places down to
            // z -220.
            ground.Add<BoxCollider>(("size", new Vector3(2000, 1, 2000)));
            Compose.Object("Fountain", world).Add<ParticleSystem>();
            Compose.Object("Terrain", world).Add<Terrain>();
            GameRefs.ballonCity = Compose.Object("Balloon City", world).Add<Animator>();
            // Balloon builds its lobby, balloon and landing under this object.
            GameRefs.ballonCity.enabled = false;
        }

        /// <summary>The main canvas: top-left details (XP, RP, level, reward boost, progress bar, GBEX and MTVT), message board,
        /// minimap, loading and tutorial overlays and the how-to-play video.</summary>
        static void GameHudObjects(CameraManager cameraManager)
        {
            var canvas = Compose.Canvas("Main Canvas");
            // Later steps find "MiniMap", "Top Left Details" and "Tutorial" under this transform
            // by name, so renaming those objects breaks the lookups.
            GameHud = canvas.transform;
            var r = GameRefs;

            // This CanvasGroup is the same one handed to the camera manager as the top-left detail
            // shower.
            var details = Compose.Ui("Top Left Details", GameHud).Add<CanvasGroup>();
            var top = details.transform;
            r.ServerName = Compose.Text("Server Name", top);
            r.versionName = Compose.Text("Version", top);
            r.nameName = Compose.Text("Name", top);
            r.XP = Compose.Text("XP", top);
            r.XP.gameObject.Add<AudioSource>();
            r.RP = Compose.Text("RP", top);
            r.RP.gameObject.Add<AudioSource>();
            r.LEVEL = Compose.Text("Level", top);
            r.XpProgress = Compose.Text("XP Progress", top);
            r.RewardBoost = Compose.Text("Reward Boost", top);
            r.XPprogressbar = Compose.Image("XP Progress Bar", top).gameObject;
            // The counter sits on the details object, and its GBEX and MTVT texts are created
            // beside the other detail texts.
            details.gameObject.Add<Gbex_Mtvt_counter>(("gbexText", Compose.Text("GBEX", top)), ("mtvtText", Compose.Text("MTVT", top)));
            r.chosenEffectCoin_location = Compose.Ui("Effect Location", top);
            // Both effects are built through Engine.BuildAsset from Effect, each a bare object
            // with only a ParticleSystem.
            r.chosenEffectCoin = Engine.BuildAsset(() => Effect("Coin Effect"));
            r.chosenEffectXP = Engine.BuildAsset(() => Effect("XP Effect"));

            r.msg_board = Compose.Ui("Message Board", GameHud, active: false);
            r.msg_board.Add<AudioSource>();
            // GameManagers finds this child by the name "Message" for ajax. If the name changes,
            // Transform.Find returns null and the following GetComponent call throws.
            Compose.Text("Message", r.msg_board.transform);
            r.spinner = Compose.Ui("Spinner", GameHud, active: false);
            var miniMap = Compose.Ui("MiniMap", GameHud);
            // The same minimap component is later given to gamemanager in GameSession.
            r.BLMiniMap = miniMap.Add<bl_MiniMap>();
            r.MobileUiObject = Compose.Ui("Mobile UI", GameHud, active: false);
            r.skateUiButtonObject = Compose.Button("Skate Button", GameHud, "Skate").gameObject;
            // The skate button starts non-interactable.
            r.skateUiButtonObject.GetComponent<Button>().interactable = false;
            r.ChatObject = Compose.Ui("Chat", GameHud, active: false);
            r.fillBarObject = Compose.Ui("Video Fill Bar", GameHud, active: false);
            // The fill image is a child of the inactive fill bar, so it shows only when the bar is
            // activated.
            r.fillBarFill = Compose.Image("Fill", r.fillBarObject.transform);
            r.HowToPlayVideoObject = Compose.Ui("How To Play Video", GameHud, active: false);
            r.HowToPlayVideoObject.Add<VideoPlayer>().clip = new VideoClip { name = "HowToPlay", length = 90 };

            // GetComponent yields null if the canvas object carries no CanvasGroup.
            cameraManager.mainCanvasObject = canvas.GetComponent<CanvasGroup>();
            cameraManager.miniMap = miniMap;
            cameraManager.topLeftDetailShower = details;
            // The cinematic object is created inactive at the scene root, not under the HUD.
            cameraManager.cinematicObject = Compose.Object("Cinematic", active: false).Add<Animation>();
        }

        static GameObject Effect(string name)
        {
            // The object is named by the caller and carries nothing but the ParticleSystem.
            var effect = new GameObject(name);
            effect.AddComponent<ParticleSystem>();
            return effect;
        }

        /// <summary>The sky, sun and moon and the time-of-day presets the settings choose (0 Day, 1 Evening, 2 Night, 3 MidNight, 4 Dawn).</summary>
        static void GameWeather()
        {
            // This finds the camera made by GameWorld. FindGameObjectWithTag returns null if no
            // object is tagged MainCamera, and the GetComponent calls below would then throw.
            var camera = GameObject.FindGameObjectWithTag("MainCamera");
            var weather = Compose.Object("WeatherManager").Add<WeatherManager>(
                ("timeOfDayController", Compose.Object("Sky").Add<TimeOfDayController>()),
                ("sunObject", Compose.Object("Sun").Add<Light>()), ("moonObject", Compose.Object("Moon").Add<Light>()),
                ("bloom", camera.GetComponent<Kino.Bloom>()), ("postProcess", camera.GetComponent<MobilePostProcessing>()));
            // Each tuple is (type, time of day, sun intensity, bloom). The sun is enabled only
            // when its intensity is above zero, and the moon only when it is zero. For example,
            // Day at 1.2 lights the sun and leaves the moon off, while Night and MidNight at 0 do
            // the reverse. The list order Day, Evening, Night, MidNight, Dawn gives the indexes 0
            // to 4, so reordering the tuples changes which preset each setting picks.
            foreach (var (type, time, sun, bloom) in new[] { (TimeOfDayType.Day, 0.5f, 1.2f, true), (TimeOfDayType.Evening, 0.7f, 0.6f, true),
                         (TimeOfDayType.Night, 0.85f, 0f, false), (TimeOfDayType.MidNight, 0f, 0f, false), (TimeOfDayType.Dawn, 0.25f, 0.5f, true) })
                weather.timeOfDayConfigs.Add(new TimeOfDayConfig
                {
                    timeOfDayType = type, timeOfDayValue = time, sunEnable = sun > 0, sunIntensity = sun, sunColor = Color.white,
                    moonEnable = sun == 0, moonIntensity = 0.4f, moonColor = Color.white, bloomEnabled = bloom, bloomThreshold = 0.8f,
                    bloomIntensity = 1f, saturation = 1f, skyColor = Color.gray, equatorColor = Color.gray, groundColor = Color.gray, fogColor = Color.gray,
                });
            GameRefs.WeatherManager = weather;
        }

        /// <summary>The scene's managers, each on its own object.</summary>
        static void GameManagers()
        {
            var r = GameRefs;
            // The low and high avatar configs are fresh AvatarConfig instances with default
            // values.
            Compose.Object("AvatarManager").Add<AvatarManager>(("_lowAvatarConfig", ScriptableObject.CreateInstance<AvatarConfig>()),
                ("_highAvatarConfig", ScriptableObject.CreateInstance<AvatarConfig>()));
            r.InteractionsManager = Compose.Object("InteractionsManager").Add<InteractionsManager>();
            Compose.Object("InGamePermissionManager").Add<InGamePermissionManager>();
            Compose.Object("PlayerFeaturesManager").Add<PlayerFeaturesManager>(("loadingObject", Compose.Ui("Teleport Loading", GameHud, active: false)));
            Compose.Object("NftManager").Add<NftManager>(("sceneContent", SceneContent.Get()));
            // The whole HUD is registered as one screen UI object.
            Compose.Object("CustomManager").Add<CustomManager>().screenUiObjects.Add(GameHud.gameObject);

            r.ajaxObject = Compose.Object("ajax", active: false);
            // This reads the "Message" text made under the message board in GameHudObjects.
            r.ajaxObject.Add<ajax>(("msg_board_msg", r.msg_board.transform.Find("Message").GetComponent<TextMeshProUGUI>()));

            var tutorial = Compose.Ui("Tutorial", GameHud, active: false);
            var popUps = Compose.Ui("PopUps", tutorial.transform).transform;
            // MiniMap and Top Left Details are looked up by the names GameHudObjects gave them.
            var tutorialManager = tutorial.Add<TutorialManager>(("animator", tutorial.Add<Animator>()),
                ("UserNameText", Compose.Text("User Name", popUps)), ("MiniMap", GameHud.Find("MiniMap").gameObject),
                ("TopLeftHUD", GameHud.Find("Top Left Details").gameObject));
            // The eight popups, PopUp 0 to PopUp 7, are appended in that order to the manager's
            // PopUps list, so their list index matches the number in the name.
            for (int i = 0; i < 8; i++) Compose.Get<List<GameObject>>(tutorialManager, "PopUps").Add(Compose.Ui("PopUp " + i, popUps, active: false));
            tutorialManager.SkipButton = Compose.Button("Skip", tutorial.transform, "Skip", tutorialManager.SkipTutorial).gameObject;
            // The manager is disabled, and its object was created inactive.
            tutorialManager.enabled = false;
        }

        /// <summary>The network manager and the player prefab it spawns for each connection.</summary>
        static void GameNetwork()
        {
            var network = Compose.Object("NetworkManager").Add<MNetworkManager>();
            // Every connection's player is spawned from the prefab that PlayerPrefab builds.
            network.playerPrefab = Engine.BuildAsset(PlayerPrefab);
            // GameSession later copies this reference into gamemanager.
            GameRefs.NetworkManager = network;
        }

        /// <summary>
        /// The networked player: movement, input, animator, controllers (walk, skate, weapons), selfie, its
        /// "Geometry" (the avatar goes under it as "Avatar"), the camera target and cameras, and the land detector.
        /// </summary>
        static GameObject PlayerPrefab()
        {
            var player = new GameObject("Player");
            player.Add<NetworkIdentity>();
            player.Add<NetworkTransform>();
            // The capsule is centred at y 1 with height 2, so it runs from the feet at y 0 to y 2,
            // with radius 0.3.
            var controller = player.Add<CharacterController>(("m_Center", new Vector3(0, 1, 0)), ("m_Height", 2f), ("m_Radius", 0.3f));
            var animator = player.Add<Animator>(("m_Controller", PlayerAnimatorController()));
            player.Add<NetworkAnimator>();
            player.Add<PlayerInput>();
            player.Add<StarterAssetsInputs>();
            var cameraTarget = Compose.Object("PlayerCameraRoot", player);
            // At 1.375 the camera root sits inside the 2-unit capsule, at about head height.
            cameraTarget.transform.localPosition = new Vector3(0, 1.375f, 0);
            var movement = player.Add<PlayerMovments>(("_animator", animator), ("geometry", Compose.Object("Geometry", player).transform),
                ("CinemachineCameraTarget", cameraTarget));
            // Only the follow camera starts active; the aim, FPS, balloon and focus cameras are
            // created inactive.
            movement.followCamera = PlayerCamera("PlayerFollowCamera", player, cameraTarget, true);
            movement.aimCamera = PlayerCamera("PlayerAimCamera", player, cameraTarget, false);
            movement.fpsCamera = PlayerCamera("PlayerFpsCamera", player, cameraTarget, false);
            movement.balloonCamera = PlayerCamera("PlayerBalloonCamera", player, cameraTarget, false);
            movement.focuseCamera = PlayerCamera("PlayerFocusCamera", player, cameraTarget, false);
            var detector = Compose.Object("Land Detector", player);
            // A trigger of radius 30 reaches 30 units around the player.
            detector.Add<SphereCollider>(("isTrigger", true), ("radius", 30f));
            detector.Add<LandDetector>();
            movement.landDetectorObject = detector;
            // The ball point is 0.6 forward along the player's local z and 0.2 up.
            BallOnFeet(movement);

            var guns = player.Add<PlayerGunManager>(("animator", animator));
            // The gun manager starts disabled.
            guns.enabled = false;
            PlayerGuns(player, guns);
            // skate.skateData is read back below, so the skate controller and the skate control
            // details share one SkateData object.
            var skate = player.Add<SkateController>(("skateData", ScriptableObject.CreateInstance<SkateData>()));
            // The modifier starts in Walking and holds one details object for each control type:
            // the walk data with the movement, the skate data with its controller, and the gun
            // manager.
            player.Add<ControllerModifier>(("ActiveControlType", ControlType.Walking), ("_characterController", controller), ("_animator", animator),
                ("walkControlDetails", new WalkingControlDetails { WalkData = ScriptableObject.CreateInstance<WalkData>(), playerMovements = movement }),
                ("skateControlDetails", new SkateControlDetails { SkateData = skate.skateData, controllerScript = skate }),
                ("weaponsControlDetails", new WeaponsControlDetails { playerGunManager = guns }));
            GameHubPlayer(player);
            player.Add<SelfiTaker>(("phone", Engine.BuildAsset(() => new GameObject("Phone"))));
            PlayerFeatures(player);
            PlayerPlatformDetector(player);
            PlayerWorldParts(player);
            return player;
        }

        static CinemachineVirtualCamera PlayerCamera(string name, GameObject player, GameObject target, bool active)
        {
            var cam = Compose.Object(name, player, active).Add<CinemachineVirtualCamera>();
            cam.Follow = target.transform;
            // With the root at (0, 1.375, 0), each camera's local position becomes (0, 1.375, 0)
            // as well.
            cam.transform.localPosition = target.transform.localPosition; // the view from the camera root, where the crosshair's ray starts
            return cam;
        }

        /// <summary>The session controller's references (its Awake, after ReferenceManager's and CameraManager's, runs the
        /// client or server branch at once).</summary>
        static void GameSession()
        {
            var g = GameManager;
            var r = GameRefs;
            // This needs GameNetwork to have run; otherwise the private field gets null.
            Compose.Set(g, "_networkManager", r.NetworkManager);
            g.playerdata = PlayerData.Get();
            // This finds the tutorial made in GameManagers.
            g.tutorialManager = GameHud.Find("Tutorial").GetComponent<TutorialManager>();
            g.miniMap = r.BLMiniMap;
            g.vivoxObject = Compose.Object("Vivox", active: false);
            g.MforMenu = Compose.Text("M For Menu", GameHud, "Press M for menu").gameObject;
            g.AvatarLodingMSG = Compose.Text("Avatar Loading", GameHud, "Loading your avatar...").gameObject;
            g.creatAvatar_popup = Compose.Ui("Create Avatar Popup", GameHud, active: false);
            g.m_canvas = GameHud.GetComponent<Canvas>();
            g.CrossHair = Compose.Image("Crosshair", GameHud);
            // The crosshair image is shared by gamemanager and ReferenceManager.
            r.crosshairObject = g.CrossHair.gameObject;
            r.crosshairPlaceHolderObject = Compose.Ui("Crosshair Placeholder", GameHud);
            g.userProfileHolder = Compose.Ui("User Profile", GameHud, active: false);
            g.placeholder = Compose.Ui("Interaction Placeholder", GameHud, active: false);
            g.placeholderTitle = Compose.Text("Title", g.placeholder.transform);
            var path = Compose.Object("Path Line", active: false);
            // The path line and its LineRenderer start inactive.
            g.navmesh = path.Add<NavmeshPathDraw>(("line", path.Add<LineRenderer>()));
            Compose.Set(g, "mobilCanvas", r.MobileUiObject);
            // GameObject.Find returns only active objects and gives null when none matches, so
            // this needs the "Sky" object from GameWeather to exist and be active.
            Compose.Get<List<GameObject>>(g, "serverDisableObjects").AddRange(new[] { GameHud.gameObject, GameObject.Find("Sky") });
            var section = Compose.Object("Skate Park Section");
            section.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(100, 40, 100)));
            // GamePlaces finds this section by its source name "SkatePart_0" and moves it to
            // SkateParkAt (0, 0, 90). There its 100 by 100 box covers x -50 to 50 and z 40 to 140.
            Compose.Get<List<Sections>>(g, "placeCreators").Add(section.Add<Sections>(("sourceObjectName", "SkatePart_0")));
        }
    }
}

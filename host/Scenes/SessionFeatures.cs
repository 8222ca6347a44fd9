// Scene "1-Game": the session's features, composed from the game's classes with what each job reads —
// chat with the voice object, the game menu popup ("Setting Menu": places, settings, account deletion,
// disconnect) and its opener, the map search over places and lands, the cheat codes, music and sounds — and
// the scene-wired helpers they use.
using System.Collections.Generic;
using IngameDebugConsole;
using LivelyChatBubbles;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The menu's places in GameMenu order (the tutorial sends the player to places 4 and 6, both parks).</summary>
        public static readonly string[] MenuPlaces = { "Plaza", "Mall", "Night Club", "Maya House", "Nature Park", "Beach", "Forest Park", "Skate Park" };

        /// <summary>The cheat codes: the Konami code unlocks the task codes, each Up, Down and the task's digit.</summary>
        public static readonly KeyCode[] Konami = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow,
            KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A };

        static void GameSessionFeatures()
        {
            GameChat();
            GameMenuPopup();
            GameMapSearch();
            GameCheatCodes();
            GameAudio();
            GameHelpers();
        }

        /// <summary>The voice object, the chat panel (rows, input, emoji pack built from ChatData) and the speech bubble.</summary>
        static void GameChat()
        {
            GameManager.vivoxObject.Add<VivoxVoiceManager>();
            var chat = GameRefs.ChatObject;
            var main = Compose.Ui("Main Chat", chat.transform);
            var content = Compose.Ui("Content", main.transform).transform;
            GameObject Row(string name)
            {
                var row = Compose.Ui(name, content, active: false);
                row.Add<ChatObject>(("ProfileImage", Compose.Image("Profile", row.transform)), ("UserNameText", Compose.Text("Name", row.transform)),
                    ("ChatText", Compose.Text("Text", row.transform)), ("myChatBackground", Compose.Image("My Background", row.transform, false).gameObject),
                    ("emojiParent", Compose.Ui("Emoji", row.transform).transform));
                return row;
            }
            GameRefs.mainChatObject = main;
            var input = Compose.Input("Chat Input", main.transform);
            input.placeholder.gameObject.SetActive(false);
            var pack = Compose.Ui("Emoji Pack", main.transform);
            var icon = Compose.Button("Emoji Icon", pack.transform, active: false).gameObject;
            var data = ScriptableObject.CreateInstance<ChatData>();
            for (int i = 1; i <= 2; i++)
            {
                string name = i == 1 ? "Smile" : "Heart";
                Compose.Get<List<ChatConfig>>(data, "_chatConfigs").Add(new ChatConfig { EmojiNumber = i, Code = ":" + name.ToLower() + ":",
                    Pic = Resources.Load<Sprite>("Chat/" + name), EmojiPrefab = Engine.BuildAsset(() => new GameObject(name + " Emoji")) });
            }
            var manager = chat.Add<ChatManager>(("_profilePictureDownloadUrl", GameConfig.Get().assetBaseURL + "profiles/"),
                ("pressEnterText", Compose.Text("Press Enter", main.transform, "Press Enter to chat").gameObject), ("placeHodler", input.placeholder.gameObject),
                ("_inputField", input), ("_chatData", data), ("sampleChatObject", Row("Chat Row")), ("sampleChatEmojiObject", Row("Emoji Row")),
                ("_sampleIconObject", icon), ("mainChatAnimation", main.Add<Animation>()), ("emojiPackAnimation", pack.Add<Animation>()),
                ("emojiPackCloserObject", Compose.Ui("Emoji Pack Closer", main.transform, false)), ("_mainChatTransform", main.transform),
                ("chatOffAnimation", Compose.Ui("Chat Off", chat.transform).Add<Animation>()));
            Compose.Button("Emoji", main.transform, "Emoji", manager.OpenIconPack);
            Compose.Button("Close Chat", main.transform, "X", manager.CloseMainChat);
            Compose.Get<GameObject>(manager, "pressEnterText").Add<DisableOnMobile>();

            var mouthpiece = Compose.Ui("Chat Mouthpiece", Compose.Canvas("Chat Bubbles").transform); // world space: shown in the builder too
            var bubble = Compose.Ui("Chat Bubble", mouthpiece.transform, false).Add<ChatBubble>();
            bubble.messageText = Compose.Text("Message", bubble.transform);
            GameRefs.chatMouthpiece = mouthpiece.Add<ChatMouthpiece>(("ChatBubblePrefab", bubble));
        }

        /// <summary>The menu opener (M) with the canvas it opens the menu popup on (the popup's sound, QR image and spinner
        /// that the menu's calls read are World's billboard popup's; the teleport overlay is Player's); the avatar popup's close.</summary>
        static void GameMenuPopup()
        {
            var canvas = Compose.Canvas("Canvas");
            canvas.gameObject.Add<DestroyObjectOnServer>();
            canvas.gameObject.Add<GameMenuOpener>(("popupPrefab", Engine.BuildAsset(MenuPrefab)));
            GameManager.creatAvatar_popup.Add<Animator>();
            var avatarPopup = GameManager.creatAvatar_popup.Add<CreateAvatar_Handler>();
            Compose.Button("Close", avatarPopup.transform, "Close", avatarPopup.close_popUp);
        }

        /// <summary>
        /// The menu popup: each place with its show-path card, teleport button and tutorial mask; the close button; the
        /// settings panel (setCurrentSetting, anti-aliasing and frame-rate choices); account deletion and disconnect; World's
        /// pages (My Items, My Lands) and Exit.
        /// </summary>
        static GameObject MenuPrefab()
        {
            var root = new GameObject("Setting Menu");
            root.AddComponent<RectTransform>();
            var menu = root.Add<GameMenu>();
            var t = root.transform;
            var click = root.Add<AudioPlayer>(("clips", new[] { Clip("Sounds/Click", 0.3f) }), ("Source", root.Add<AudioSource>()));
            int n = MenuPlaces.Length;
            menu.places = new GameObject[n]; menu.teleportButtons = new GameObject[n]; menu.placesMask = new GameObject[n];
            for (int i = 0; i < n; i++)
            {
                var place = Compose.Button("Place " + i, t, MenuPlaces[i]);
                UnityEventTools.AddStringPersistentListener(place.onClick, menu.ShowPathToPlace, MenuPlaces[i]);
                Compose.Wire(place.onClick, click.PlayAudio);
                var teleport = Compose.Button("Teleport " + i, t, "Teleport");
                UnityEventTools.AddStringPersistentListener(teleport.onClick, menu.TeleportToPlace, MenuPlaces[i]);
                teleport.gameObject.Add<buttonColorEffects>(("newAlpha", 0.5f));
                (menu.places[i], menu.teleportButtons[i]) = (place.gameObject, teleport.gameObject);
                menu.placesMask[i] = Compose.Image("Mask " + i, t, false).gameObject;
            }
            var close = Compose.Button("Close Menu", t, "Close", menu.CloseMenu);
            close.gameObject.Add<buttonAnimations>(("pressAnim", close.gameObject.Add<Animator>()));
            GameObject Blink(string name) { var b = Compose.Image(name, t); b.enabled = false; b.gameObject.Add<Animator>().enabled = false; return b.gameObject; }
            root.Add<Blink_BorderTutorial>(("Place", Blink("Place Blink")), ("Teleport", Blink("Teleport Blink")));

            SettingsPanel(t);

            var account = root.Add<DeleteAccountScript>(("deleteAccount_popup", Compose.Ui("Delete Account Popup", t, false)));
            var popup = Compose.Get<GameObject>(account, "deleteAccount_popup").transform;
            Compose.Button("Delete Account", t, "Delete Account", account.Open_DeleteAccountPopup).gameObject.Add<AccessPointDisable>(("accessPointName", "nodelete"));
            Compose.Button("Confirm Delete", popup, "Delete", account.DeleteAccount);
            Compose.Button("Cancel Delete", popup, "Cancel", account.Close_DeleteAccountPopup);

            var disconnect = Compose.Object("Disconnect", t, false);
            disconnect.Add<DisconnectManager>();
            UnityEventTools.AddBoolPersistentListener(Compose.Button("Disconnect Button", t, "Disconnect").onClick, disconnect.SetActive, true);
            MenuPages(t);
            return root;
        }

        /// <summary>The settings panel: its sliders, toggles and time-of-day choice, and the anti-aliasing and frame-rate choices.</summary>
        static void SettingsPanel(Transform menu)
        {
            var panel = Compose.Ui("Settings", menu).transform;
            Slider S(string name, float max = 1) => Compose.Slider(name, panel, 0, max);
            Toggle T(string name) => Compose.Toggle(name, panel);
            var weather = Compose.Dropdown("Time Of Day", panel);
            weather.AddOptions(new List<string> { "Day", "Evening", "Night", "MidNight", "Dawn" });
            panel.gameObject.Add<setCurrentSetting>(("drawDestance", S("Draw Distance")), ("Quality", S("Quality", QualitySettings.names.Length - 1)),
                ("PostProcess", S("Post Process")), ("musicVolume", S("Music")), ("soundVolume", S("Sound")), ("voiceVolume", S("Voice")),
                ("SensitivityVolume", S("Sensitivity")), ("alert", T("Alert")), ("camLockSkate", T("Cam Lock Skate")), ("muteSounds", T("Mute")),
                ("weatherTypeDp", weather));

            // Each choice is a button with the toggle that shows it.
            Toggle Choice(string name, UnityEngine.Events.UnityAction call)
            {
                var button = Compose.Button(name, panel, name, call);
                var shown = Compose.Toggle("Shown", button.transform);
                shown.interactable = false;
                return shown;
            }
            var aa = panel.gameObject.Add<AntiAliasing_handler>();
            (aa.none, aa.x2, aa.x4, aa.x6, aa.x8) = (Choice("AA Off", aa.setAntialisingTo_None), Choice("AA 2x", aa.SetAntiAliasing_2x),
                Choice("AA 4x", aa.SetAntiAliasing_4x), Choice("AA 6x", aa.SetAntiAliasing_6x), Choice("AA 8x", aa.SetAntiAliasing_8x));
            var fps = panel.gameObject.Add<FPS_Handler>();
            (fps.fps30, fps.fps60) = (Choice("30 FPS", fps.Acitivate_fps30), Choice("60 FPS", fps.Acitivate_fps60));
        }

        /// <summary>
        /// The full map's search (field, eight suggestions, eight markers, the selected place's image, show-path and
        /// teleport), its open and close buttons, and the places it finds besides World's lands: the menu's places (main
        /// locations, each tagged with its name, with its spawn point as child 0; the two parks start the tutorial's next stage).
        /// </summary>
        static void GameMapSearch()
        {
            var r = GameRefs;
            var world = GameObject.Find("World").transform;
            var locations = Compose.Object("LocationManager").Add<LocationManager>();
            for (int i = 0; i < MenuPlaces.Length; i++)
            {
                var place = Compose.Object(MenuPlaces[i], world);
                place.tag = MenuPlaces[i];
                place.transform.position = new Vector3(60 * (i + 1), 0, 80);
                Compose.Object("Spawn Point", place).transform.localPosition = new Vector3(0, 0.1f, 0);
                if (i == 4 || i == 6)
                {
                    place.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(20, 10, 20)));
                    place.Add<EnterNaturePark_Colider>();
                }
                locations.mainLocationsConfigs.Add(new MainLocationsConfig { id = MenuPlaces[i], landObject = place, landImage = Resources.Load<Sprite>("Places/" + MenuPlaces[i]) });
            }

            var map = GameHud.Find("MiniMap");
            r.searchIconObjecet = Compose.Button("Open Map", map, "Map", r.BLMiniMap.ToggleSize).gameObject;
            r.closeFullMapObeject = Compose.Button("Close Map", map, "X", r.BLMiniMap.ToggleSize).gameObject;
            r.searchMapFiled = Compose.Input("Search", map);
            for (int i = 0; i < 8; i++)
            {
                var suggestion = Compose.Button("Suggestion " + i, r.searchMapFiled.transform, active: false);
                Compose.Wire(suggestion.onClick, suggestion.gameObject.Add<MapLocationShowOptionCode>().SetTextOnInputFiled);
                r.showTextSampleLands.Add(suggestion.gameObject);
                r.mapSelectedShowObjects.Add(Compose.Object("Map Marker " + i, world, false));
            }
            r.selectedFunctionsObject = Compose.Ui("Selected Functions", map, false);
            Compose.Button("Show Path", r.selectedFunctionsObject.transform, "Show Path", locations.ShowPathToSelectedPointOnMap);
            Compose.Button("Teleport", r.selectedFunctionsObject.transform, "Teleport", locations.TeleportToSelectedPointOnMap);
            r.selectedMapPointSprite = Compose.Image("Selected Point Image", map, false);
            r.defaultMapPointSprite = Resources.Load<Sprite>("Map/Default Point");
        }

        /// <summary>
        /// The cheat codes: an always-on code (task -1) whose first child, the scene's cheat-code objects, it shows; those
        /// hold one code per task (0 tester object, 1 engineer flag, 2 hide other lands, 3 debug console, 4 clear
        /// prefs, 5 all builder packages, 6 tester UI), with the console and tester UI they show.
        /// </summary>
        static void GameCheatCodes()
        {
            var r = GameRefs;
            var master = Compose.Object("Cheat Code");
            master.Add<AudioSource>();
            master.Add<CheatCode>(("taskNumber", -1), ("code", Konami));
            r.cheatCodeObjects = Compose.Object("Cheat Codes", master, false);
            for (int task = 0; task <= 6; task++)
            {
                var code = Compose.Object("Cheat Code " + task, r.cheatCodeObjects);
                code.Add<AudioSource>();
                code.Add<CheatCode>(("taskNumber", task), ("code", new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Alpha0 + task }));
            }
            r.debugConsole = Compose.Object("Debug Console", active: false);
            r.debugConsole.Add<DebugLogManager>();
            r.testerUiObject = Compose.Ui("Tester UI", GameHud, false);
            r.extraInfoObject = Compose.Ui("Extra Info", GameHud, false);
        }

        /// <summary>
        /// The city music (MusicHandler with its AudioPlayer), the sound manager with a choice of tracks, and the intro
        /// video over the HUD.
        /// </summary>
        static void GameAudio()
        {
            var music = Compose.Object("City Music");
            var source = music.Add<AudioSource>();
            source.playOnAwake = false;
            music.Add<AudioVolumeSetter>(("isMusic", true));
            music.Add<MusicHandler>(("player", music.Add<AudioPlayer>(("clips", new[] { Clip("Music/City 1", 40), Clip("Music/City 2", 40) }), ("Source", source))));

            var sounds = Compose.Object("SoundManager");
            AudioSource Player(string name, string flag)
            {
                var player = Compose.Object(name, sounds);
                player.Add<AudioVolumeSetter>((flag, true));
                return player.Add<AudioSource>();
            }
            var manager = sounds.Add<SoundManager>(("soundPlayer", Player("Sound Player", "isSound")), ("musicPlayer", Player("Music Player", "isMusic")),
                ("soundVolume", 1f), ("musicVolume", 1f));
            sounds.Add<musicDownloadPlay>();
            var tracks = Compose.Ui("Music Tracks", GameHud);
            foreach (var name in new[] { "Chill 1", "Chill 2" })
                UnityEventTools.AddObjectPersistentListener(Compose.Button(name, tracks.transform, name).onClick, manager.ChangeMusic, Clip("Music/" + name, 60));

            var intro = Compose.Object("Intro Video");
            var video = intro.Add<VideoPlayer>();
            video.clip = new VideoClip { name = "Intro", length = 8 };
            intro.Add<IntroVideoPlayer>(("canvasgObj", GameHud.gameObject), ("videoPlayer", video));
        }


        /// <summary>Small scene-wired helpers: the ground's mobile material and the runtime light probes.</summary>
        static void GameHelpers()
        {
            GameObject.Find("Ground").Add<MobileMaterialChanger>(("mobileMat", Resources.Load<Material>("Materials/Ground Mobile")));
            GameObject.Find("World").Add<LightProbeRuntime>(("m_Ambient", Color.gray));
        }

        /// <summary>The player's platform detector: records the moving builder object it stands on.</summary>
        static void PlayerPlatformDetector(GameObject player)
        {
            var detector = Compose.Object("Platform Detector", player);
            detector.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(0.5f, 0.3f, 0.5f)));
            detector.Add<PlatformDetector>();
        }
    }
}

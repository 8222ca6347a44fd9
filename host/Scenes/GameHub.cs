// The game hub of "1-Game" (GameCenterCode with its scoreboards, arcade consoles, jackpot machine, prize wheel and the
// enter/exit detectors) and the mini-game prefabs its consoles load from Resources "MiniGames/<gameName>".
// The hub stands south-east of the spawn point, away from the other areas, at (60, 0, -90), its door to the south:
// the exit detector lies across z = 3, the enter detector across z = 5, and a row at z = 10..12 of, by x: boards
// (-12, -8), the jackpot (-4), the Boat Rider (0) and Airplane (4) consoles and the wheel's start pad (8) (positions
// relative to the hub). The mini-games are built far above the world (y 500, 600) so nothing of it touches them.
using System.Collections.Generic;
using Cinemachine;
using MiniGames.AirplaneEndless;
using MiniGames.BoatRider;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each constant is the Resources path's last part under "MiniGames/", the mini-game root's
        /// name, and the gameName its console gets.
        /// </summary>
        public const string BoatRiderGame = "BoatRider", AirplaneGame = "AirplaneEndless";

        static void RegisterGameHub()
        {
            // The builders are registered by path, so loading either "MiniGames/" path runs the
            // method below.
            Engine.RegisterPrefab("MiniGames/" + BoatRiderGame, BoatRider);
            Engine.RegisterPrefab("MiniGames/" + AirplaneGame, Airplane);
        }

        /// <summary>The player's geometry carries the listener the consoles switch off while a mini-game has its own.</summary>
        static void GameHubPlayer(GameObject player) => player.transform.Find("Geometry").gameObject.Add<AudioListener>();

        static void GameHub()
        {
            // Every hub part below is placed by local position under this object, so moving it
            // moves the whole hub.
            var hub = Compose.Object("Game Center").transform;
            hub.position = new Vector3(60, 0, -90);
            var screen = Compose.Object("Screen", hub);
            // The screen gets its own material instance, and GameCenterCode's AnimateMaterials
            // entry below refers to it.
            screen.Add<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Screen" };
            // GameCenterCode's fields are set by name. City Sound is made at the scene root, not
            // under the hub. The two tutorial cameras are inactive hub children at local z 4 and
            // 14.
            var center = hub.gameObject.Add<GameCenterCode>(("citySound", Compose.Object("City Sound").Add<AudioSource>()),
                ("gameHubMusic", Compose.Object("Hub Music", hub).Add<AudioSource>()),
                ("tutorialCameras", new[] { HubCamera("Tutorial Camera 0", hub, new Vector3(0, 5, 4)), HubCamera("Tutorial Camera 1", hub, new Vector3(0, 5, 14)) }));
            center.AnimateMaterialsList.Add(new AnimateMaterials { mat = screen.GetComponent<MeshRenderer>().sharedMaterial, X_Offeset = true });
            // The boards are added Boat Rider first, then Airplane, at x −12 and −8.
            center.PublicBoardGameCenters.Add(Board("Boat Rider Board", hub, -12));
            center.PublicBoardGameCenters.Add(Board("Airplane Board", hub, -8));
            var orbs = new List<GameObject>();
            // The third argument sets whether an orb starts active, so orbs 0, 2 and 4 start on
            // and orbs 1, 3 and 5 start off.
            for (int i = 0; i < 6; i++) orbs.Add(Compose.Object("Orb " + i, hub, i % 2 == 0));
            // x = i × 2 − 5 gives −5, −3, −1, 1, 3 and 5, a row centred on the hub at height 6 and
            // z 16, behind the consoles.
            for (int i = 0; i < 6; i++) orbs[i].transform.localPosition = new Vector3(i * 2 - 5, 6, 16);
            Compose.Object("Orbs", hub).Add<OrbsLightGameHub>(("gameObjects", orbs), ("randomNumber", new Vector2(1, 6)));

            // Both detectors start active. The exit at z 3 is nearer the south door than the enter
            // at z 5, and each one is handed the other through a field.
            var exit = Detector("Exit Game Center", hub, 3, true);
            var enter = Detector("Enter Game Center", hub, 5, true);
            enter.Add<EnterGameCenter>(("ExitGameCenterDetector", exit));
            exit.Add<ExitGameCenter>(("EnterGameCenterDetector", enter));

            Console(hub, BoatRiderGame, 0);
            Console(hub, AirplaneGame, 4);
            Jackpot(hub, -4);
            PrizeWheel(hub, 8);
        }

        /// <summary>
        /// Tutorial, board, console, jackpot and wheel cameras all come from here: an inactive
        /// child at a local position, carrying a CinemachineVirtualCamera.
        /// </summary>
        static GameObject HubCamera(string name, Transform parent, Vector3 position)
        {
            var cam = Compose.Object(name, parent, false);
            cam.transform.localPosition = position;
            cam.Add<CinemachineVirtualCamera>();
            return cam;
        }

        /// <summary>A solid object in the hub's row at z = 10, on a layer the interaction ray sees.</summary>
        static GameObject RowObject(string name, Transform hub, float x)
        {
            var go = Compose.Object(name, hub);
            // At local y 1 with a 1 × 3 × 1 box, the collider spans local y −0.5 to 2.5 around the
            // object.
            go.transform.localPosition = new Vector3(x, 1, 10);
            go.Add<BoxCollider>(("size", new Vector3(1, 3, 1)));
            return go;
        }

        static GameObject Detector(string name, Transform hub, float z, bool active)
        {
            // The trigger is 40 wide, 4 high and 1 deep, so it spans x −20 to 20 across the hub.
            var go = Compose.Object(name, hub, active);
            go.transform.localPosition = new Vector3(0, 1, z);
            go.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(40, 4, 1)));
            return go;
        }

        static PublicBoardGameCenter Board(string name, Transform hub, float x)
        {
            var board = RowObject(name, hub, x);
            var rows = new List<PublicTextsBoardGameCenterData>();
            // Each board gets five name and score texts showing "--" until real entries arrive.
            for (int i = 0; i < 5; i++)
                rows.Add(new PublicTextsBoardGameCenterData
                {
                    playerNameText = Compose.Text("Name " + i, board.transform, "--"), playerScoreText = Compose.Text("Score " + i, board.transform, "--"),
                });
            // The board camera is one unit south of the board, on the door side.
            return board.Add<PublicBoardGameCenter>(("cvCam", HubCamera("Board Camera", board.transform, new Vector3(0, 0, -1))),
                ("publicTextsBoardGameCenterData", rows));
        }

        static void Console(Transform hub, string gameName, float x)
        {
            var console = RowObject(gameName + " Console", hub, x);
            // The seat is 1 below the console's centre, which puts it at hub floor level since the
            // console sits at y 1. It is 0.7 toward the door, and the End Point is another unit
            // further.
            var seat = Compose.Object("Seat", console);
            seat.transform.localPosition = new Vector3(0, -1, -0.7f);
            var stand = Compose.Object("End Point", console);
            stand.transform.localPosition = new Vector3(0, -1, -1.7f);
            // The gameName string is the same one RegisterGameHub used, so it names a registered
            // "MiniGames/" prefab.
            console.Add<ArcadeConsole>(("arcadeIsReady", true), ("gameName", gameName), ("cvCam", HubCamera("Console Camera", console.transform, new Vector3(0, 1, -2))),
                ("playerSitTransform", seat.transform), ("playerEndGameTransform", stand.transform));
        }

        /// <summary>The "Hot Fire" machine: three reels resting on different symbols, symbol k (1..6) shown at k × 60°.</summary>
        static void Jackpot(Transform hub, float x)
        {
            var machine = RowObject("Jackpot", hub, x);
            machine.Add<AudioSource>();
            var reels = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                var reel = Compose.Object("Reel " + i, machine).transform;
                // The reels sit at x −0.3, 0 and 0.3, and their start angles are 30°, 90° and
                // 150°, so no two start on the same angle.
                reel.localPosition = new Vector3(i * 0.3f - 0.3f, 0.5f, -0.5f);
                reel.localEulerAngles = new Vector3(i * 60 + 30, 0, 0);
                reels.Add(reel);
            }
            var angles = new List<Vector3>();
            // k runs from 0 to 6 inclusive, making seven entries from 0° to 360°, so index k holds
            // k × 60°. Entries 0 and 6 face the same way.
            for (int k = 0; k <= 6; k++) angles.Add(new Vector3(k * 60, 0, 0));
            var confetti = Compose.Object("Confetti", machine, false);
            confetti.Add<ParticleSystem>();
            // rotSlots has one false per reel, three in all, to match the three reels.
            machine.Add<JakpotCode>(("slots", reels), ("rotSlots", new List<bool> { false, false, false }), ("anglesToStop", angles),
                ("cvCam", HubCamera("Jackpot Camera", machine.transform, new Vector3(0, 1, -2))), ("confetiObject", confetti),
                ("rewardTikClip", Clips("Jackpot Tick", 3)), ("startSpinClip", Clips("Jackpot Spin", 3)));
        }

        static AudioClip[] Clips(string name, int count)
        {
            var clips = new AudioClip[count];
            // The loaded paths are "Sounds/<name> 0" up to "<name> count−1". Resources.Load
            // returns null for a path it cannot find, which would leave a null slot.
            for (int i = 0; i < count; i++) clips[i] = Resources.Load<AudioClip>("Sounds/" + name + " " + i);
            return clips;
        }

        /// <summary>The big prize wheel of fifteen prizes (24° each), its start pad at z = 12 and the point players leave to.</summary>
        static void PrizeWheel(Transform hub, float x)
        {
            var wheel = Compose.Object("Prize Wheel", hub);
            // The wheel stands at z 15, behind the row and its z 12 start pad.
            wheel.transform.localPosition = new Vector3(x, 2, 15);
            var disc = Compose.Object("Wheel", wheel);
            var text = Compose.Object("Prize Text", wheel, false);
            var leave = Compose.Object("After Spin Point", hub);
            // The after-spin point is at z 7.5, between the enter detector at z 5 and the row at z
            // 10, so it stays inside the hub.
            leave.transform.localPosition = new Vector3(x, 0, 7.5f);
            var names = new List<string>();
            var extra = new List<float>();
            // The names run from "Prize 1" to "Prize 15". The extra angles repeat 0, 4, 8; for
            // example, i = 4 gives 4 % 3 × 4 = 4.
            for (int i = 0; i < 15; i++) { names.Add("Prize " + (i + 1)); extra.Add(i % 3 * 4); }
            var audio = wheel.Add<AudioSource>();
            audio.clip = Resources.Load<AudioClip>("Sounds/Wheel");
            var spinner = wheel.Add<SpinnerGameCenter>(("itemNames", names), ("extraAngles", extra), ("audioSource", audio), ("textObject", text),
                ("text3dText", Compose.Text("Item", text.transform)), ("name3dText", Compose.Text("Player", text.transform)),
                ("afterRotatePoint", leave.transform), ("spinWheelTransform", disc.transform),
                ("cvCam", HubCamera("Wheel Camera", wheel.transform, new Vector3(0, 0, -6))));
            var pad = Compose.Object("Wheel Start Pad", hub);
            pad.transform.localPosition = new Vector3(x, 0.5f, 12);
            // The pad is a 2 × 2 × 2 trigger, and its spinnerGameHubStarter is handed the wheel's
            // spinner as master.
            pad.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(2, 2, 2)));
            pad.Add<spinnerGameHubStarter>(("master", spinner));
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            // Unlike Compose.Text, Label makes a UnityEngine.UI.Text, for the Boat Rider fields
            // typed Text.
            var label = Compose.Ui(name, parent).Add<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// Boat Rider (game 21): the start screen (leaderboard, plays left, coin rate, high score, Play, Practice, Exit),
        /// the coin HUD, the game-over panel (coins, Baba$, Revive, Restart, Exit), the river of repeating pieces and the boat.
        /// </summary>
        static GameObject BoatRider()
        {
            var root = new GameObject(BoatRiderGame);
            // Placing the root at y 500 is what keeps this game clear of the world, as the header
            // describes.
            root.transform.position = new Vector3(0, 500, 0);
            var screen = Compose.Canvas("Canvas", root.transform).transform;
            var start = Compose.Ui("Start Panel", screen).transform;
            var board = Compose.Ui("Leaderboard", start).transform;
            var rows = new List<PublicNormalTextsBoardGameCenterData>();
            var users = new BRLeaderboardPanel.BRLeaderBoardUserModel[5];
            for (int i = 0; i < 5; i++)
            {
                // Each row's Text objects are shared by the MiniGame rows list and the
                // leaderboard's user models, so both write to the same five name and score pairs.
                var row = new PublicNormalTextsBoardGameCenterData { playerNameText = Label("Name " + i, board), playerScoreText = Label("Score " + i, board) };
                rows.Add(row);
                users[i] = new BRLeaderboardPanel.BRLeaderBoardUserModel { usernameTxt = row.playerNameText, scoreTxt = row.playerScoreText };
            }
            board.gameObject.Add<BRLeaderboardPanel>(("Users", users));
            // The plays-left, coin-rate and high-score texts and the Play and Practice buttons are
            // given to both BRStartGamePanel and MiniGame.
            Text limit = Label("Plays Left", start), rate = Label("Coin Rate", start), high = Label("High Score", start);
            Button play = Compose.Button("Play", start, "Play"), practice = Compose.Button("Practice", start, "Practice");
            start.gameObject.Add<BRStartGamePanel>(("eachXCoinToOneBabaMessageTxt", rate), ("dailyLimitMessageTxt", limit), ("playGameBtn", play),
                ("practiceBtn", practice), ("exitGameBtn", Compose.Button("Exit", start, "Exit")), ("highScoreTxt", high));
            // The message board starts hidden, and its message text is a child of it.
            var message = Compose.Ui("Message Board", screen, false);
            root.Add<MiniGame>(("playButton", play), ("playPracticeButton", practice), ("limitText", limit), ("highscoreText", high), ("coinToBabaText", rate),
                ("msgBoard", message), ("msgText", Compose.Text("Message", message.transform)), ("deviceCode", 21), ("PublicTextsBoardGameCenterDatas", rows));

            var over = Compose.Ui("Game Over Panel", screen, false);
            // Revive is not handed to BRGameOverPanel. It is bound below to the boat's Revive and
            // to hiding this panel.
            Button revive = Compose.Button("Revive", over.transform, "Revive"), restart = Compose.Button("Restart", over.transform, "Restart");
            over.Add<BRGameOverPanel>(("resetGameBtn", restart), ("exitGameBtn", Compose.Button("Exit", over.transform, "Exit")));
            var controller = root.Add<BRGameController>(("startPanel", start.gameObject), ("gameOverPanel", over),
                ("scoreText", Label("Coins", over.transform)), ("babaText", Label("Baba", over.transform)));
            // Play, Practice and Restart run the controller's methods, in addition to whatever the
            // panels do with the same buttons.
            Compose.Wire(play.onClick, controller.PlayGame);
            Compose.Wire(practice.onClick, controller.PracticeGame);
            Compose.Wire(restart.onClick, controller.RestartGame);

            var river = Compose.Object("River", root);
            var water = Compose.Object("Water", river);
            water.Add<MeshRenderer>();
            // BRWaterOrLava gets two material instances, named Water and Lava, for the water's
            // MeshRenderer.
            water.Add<BRWaterOrLava>(("waterTypes", new[] { new Material((Shader)null) { name = "Water" }, new Material((Shader)null) { name = "Lava" } }));
            // The scroll controller has one challenge prefab, RiverPiece, and also serves as the
            // boat's speed manager.
            var scroll = river.Add<BRScrollController>(("challengePrefabs", new[] { RiverPiece() }));

            var boat = Compose.Object("Boat", root);
            boat.Add<BoxCollider>(("size", new Vector3(1, 1, 2)));
            // The boat is kinematic with no gravity, so physics never moves it.
            boat.Add<Rigidbody>(("m_IsKinematic", true), ("m_UseGravity", false));
            boat.Add<AudioSource>();
            boat.Add<Animator>();
            var hud = Compose.Ui("HUD", screen).transform;
            // The boat has no rotors. Its coin and Baba HUD texts start at "X 0".
            var boatController = boat.Add<BRBoatControllers>(("graphic", Compose.Object("Graphic", boat).transform), ("rotors", new Transform[0]),
                ("waveHeight", 0.05f), ("speedManager", scroll), ("gameController", controller),
                ("speedParticle", Compose.Object("Speed Particles", boat).Add<ParticleSystem>()),
                ("floatparticles", new[] { Compose.Object("Float Particles", boat).Add<ParticleSystem>() }),
                ("startRipple", Compose.Object("Start Ripple", boat).Add<ParticleSystem>()),
                ("shieldGraphic", Compose.Object("Shield", boat, false)), ("magnetGraphic", Compose.Object("Magnet", boat, false)),
                ("coinText", Label("Coins", hud, "X 0")), ("babaText", Label("Baba", hud, "X 0")));
            // Each clip is loaded from "Sounds/BoatRider/" plus the field's own name and stored in
            // that field.
            foreach (var sfx in new[] { "coinSFX", "shieldSFX", "magnetSFX", "gasSFX", "crashedSFX", "reviveSFX", "shieldOffSFX", "gemSFX" })
                Compose.Set(boatController, sfx, Resources.Load<AudioClip>("Sounds/BoatRider/" + sfx));
            Compose.Wire(revive.onClick, boatController.Revive);
            // A persistent bool listener calls over.SetActive(false), so Revive also hides the
            // game-over panel.
            UnityEventTools.AddBoolPersistentListener(revive.onClick, over.SetActive, false);
            return root;
        }

        /// <summary>
        /// One 40-long piece of river (piece-local z from 0): coins in the boat's lane, a shield, a magnet, coins beside
        /// the lane that only the magnet brings in, and a gas can; a rock wall on the right (x 4..5); a power-up point.
        /// </summary>
        static BRChallengeInfo RiverPiece()
        {
            var piece = new GameObject("River Piece");
            // This coin gets a null piece, so it is a separate root object, not placed in the
            // river. It is the only entry of allPowerUps.
            var coin = Pickup("Coin", BRPowerUps.PowerUpTypes.Coin, null, Vector3.zero);
            foreach (float z in new[] { 0f, 3, 6, 9 }) Pickup("Coin", BRPowerUps.PowerUpTypes.Coin, piece, new Vector3(0, 0, z));
            Pickup("Shield", BRPowerUps.PowerUpTypes.Shield, piece, new Vector3(0, 0, 12));
            Pickup("Magnet", BRPowerUps.PowerUpTypes.Magnet, piece, new Vector3(0, 0, 16));
            // These coins at x 2.5 lie beside the lane's x 0, so only the magnet brings them in.
            foreach (float z in new[] { 20f, 23, 26 }) Pickup("Coin", BRPowerUps.PowerUpTypes.Coin, piece, new Vector3(2.5f, 0, z));
            Pickup("Gas", BRPowerUps.PowerUpTypes.Gas, piece, new Vector3(0, 0, 30));
            var rocks = Compose.Object("Rocks", piece);
            // The rock box is centred at x 4.5 and z 20 and is 1 × 2 × 40, so it covers x 4 to 5
            // over the whole piece, z 0 to 40.
            rocks.transform.localPosition = new Vector3(4.5f, 0, 20);
            rocks.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(1, 2, 40)));
            var point = Compose.Object("Power-up Point", piece);
            point.transform.localPosition = new Vector3(0, 0, 36);
            return piece.Add<BRChallengeInfo>(("powerUpPoint", point.transform), ("allPowerUps", new[] { coin }));
        }

        static GameObject Pickup(string name, BRPowerUps.PowerUpTypes type, GameObject piece, Vector3 position)
        {
            // With no piece, the pickup is a root object and its localPosition is its world
            // position.
            var pickup = piece ? Compose.Object(name, piece) : new GameObject(name);
            pickup.transform.localPosition = position;
            pickup.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(0.6f, 0.6f, 0.6f)));
            // The collect effect is made as its own root object, not a child of the pickup.
            var effect = new GameObject(name + " Effect");
            effect.Add<ParticleSystem>();
            effect.Add<BRParticleKiller>();
            pickup.Add<BRPowerUps>(("powerUpType", type), ("collectEffect", effect));
            return pickup;
        }

        /// <summary>Airplane Endless (game 20): its start screen and its manager (the rest of that game is not in the files).</summary>
        static GameObject Airplane()
        {
            var root = new GameObject(AirplaneGame);
            // Placing the root at y 600 keeps it 100 above Boat Rider, so the two games do not
            // touch.
            root.transform.position = new Vector3(0, 600, 0);
            var screen = Compose.Canvas("Canvas", root.transform).transform;
            var rows = new List<PublicNormalTextsBoardGameCenterData>();
            for (int i = 0; i < 5; i++)
                rows.Add(new PublicNormalTextsBoardGameCenterData { playerNameTextTmp = Compose.Text("Name " + i, screen), playerScoreTextTmp = Compose.Text("Score " + i, screen) });
            var message = Compose.Ui("Message Board", screen, false);
            root.Add<MiniGame>(("playButton", Compose.Button("Play", screen, "Play")), ("limitTextTmp", Compose.Text("Plays Left", screen)),
                ("highscoreTextTmp", Compose.Text("High Score", screen)), ("coinToBabaTextTmp", Compose.Text("Coin Rate", screen)),
                ("msgBoard", message), ("msgText", Compose.Text("Message", message.transform)), ("deviceCode", 20), ("PublicTextsBoardGameCenterDatas", rows));
            // AE_Manager is added on its own child, with no fields set here.
            Compose.Object("Game Manager", root).Add<AE_Manager>();
            return root;
        }
    }
}

/*
 * Runs end-to-end tests of the game hub's mini-games in a simulated World, with a test server,
 * scripted keyboard and mouse input and an engine clock that only moves when a test steps it. The
 * helpers build on each other. Session waits for a playable avatar. Approach uses ToHubFront,
 * WalkTo and Walk to run from the spawn point to a named hub object. Click taps the mouse, and
 * StartScreen waits until the console's game shows the server's play limit. Each helper reads the
 * local player through ReferenceManager, so it needs a started session. Most tests end by
 * requiring that the engine logged no exceptions.
 */
using System;
using System.Linq;
using Host;
using MiniGames.AirplaneEndless;
using MiniGames.BoatRider;
using StarterAssets;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The game hub, its arcade consoles with Boat Rider and Airplane Endless, the jackpot and the prize wheel.</summary>
    public class MiniGamesTests
    {
        /// <summary>
        /// A second account whose display name "Rider" puts another player's score on the boards
        /// next to the local player's.
        /// </summary>
        const string Rider = "rider@example.com";

        /// <summary>
        /// Read again on every access, so conditions built on it follow the avatar while it moves.
        /// </summary>
        static Transform Me => ReferenceManager.Instance.playerMovments.transform;
        static InGamePermissionManager Permissions => InGamePermissionManager.Instance;

        /// <summary>
        /// Marks the tutorial as passed so the hub's tutorial stays out of the way, then allows 10
        /// s for the avatar to load and the loading overlay to go.
        /// </summary>
        static PlayerMovments Session(World world)
        {
            var player = world.StartSession(tutorialPassed: true);
            World.RunUntil(() => player.avatarLoaded && Loadinger.Instance == null, 10, "the session");
            return player;
        }

        /// <summary>Holds the keys until the condition holds, then lets the player come to rest.</summary>
        static void Walk(Func<bool> until, params KeyCode[] keys)
        {
            // All keys are held together, so S, D and LeftShift run diagonally at sprint speed.
            foreach (var key in keys) Input.PressKey(key);
            World.RunUntil(until, 30, "walking with " + string.Join("+", keys));
            foreach (var key in keys) Input.ReleaseKey(key);
            // Half a second after release lets the character stop, so the next position read is
            // settled.
            Engine.RunFor(0.5f);
        }

        /// <summary>Walks sideways to x, then forward or back to z (the player ends facing that way).</summary>
        static void WalkTo(float x, float z)
        {
            // dx and dz are the signs of the distance still to go. A walk stops once (position -
            // target) * sign is not negative, which means the target was reached or passed. For
            // example, from x 10 toward 60, dx is 1 and D is held until x >= 60. Mathf.Sign gives
            // 1 for zero, so an exact match counts as reached.
            float dx = Mathf.Sign(x - Me.position.x), dz = Mathf.Sign(z - Me.position.z);
            // The sideways leg is skipped within 0.2 m. The z leg always runs, which is why the
            // player ends facing along z.
            if (Mathf.Abs(Me.position.x - x) > 0.2f) Walk(() => (Me.position.x - x) * dx >= 0, dx > 0 ? KeyCode.D : KeyCode.A);
            Walk(() => (Me.position.z - z) * dz >= 0, dz > 0 ? KeyCode.W : KeyCode.S);
        }

        /// <summary>Runs from the spawn point south-east, past the other areas, to the south of the hub's door.</summary>
        static void ToHubFront()
        {
            // A diagonal sprint to z -38 clears the other areas, then a straight sprint south
            // reaches z -95.
            Walk(() => Me.position.z <= -38, KeyCode.S, KeyCode.D, KeyCode.LeftShift);
            Walk(() => Me.position.z <= -95, KeyCode.S, KeyCode.LeftShift);
        }

        /// <summary>Walks up to a target of the hub's row (from the spawn point, through the door) and faces it.</summary>
        static void Approach(string target, float ahead = 1.7f)
        {
            // Only a player still north of z -38, near the spawn point, runs the route. Inside the
            // hub it is skipped.
            if (Me.position.z > -38) ToHubFront();
            var at = GameObject.Find(target).transform.position;
            // The player stops ahead metres south of the target. Coming from the south, the last
            // key is W, so the player faces the target.
            WalkTo(at.x, at.z - ahead);
        }

        static void Click() => Input.TapKey(KeyCode.Mouse0);

        /// <summary>Clicks the console ahead and waits for its mini-game's start screen to show the server's answer.</summary>
        static MiniGame StartScreen()
        {
            Click();
            MiniGame game = null;
            // The assignment inside the condition keeps the game found on the tick that passes.
            // One game fills the UI Text field and the other the TextMeshPro one, so the null
            // check falls back to limitTextTmp. The "You can" prefix marks that the server's
            // answer has arrived.
            World.RunUntil(() => (game = GameCenterCode.Instance.CurrentMiniGame) && (game.limitText?.text ?? game.limitTextTmp.text).StartsWith("You can"), 5, "the start screen");
            return game;
        }

        /// <summary>
        /// Consoles are found by the scene name followed by " Console".
        /// </summary>
        static ArcadeConsole ArcadeOf(string game) => GameObject.Find(game + " Console").GetComponent<ArcadeConsole>();

        [Fact]
        public void HubSwitchesTheCitySoundRunsItsTutorialOnceAndShowsTheScoreboards()
        {
            using var world = new World();
            world.Server.CreateAccount(Rider, "Rider1234", "Rider");
            world.Server.AddMiniGameScore(Rider, 21, 42);
            // Unlike Session, this start leaves the tutorial unpassed, so the hub's own tutorial
            // runs on entry.
            var player = world.StartSession();
            World.RunUntil(() => player.avatarLoaded && Loadinger.Instance == null, 10, "the session");
            Engine.RunFor(1.5f);
            Input.TapKey(KeyCode.Escape); // the how-to-play video ends and the tutorial starts
            World.RunUntil(() => TutorialManager.Instance != null && TutorialManager.Instance.TutorialCountinuing, 2, "the tutorial");
            var hub = GameCenterCode.Instance;
            var cameras = Compose.Get<GameObject[]>(hub, "tutorialCameras");
            // Orb positions are noted now so the end of the tutorial can be shown to move them.
            var orbs = Object.FindObjectOfType<OrbsLightGameHub>().gameObjects.ToArray();
            var orbsAt = orbs.Select(o => o.transform.position).ToArray();

            ToHubFront();
            Walk(() => Me.position.x >= 60, KeyCode.D);
            // The city sound going off marks the step through the hub's door.
            Walk(() => !hub.citySound.enabled, KeyCode.W);
            Assert.True(cameras[0].activeSelf && Permissions.IsFreezed);
            Assert.False(TutorialManager.Instance.SkipButton.activeSelf);
            Engine.RunFor(2f);
            // Each click, made 2 s after a camera shows, moves to the next tutorial camera. The
            // second click ends the tour and frees the player.
            Click();
            Engine.RunFor(0.1f);
            Assert.True(cameras[1].activeSelf && !cameras[0].activeSelf);
            Engine.RunFor(2f);
            Click();
            Engine.RunFor(0.1f);
            Assert.False(cameras[1].activeSelf || Permissions.IsFreezed);
            // The saved flag is what keeps the tutorial from running on the next visit, as checked
            // below.
            Assert.Equal(1, PlayerPrefs.GetInt("GameHubTutsEnded"));
            Assert.NotEqual(orbsAt, orbs.Select(o => o.transform.position));
            Assert.True(hub.AnimateMaterialsList[0].mat.GetTextureOffset("_MainTex").x > 0);

            // Leaving turns the city sound on and resumes the session's tutorial; coming back shows no hub tutorial.
            Walk(() => hub.citySound.enabled, KeyCode.S);
            Assert.True(TutorialManager.Instance.SkipButton.activeSelf);
            Walk(() => !hub.citySound.enabled, KeyCode.W);
            Assert.False(cameras[0].activeSelf || Permissions.IsFreezed);

            // The boards show the saved scores (the first poll after 15 s); a click on a board zooms on it, the next one out.
            var boards = hub.PublicBoardGameCenters;
            // Up to 20 s, because the first scoreboard poll comes after 15 s.
            World.RunUntil(() => boards[0].publicTextsBoardGameCenterData[0].playerNameText.text == "Rider", 20, "the scoreboards");
            Assert.Equal("42", boards[0].publicTextsBoardGameCenterData[0].playerScoreText.text);
            // Rows without a score show "--". Board 1 belongs to a game with no scores at all.
            Assert.Equal("--", boards[0].publicTextsBoardGameCenterData[1].playerNameText.text);
            Assert.Equal("--", boards[1].publicTextsBoardGameCenterData[0].playerScoreText.text);
            Approach("Boat Rider Board");
            Assert.Equal("Zoom", gamemanager.Instance.placeholderTitle.text);
            Click();
            World.RunUntil(() => boards[0].zoomedOnMe && boards[0].cvCam.activeSelf, 1, "the zoom");
            Engine.RunFor(1f);
            Click();
            Engine.RunFor(0.5f);
            Assert.False(boards[0].zoomedOnMe || boards[0].cvCam.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ServerRoleCountsThePlayersInTheHub()
        {
            using var world = new World();
            // The server build has no local session. The scene is loaded directly and a networked
            // player prefab is moved in by hand.
            GameConfig.Get().buildGameType = BuildGameType.Server;
            Engine.LoadSceneNow(Scenes.Game);
            Engine.RunFor(0.5f);
            var remote = Object.Instantiate(ReferenceManager.Instance.NetworkManager.playerPrefab).GetComponent<PlayerMovments>();
            remote.transform.position = GameObject.Find("Enter Game Center").transform.position;
            Engine.RunFor(0.1f);
            Assert.Equal(new[] { remote }, GameCenterCode.Instance.inAreaPlayers);
            // On the server role the city sound stays on while a player is inside.
            Assert.True(GameCenterCode.Instance.citySound.enabled);
            remote.transform.position = GameObject.Find("Exit Game Center").transform.position;
            Engine.RunFor(0.1f);
            Assert.Empty(GameCenterCode.Instance.inAreaPlayers);
        }

        [Fact]
        public void ConsoleSeatsThePlayerShowsTheStartScreenAndGivesTheWorldBack()
        {
            using var world = new World();
            world.Server.CreateAccount(Rider, "Rider1234", "Rider");
            world.Server.AddMiniGameScore(Rider, 21, 42);
            var player = Session(world);
            // Added after the session starts, so the start screen's request sees both scores.
            world.Server.AddMiniGameScore(World.Email, 21, 7);
            var console = ArcadeOf(Scenes.BoatRiderGame);
            var camera = Camera.main;

            Approach("BoatRider Console");
            Assert.Equal("Play BoatRider", gamemanager.Instance.placeholderTitle.text);
            Click();
            World.RunUntil(() => console.isOccupide, 1, "the console");
            Assert.True(player.playingMiniGames && Permissions.IsFreezed && Permissions.playingMiniGame && console.cvCam.activeSelf);
            Assert.True(player._animator.GetBool("SittingArcade"));
            Assert.Equal(console.playerSitTransform.position, player.transform.position);

            var game = StartScreen();
            Assert.False(camera.enabled || console.cvCam.activeSelf || CameraManager.Instance.miniMap.activeSelf || GameObject.Find("Sky"));
            Assert.Equal(0, CameraManager.Instance.mainCanvasObject.alpha);
            // Rows are ordered by score, so Rider's 42 comes before the local player's 7.
            Assert.Equal(new[] { "Rider", "42", "Walker", "7" }, game.PublicTextsBoardGameCenterDatas.Take(2).SelectMany(r => new[] { r.playerNameText.text, r.playerScoreText.text }));
            // Three plays minus the one recorded score leaves 2. The Airplane test, with no
            // scores, shows 3, and three scores show 0.
            Assert.Equal("You can play this game 2 more times", game.limitText.text);
            Assert.Equal("Each 10 Coins to 1 Baba$", game.coinToBabaText.text);
            // The high score is the player's own best, not the board's top score.
            Assert.Equal("High Score: 7", game.highscoreText.text);
            Assert.True(game.playButton.interactable);
            // The rate shown on the start screen, 10 coins per Baba, is the one handed to the boat
            // controller.
            Assert.Equal(10, Object.FindObjectOfType<BRBoatControllers>().XCoinToOneBaba);

            UIInput.Click(game.transform.Find("Canvas/Start Panel/Exit").gameObject);
            Engine.Step();
            // A destroyed MiniGame compares as false, so this also checks that the game object is
            // gone.
            Assert.False(console.isOccupide || player.playingMiniGames || Permissions.IsFreezed || game);
            Assert.True(camera.enabled && CameraManager.Instance.miniMap.activeSelf && GameObject.Find("Sky"));
            Assert.Equal(1, CameraManager.Instance.mainCanvasObject.alpha);
            Assert.Equal(console.playerEndGameTransform.position, player.transform.position);
            // playingMiniGame outlives the exit by about a second.
            Engine.RunFor(1.1f);
            Assert.False(Permissions.playingMiniGame);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ConsoleRefusesWhenNotReadyWhilePlayingAndWithinTwoSecondsAndPlayNeedsPlaysLeft()
        {
            using var world = new World();
            Session(world);
            for (int i = 0; i < 3; i++) world.Server.AddMiniGameScore(World.Email, 21, 5);
            var console = ArcadeOf(Scenes.BoatRiderGame);
            Approach("BoatRider Console");

            // A console that is not ready ignores the click.
            console.arcadeIsReady = false;
            Click();
            Engine.RunFor(1.5f);
            Assert.False(console.isOccupide);
            console.arcadeIsReady = true;
            var game = StartScreen();
            Assert.Equal("You can play this game 0 more times", game.limitText.text);
            Assert.False(game.playButton.interactable);
            // A click while a game is open creates no second MiniGame.
            Click();
            Engine.RunFor(1.5f);
            Assert.Single(Object.FindObjectsOfType<MiniGame>());

            UIInput.Click(game.transform.Find("Canvas/Start Panel/Exit").gameObject);
            Engine.RunFor(1.1f);
            // A click 1.1 s after exit is still refused. A click at 2.1 s seats the player, so the
            // console waits 2 s after an exit.
            Click();
            Engine.RunFor(0.5f);
            Assert.False(console.isOccupide);
            Engine.RunFor(0.5f);
            Click();
            World.RunUntil(() => console.isOccupide, 1, "the console after 2 s");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void BoatRiderRunCollectsPowerUpsCrashesSendsTheResultRevivesAndExits()
        {
            using var world = new World();
            var player = Session(world);
            Approach("BoatRider Console");
            var game = StartScreen();
            var boat = Object.FindObjectOfType<BRBoatControllers>();
            var river = Object.FindObjectOfType<BRScrollController>();
            var controller = BRGameController.Instance;

            UIInput.Click(game.playButton.gameObject);
            Assert.False(controller.startPanel.activeSelf);
            // The run has sped past 10 and picked up the 4 coins lying in the lane.
            World.RunUntil(() => river.speed > 10 && boat.coinText.text == "X 4", 5, "the lane's coins");
            // The boat bobs around its starting height.
            Assert.InRange(boat.graphic.position.y - Compose.Get<Vector3>(boat, "graphicsPosition").y, -boat.waveHeight, boat.waveHeight);
            World.RunUntil(() => boat.shieldGraphic.activeSelf, 2, "the shield");
            World.RunUntil(() => boat.magnetGraphic.activeSelf, 2, "the magnet");
            // The magnet pulls in 3 more coins, taking the count from 4 to 7.
            World.RunUntil(() => boat.coinText.text == "X 7", 2, "the coins the magnet pulls in");
            World.RunUntil(() => Time.timeScale == 1.5f, 2, "the gas");
            Engine.RunFor(1f);
            // The shield from the gas boost is still on a second into the 1.5 time scale.
            Assert.True(Time.timeScale == 1.5f && boat.shieldGraphic.activeSelf, "the gas boost's shield lasts the boost");
            World.RunUntil(() => boat.babaText.text == "X 1", 10, "ten coins");

            // Steered into the rocks beside the lane: a shield takes one hit, the next rock ends the run.
            Input.SetAxis("Horizontal", 1);
            // Either the boat reaches the rocks at x 4.2, or it has already crashed and the river
            // stopped.
            World.RunUntil(() => boat.transform.position.x >= 4.2f || !river.enabled, 2, "the boat steered right");
            Input.SetAxis("Horizontal", 0);
            World.RunUntil(() => controller.gameOverPanel.activeSelf, 6, "the crash");
            // The HUD text reads "X n", so Substring(2) drops the "X ".
            int coins = int.Parse(boat.coinText.text.Substring(2));
            Assert.Equal(0, river.speed);
            Assert.Equal(coins.ToString(), controller.scoreText.text);
            // Integer division at 10 coins per Baba: 17 coins give 1.
            Assert.Equal((coins / 10).ToString(), controller.babaText.text);
            // The high score key ends with the game id 21 under which Boat Rider scores are stored
            // on the server.
            World.RunUntil(() => PlayerPrefs.GetInt("HighScore21") == coins, 2, "the saved result");
            var saved = world.Server.MiniGameScores(World.Email, 21).Single();
            Assert.Equal((coins, coins / 10), (saved.score, saved.baba));

            UIInput.Click(controller.gameOverPanel.transform.Find("Revive").gameObject);
            Assert.False(controller.gameOverPanel.activeSelf);
            // About 2 s after reviving, the river moves again and the boat starts with a shield.
            Engine.RunFor(2.1f);
            Assert.True(river.speed > 0 && boat.shieldGraphic.activeSelf);
            World.RunUntil(() => controller.gameOverPanel.activeSelf, 15, "the next crash");
            UIInput.Click(controller.gameOverPanel.transform.Find("Exit").gameObject);
            Engine.Step();
            Assert.False(boat || Permissions.IsFreezed);
            Assert.Equal(ArcadeOf(Scenes.BoatRiderGame).playerEndGameTransform.position, player.transform.position);
            // The server still holds a single score for the game after the revived run.
            Assert.Single(world.Server.MiniGameScores(World.Email, 21));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AirplaneStartScreenGivesItsCoinRateToTheGame()
        {
            using var world = new World();
            Session(world);
            Approach("AirplaneEndless Console");
            var game = StartScreen();
            // The rate from the Airplane start screen, 50 coins per Baba, reaches AE_Manager. This
            // game shows its texts through the TextMeshPro fields.
            Assert.Equal(50, Object.FindObjectOfType<AE_Manager>().xCoinToOneBaba);
            Assert.Equal("Each 50 Coins to 1 Baba$", game.coinToBabaTextTmp.text);
            Assert.Equal("You can play this game 3 more times", game.limitTextTmp.text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void JackpotReleasesAnUnpaidSpinAndPaysThreeEqualSymbols()
        {
            using var world = new World();
            Session(world);
            var jackpot = Object.FindObjectOfType<JakpotCode>();
            // Resting reel rotations, used to check that a spin moved the reels and then put them
            // back.
            var rest = jackpot.slots.Select(s => s.localRotation).ToArray();
            Approach("Jackpot");
            Assert.Equal("Play Hot Fire(25 $BABA)", gamemanager.Instance.placeholderTitle.text);

            Click();
            World.RunUntil(() => jackpot.isOccupide, 1, "the machine");
            Assert.True(jackpot.cvCam.activeSelf && Permissions.IsFreezed && Permissions.playingMiniGame);
            // Without balance the reels still turn for a while before the machine lets the player
            // go.
            Engine.RunFor(2.5f);
            Assert.True(jackpot.rotSlots.All(r => r) && Quaternion.Angle(rest[0], jackpot.slots[0].localRotation) > 1);
            World.RunUntil(() => !jackpot.isOccupide, 2, "the unpaid spin's release");
            Assert.False(jackpot.cvCam.activeSelf || Permissions.IsFreezed || Permissions.playingMiniGame);
            Assert.True(jackpot.slots.Select((s, i) => Quaternion.Angle(rest[i], s.localRotation)).All(a => a < 0.1f), "the reels rest where they started");

            world.Server.GiveBalance(World.Email, 100);
            // The server's next draw is set to symbol 2 on all three reels.
            world.Server.RigNextJackpotDraw(2, 2, 2);
            Engine.RunFor(0.5f);
            Click();
            World.RunUntil(() => jackpot.confetiObject.activeSelf, 25, "the win");
            // Every reel stops at the angle listed for symbol 2.
            Assert.True(jackpot.slots.All(s => Quaternion.Angle(Quaternion.Euler(jackpot.anglesToStop[2]), s.localRotation) < 0.1f));
            // From 100, the 25 $BABA stake is paid and the 250 win is added.
            Assert.Equal(100 - 25 + 250, world.Server.Balance(World.Email));
            World.RunUntil(() => !jackpot.isOccupide, 2.1f, "the release after 2 s");
            Assert.False(jackpot.cvCam.activeSelf || Permissions.IsFreezed);

            // Held by another player: no prompt and no spin until the 30 s timer frees it.
            jackpot.isOccupide = true;
            // Half a second lets the prompt state settle before the click.
            Engine.RunFor(0.5f);
            Click();
            Engine.RunFor(1f);
            Assert.False(jackpot.cvCam.activeSelf || gamemanager.Instance.placeholder.activeSelf);
            // Up to 30 s: the hold clears itself when nobody frees the machine.
            World.RunUntil(() => !jackpot.isOccupide, 30, "the 30 s timer");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PrizeWheelSendsAnUnpaidPlayerOffAndSpinsAPaidPrize()
        {
            using var world = new World();
            var player = Session(world);
            var wheel = Object.FindObjectOfType<SpinnerGameCenter>();
            // The pad's z is kept because Approach stops 1.5 m short and the step onto the pad
            // needs the target again.
            float pad = GameObject.Find("Wheel Start Pad").transform.position.z;
            Approach("Wheel Start Pad", 1.5f);
            Walk(() => Me.position.z >= pad - 1.2f, KeyCode.W);
            // A player without balance is moved to within 2.01 m of afterRotatePoint and the wheel
            // never starts.
            World.RunUntil(() => Vector3.Distance(player.transform.position, wheel.afterRotatePoint.position) <= 2.01f, 3, "the player sent off the pad");
            Assert.False(wheel.cvCam.activeSelf || wheel._spinning || Permissions.IsFreezed);

            world.Server.GiveBalance(World.Email, 60);
            Approach("Wheel Start Pad", 1.5f);
            // Stepping onto the pad with balance switches to the wheel camera, which ends the
            // walk.
            Walk(() => wheel.cvCam.activeSelf, KeyCode.W);
            Assert.True(Permissions.IsFreezed && wheel._spinning);
            World.RunUntil(() => wheel.textObject.activeSelf, 30, "the prize");
            // The prize index is the position of the shown name in itemNames.
            int prize = wheel.itemNames.IndexOf(wheel.text3dText.text);
            Assert.Equal(player.playerName, wheel.name3dText.text);
            Assert.Equal(new[] { prize }, world.Server.WheelPrizesWon(World.Email));
            // 60 minus 10 left shows that a spin cost 50.
            Assert.Equal(10, world.Server.Balance(World.Email));
            // Each prize sits 24 degrees further along, plus its extra angle, on negative z. Prize
            // 3 rests at -(72 + extraAngles[3]).
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, -(prize * 24 + wheel.extraAngles[prize])), wheel.spinWheelTransform.localRotation) < 0.1f);
            Assert.False(Permissions.IsFreezed || wheel.cvCam.activeSelf);
            // The prize text hides itself within 8 s.
            Engine.RunFor(8f);
            Assert.False(wheel.textObject.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Host;
using StarterAssets;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The skate park race, stadium football, the Halloween quest and the balloon seats,
    /// played in the host's "1-Game" from the spawn point (skate park north, stadium east, graveyard west, balloon south).</summary>
    public class PlacesTests
    {
        /// <summary>
        /// Eight perk levels. The eighth is the skate level, so this gives level 1 and every other
        /// perk 0.
        /// </summary>
        static readonly int[] SkatePerk = { 0, 0, 0, 0, 0, 0, 0, 1 };

        static PlayerMovments Play(World world, params int[] perks)
        {
            var player = world.StartSession(tutorialPassed: true);
            world.Server.SetPerkLevels(World.Email, perks);
            // Waits until the scene has applied the skate level; with fewer than eight perks
            // given, that level is 0.
            World.RunUntil(() => player.avatarLoaded && Loadinger.Instance == null && SceneContent.Get().SkateLevel == (perks.Length > 7 ? perks[7] : 0), 12, "the session");
            return player;
        }

        /// <summary>
        /// One key only, and no rest after release.
        /// </summary>
        static void Walk(KeyCode key, Func<bool> until, float seconds = 60)
        {
            Input.PressKey(key);
            World.RunUntil(until, seconds, "walking with " + key);
            Input.ReleaseKey(key);
        }

        /// <summary>
        /// Being sent back means standing within 2 of the park's return point.
        /// </summary>
        static void SentBackFrom(SkatePark park, PlayerMovments player, float seconds) => World.RunUntil(() =>
            Vector3.Distance(player.transform.position, Compose.Get<Transform>(park, "returnTeleportPoint").position) < 2, seconds, "the way back");

        /// <summary>A skate win as the account's game posts it.</summary>
        static void PostSkateWin(World world, string email = World.Email)
        {
            // Posts as the account itself, with its access key as a bearer token. A failed request
            // throws.
            var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", world.Server.AccessKey(email));
            http.PostAsync(world.Server.BaseUrl + "index.aspx?action=skatewin", null).Result.EnsureSuccessStatusCode();
        }

        [Fact]
        public void SkateRaceWithThePerkIsTimedByTheWinsAndItsWinIsRecorded()
        {
            using var world = new World();
            var player = Play(world, SkatePerk);
            for (int i = 0; i < 6; i++) PostSkateWin(world); // earlier wins make the race shorter
            var skates = player.GetComponent<ControllerModifier>();

            Input.PressKey(KeyCode.W);
            World.RunUntil(() => SkatePark.Instance != null && SkatePark.Instance.isInsideSkatePark, 40, "the skate park");
            var park = SkatePark.Instance;
            // Inside the park the jetpack is blocked.
            Assert.True(InGamePermissionManager.Instance.jetPackBlock);
            World.RunUntil(() => park.matchStarted, 3, "the start");
            Assert.Equal(ControlType.Skate, skates.CurrentControlType());
            Assert.InRange(park.matchTime, 28.9f, 29f); // (int)Lerp(30, 10, 6 / 120)
            Assert.True(ReferenceManager.Instance.skateUIObject.activeSelf);
            Assert.True(Compose.Get<AudioSource>(park, "musicPlayer").isPlaying);
            World.RunUntil(() => park.currentSkatePlace == 3, 8, "the checkpoints");
            Assert.Equal("3 / 4", ReferenceManager.Instance.skateLapText.text);
            // With three checkpoints of 14 s each, 29 + 42 = 71 s. The time ridden so far brings
            // that down to 50–57 s.
            Assert.InRange(park.matchTime, 50f, 57f); // each checkpoint adds (int)Lerp(15, 5, 6 / 120)
            World.RunUntil(() => !park.matchStarted, 3, "the finish");
            Input.ReleaseKey(KeyCode.W);

            // The finish raises the wins from 6 to 7. Only the match actually ridden counts as a
            // match; posted wins don't.
            World.RunUntil(() => world.Server.SkateWins(World.Email) == 7, 1, "the win");
            Assert.Equal(1, world.Server.SkateMatches(World.Email));
            Assert.False(ReferenceManager.Instance.skateUIObject.activeSelf);
            SentBackFrom(park, player, 4);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ASkateRaceOutOfTimeIsLostAndThePlayerSentBack()
        {
            using var world = new World();
            var player = Play(world, SkatePerk);
            Walk(KeyCode.W, () => SkatePark.Instance != null && SkatePark.Instance.matchStarted, 40);
            var park = SkatePark.Instance;
            // Braking keeps the player off the next checkpoint, so the clock runs out; the 26 s
            // wait covers the 25 s that remain.
            Walk(KeyCode.S, () => park.matchTime < 25); // brakes short of the checkpoint
            World.RunUntil(() => !park.matchStarted, 26, "the time out");

            Assert.Equal("--", ReferenceManager.Instance.skateLeftText.text);
            Assert.True(Compose.Get<GameObject>(park, "endBlockerCollider").activeSelf);
            SentBackFrom(park, player, 3);
            Assert.Equal(0, world.Server.SkateWins(World.Email));
        }

        [Fact]
        public void APlayerWithTheSkatePerkSwitchedOffIsTurnedAwayAndSentOutOfTheSkatePark()
        {
            using var world = new World();
            PlayerPrefs.SetInt("AllowSkateNft", 1); // switched off in an earlier session
            var player = Play(world, SkatePerk);
            // Also stops once the controller is disabled, since the turn-away teleport disables
            // it.
            Walk(KeyCode.W, () => player.transform.position.z > 65 || !player.GetComponent<CharacterController>().enabled, 40);
            var park = SkatePark.Instance;

            Assert.True(ReferenceManager.Instance.skateLobbyCantEnter.activeSelf);
            SentBackFrom(park, player, 1);
            // One frame later the controller is on again.
            Engine.Step();
            Assert.True(player.GetComponent<CharacterController>().enabled);
            Assert.True(Compose.Get<GameObject>(park, "blockPlayerObject").activeSelf);
            Assert.Equal(ControlType.Walking, player.GetComponent<ControllerModifier>().CurrentControlType());
            Assert.False(park.matchStarted);
        }

        [Fact]
        public void WithoutTheSkatePerkTheParkIsClosedAndItsBlockerStopsThePlayer()
        {
            using var world = new World();
            var player = Play(world);
            Walk(KeyCode.W, () => ReferenceManager.Instance.skateLobbyCantEnter.activeSelf, 40);
            Input.PressKey(KeyCode.W);
            Engine.RunFor(3);
            // Held by the blocker more than 25 short of the park, while W stays pressed for 3 s.
            Assert.True(player.transform.position.z < Scenes.SkateParkAt.z - 25); // the blocker's side
            Assert.Equal(CollisionFlags.Sides, player.GetComponent<CharacterController>().collisionFlags & CollisionFlags.Sides);
            Input.ReleaseKey(KeyCode.W);
        }

        [Fact]
        public void SkateTopTenListsTheSavedWinsToAMonitoringAccount()
        {
            using var world = new World();
            foreach (var (name, wins) in new[] { ("Ann", 3), ("Bob", 1), ("Cid", 0) })
            {
                world.Server.CreateAccount(name + "@example.com", "Player123", name);
                for (int i = 0; i < wins; i++) PostSkateWin(world, name + "@example.com");
            }
            world.Server.CreateAccount(World.Email, World.Password, "Walker", "Walker Smith");
            // This access point lets the account see the top ten on its HUD.
            world.Server.SetAccessPoints(World.Email, "vccamskate");
            Play(world);
            Walk(KeyCode.W, () => SkatePark.Instance != null, 25); // its section starts at z 40
            var rows = SkatePark.Instance.createdUiObjects;
            // A row holds three texts: rank, name and wins.
            string Row(int i) => string.Join(" ", new[] { 0, 1, 2 }.Select(c => rows[i].transform.GetChild(c).GetComponent<TMPro.TMP_Text>().text));

            // Cid has no wins yet, so only two rows are shown.
            World.RunUntil(() => rows.Count == 2, 1, "the top ten");
            Assert.Equal(new[] { "1- Ann 3", "2- Bob 1" }, new[] { Row(0), Row(1) });
            Assert.True(rows[0].transform.IsChildOf(GameObject.Find("HUD").transform));
            PostSkateWin(world, "cid@example.com");
            PostSkateWin(world, "cid@example.com");
            // Two wins for Cid put him second after the next poll, which comes within 11 s.
            World.RunUntil(() => rows.Count == 3, 11, "the next poll");
            Assert.Equal(new[] { "1- Ann 3", "2- Cid 2", "3- Bob 1" }, new[] { Row(0), Row(1), Row(2) });
        }

        [Fact]
        public void HalloweenQuestResumesItsSkullsThenMakesTheSoupAndCallsTheGhost()
        {
            using var world = new World();
            // Skulls 0 to 7 are already found, so only skulls 8 and 9 remain in the scene.
            for (int n = 0; n < 8; n++) PlayerPrefs.SetInt("SkullHolloweend" + n, 1); // found in earlier sessions
            PlayerPrefs.SetInt("TotalSkullHolloweend", 8);
            var player = Play(world);
            var yard = GraveYard.Instance;
            Assert.Equal(2, yard.skullsObjects.Count(s => s != null));

            // Walking west into the graveyard starts the quest and shows skull 9.
            Walk(KeyCode.A, () => player.transform.position.x <= -40);
            Assert.Equal(1, PlayerPrefs.GetInt("HolloweenGameStarted"));
            Assert.True(yard.skullsObjects[9].GetComponent<MeshRenderer>().enabled);
            Walk(KeyCode.A, () => player.transform.position.x <= -44);
            Engine.RunFor(2f);
            Assert.Equal(8, PlayerPrefs.GetInt("TotalSkullHolloweend")); // three seconds on a skull
            World.RunUntil(() => PlayerPrefs.GetInt("TotalSkullHolloweend") == 9, 1, "the skull");
            Assert.Equal("Skulls Found : 9 / 10", yard.holloweenUI.skullText.text);
            Assert.True(yard.holloweenUI.skullText.gameObject.activeInHierarchy);

            Walk(KeyCode.A, () => player.transform.position.x <= -48);
            // The tenth skull completes the set and enables the soup.
            World.RunUntil(() => PlayerPrefs.GetInt("holloweenallskullsFound") == 1, 4, "the tenth skull");
            Assert.True(yard.SoupCreator.enabled);
            Assert.True(yard.holloweenUI.doneObjects[0].activeInHierarchy);

            // South of the graveyard the soup gets made and the ghost appears.
            Walk(KeyCode.S, () => player.transform.position.z <= -6);
            World.RunUntil(() => yard.ghostObject.activeSelf, 6, "the ghost");
            Assert.Equal(1, PlayerPrefs.GetInt("holloweenallSoupCreated"));
            Assert.True(yard.holloweenUI.doneObjects[1].activeInHierarchy);
            Assert.NotNull(GameObject.Find("Smoke"));
        }

        [Fact]
        public void BalloonSeatsAGroundedPlayerUntilTheLandingAndBlocksTheJetpackInItsLobby()
        {
            using var world = new World();
            var player = Play(world);
            // Entering the balloon lobby blocks the jetpack.
            Walk(KeyCode.S, () => player.transform.position.z <= -33);
            Assert.True(ReferenceManager.Instance.baloonLobbyEnter.activeSelf);
            Assert.True(InGamePermissionManager.Instance.jetPackBlock);

            Walk(KeyCode.S, () => player.transform.position.z <= -44);
            World.RunUntil(() => gamemanager.Instance.myBallonLoc == 1, 1, "a seat");
            // The seat is given up at the landing, which lies between z -61 and -58; that also
            // lifts the jetpack block.
            Walk(KeyCode.S, () => gamemanager.Instance.myBallonLoc == 0);
            Assert.InRange(player.transform.position.z, -61, -58);
            Assert.False(InGamePermissionManager.Instance.jetPackBlock);
        }

        [Fact]
        public void AFullBalloonHasNoSeat()
        {
            using var world = new World();
            var player = Play(world);
            var balloon = GameObject.Find("Balloon").transform;
            // Four children named Rider fill the balloon, so no seat is given.
            for (int i = 0; i < 4; i++) new GameObject("Rider").transform.SetParent(balloon, false); // riders aboard

            Walk(KeyCode.S, () => player.transform.position.z <= -44);
            World.RunUntil(() => ReferenceManager.Instance.msg_board.activeSelf, 1, "the message");
            Assert.Equal("Balloon is full!", ajax.Instance.msg_board_msg.text);
            Assert.Equal(0, gamemanager.Instance.myBallonLoc);
        }

        [Fact]
        public void StadiumBallFollowsThePlayerWhoTouchesItAndIsShotByItsOwnerOnTheServer()
        {
            using var world = new World();
            GameConfig.Get().buildGameType = BuildGameType.Server;
            Engine.LoadSceneNow(Scenes.Game);
            Engine.RunFor(1.5f);
            var ball = StadiumCode.Instance._createdBall;
            var player = UnityEngine.Object.Instantiate(ReferenceManager.Instance.NetworkManager.playerPrefab); // a client's player
            // Adding the player for a connection gives it the netId that the ball records as its
            // owner.
            Mirror.NetworkServer.AddPlayerForConnection(new Mirror.NetworkConnectionToClient(1), player);
            var feet = player.GetComponent<PlayerMovments>()._ballPositionOnFeet;
            string owner = player.GetComponent<PlayerMovments>().netId.ToString();

            // Touching the ball makes this player its owner.
            player.transform.position = ball.transform.position; // as its client moves it
            Engine.RunFor(0.1f);
            Assert.Equal(owner, ball.ownerNetId);
            player.transform.position += new Vector3(0, 0, 5);
            Engine.Step();
            Assert.Equal(feet.position, ball.transform.position);

            // A shot from anyone but the owner is ignored.
            ball.CmdShootBallOnServerForMe("99"); // another player's shot
            Assert.Equal(owner, ball.ownerNetId);
            ball.CmdShootBallOnServerForMe(owner);
            Assert.Equal("", ball.ownerNetId);
            Assert.Equal(new Vector3(0, 3, 2), ball.GetComponent<Rigidbody>().velocity); // (forward + 1.5 up) * 2
            Engine.RunFor(0.5f);
            Assert.NotEqual(feet.position, ball.transform.position);
        }

        [Fact]
        public void StadiumClickShootsOnlyTheBallTheLocalPlayerOwns()
        {
            using var world = new World();
            var player = Play(world);
            World.RunUntil(() => StadiumCode.Instance._createdBall != null, 2, "the ball");
            var ball = StadiumCode.Instance._createdBall;

            // The click shoots only when the ball's owner id equals the local player's netId.
            ball.ownerNetId = "99"; // the server's updates: another player has it
            Engine.Step();
            Input.TapKey(KeyCode.Mouse0);
            Engine.Step();
            Assert.Equal("99", ball.ownerNetId);

            ball.ownerNetId = player.netId.ToString(); // now the local player has it
            Engine.Step();
            Assert.Equal(player._ballPositionOnFeet.position, ball.transform.position);
            Input.TapKey(KeyCode.Mouse0);
            Engine.Step();
            Assert.Equal("", ball.ownerNetId);
        }
    }
}

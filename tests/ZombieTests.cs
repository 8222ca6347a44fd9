using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Host;
using Mirror;
using StarterAssets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The zombie world of "1-Game". The client's steps are walked in the client role; the zombies and the
    /// damage run in the server role, where the player is a remote client's, whose commands the test sends.</summary>
    public class ZombieTests
    {
        /// <summary>A session whose account has the perk levels (NftManager's order: running 0, ..., revolver 8, uzi 9,
        /// shotgun 10, m4 11), once the first poll has applied them.</summary>
        static PlayerMovments Session(World world, params int[] perks)
        {
            // The tutorial is marked passed so that the main tutorial does not start and hold the
            // player while the zombie steps run.
            var player = world.StartSession(tutorialPassed: true);
            // The levels are set after sign-in, so they reach the client only through the game's
            // poll; the next line waits for the level label the test takes as that poll's sign.
            world.Server.SetPerkLevels(World.Email, perks);
            World.RunUntil(() => ReferenceManager.Instance.LEVEL.text == "Level : 1", 15, "the first poll");
            // Every walk in these tests starts from this point, and the z thresholds they wait on
            // (1.5, 6.5, 10.2) are measured from here.
            player.transform.position = Scenes.ZombieArea;
            return player;
        }

        /// <summary>
        /// Holds the key with LeftShift (sprint) until the condition holds, failing after 10
        /// seconds, then releases both. It runs 0.3 seconds more so the effects of the release are
        /// stepped before the caller asserts.
        /// </summary>
        static void Walk(KeyCode key, Func<bool> until, string what)
        {
            Input.PressKey(key);
            Input.PressKey(KeyCode.LeftShift);
            World.RunUntil(until, 10, what);
            Input.ReleaseKey(key);
            Input.ReleaseKey(KeyCode.LeftShift);
            Engine.RunFor(0.3f);
        }

        /// <summary>Walks through the lobby, waits for the day's start and walks on into the arena.</summary>
        static PlayerMovments EnterMatch(World world, params int[] perks)
        {
            var player = Session(world, perks);
            var ev = ZombieEvent.Instance;
            // The order matters: the lobby first, then its day check, then on into the arena,
            // where weapons can fire.
            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby");
            World.RunUntil(() => ev.canEnterZombieGame, 5, "the day's start");
            Walk(KeyCode.W, () => ev.canFireWeapons, "the arena");
            // A weapon number of -1 means no weapon, as the server test shows when it puts the
            // weapon away; entering the arena should pick one within two seconds.
            World.RunUntil(() => player.GetComponent<PlayerGunManager>().currentWeaponNumber != -1, 2, "a weapon");
            return player;
        }

        /// <summary>
        /// Looks a zombie up by its object name, "Zombie" or "Zombie Boss".
        /// </summary>
        static ZombieController Zombie(string name) => GameObject.Find(name).GetComponent<ZombieController>();

        [Fact]
        public void AWeaponPerkOpensTheLobbyWhichSwitchesHudPermissionsAndSpeedsUntilTheExit()
        {
            using var world = new World();
            // Running level 2 and revolver level 1: the revolver perk opens the lobby, and the
            // running perk is what the sprint check below expects after the exit.
            var player = Session(world, 2, 0, 0, 0, 0, 0, 0, 0, 1);
            var ev = ZombieEvent.Instance;
            var perms = InGamePermissionManager.Instance;
            var cameras = CameraManager.Instance;

            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby");
            Assert.False(ev.blockCollider.activeSelf);
            Assert.True(ev.canvasObject.activeSelf);
            Assert.True(ev.soundPlayer.isPlaying);
            Assert.Equal(0f, cameras.mainCanvasObject.alpha);
            // Inside the lobby, the top-left details are moved under the event's own canvas; the
            // exit below expects them moved back out.
            Assert.Same(ev.canvasTransform, cameras.topLeftDetailShower.transform.parent);
            Assert.False(ReferenceManager.Instance.mainChatObject.activeSelf);
            Assert.False(perms.menu || perms.selfi || perms.taunt || perms.running || perms.jumping || perms.skate);
            Assert.True(perms.jetPackBlock);
            // Taken inside the lobby, where the running perk does not apply; after the exit the
            // speed should rise by two levels' worth (2 × sprintSpeedPerLevel), and re-entering
            // should bring it back to this value.
            float lobbySprint = player.SprintSpeed;

            Walk(KeyCode.S, () => !ev.enteredLobby, "the lobby's exit");
            Assert.False(ev.canvasObject.activeSelf);
            Assert.Equal(1f, cameras.mainCanvasObject.alpha);
            Assert.NotSame(ev.canvasTransform, cameras.topLeftDetailShower.transform.parent);
            Assert.True(ReferenceManager.Instance.mainChatObject.activeSelf);
            Assert.True(perms.menu && perms.selfi && perms.taunt && perms.running && perms.jumping && perms.skate);
            Assert.False(perms.jetPackBlock);
            World.RunUntil(() => player.SprintSpeed == lobbySprint + 2 * player.sprintSpeedPerLevel, 6, "the running perk's speed");

            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby again");
            Assert.Equal(lobbySprint, player.SprintSpeed);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>The dedicated server's save of today's round for the account (savereward with its access key).</summary>
        static void SaveRoundAsTheServer(World world)
        {
            var http = new HttpClient();
            // The savereward call is authorised with the account's own access key as a bearer
            // token, as the dedicated server sends it.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", world.Server.AccessKey(World.Email));
            // Wait blocks until the round is stored, so the lobby's next poll already sees it; a
            // failed request fails the test through the exception Wait throws.
            http.GetStringAsync(world.Server.BaseUrl + "index.aspx?action=savereward&reward=16&multiple=0&killed=4&weapons=revolver").Wait();
        }

        [Fact]
        public void WithoutAWeaponPerkOrTheDaysStartTheZombieGameRefuses()
        {
            using var world = new World();
            // No perk levels at all, so walking forward should meet the lobby's refusal.
            var player = Session(world);
            var ev = ZombieEvent.Instance;
            Input.PressKey(KeyCode.W);
            World.RunUntil(() => ReferenceManager.Instance.zombieLobbyCantEnter.activeSelf, 5, "the refusal");
            // The key stays held two seconds more, to show that the block collider, not a timeout,
            // keeps the player out.
            Engine.RunFor(2f);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(ev.blockCollider.activeSelf);
            Assert.False(ev.enteredLobby); // the closed door stopped the walk

            // Today's round was saved already (as the dedicated server saves it); with a perk the lobby opens, but its
            // poll shows why the match stays shut.
            world.Server.SetPerkLevels(World.Email, 0, 0, 0, 0, 0, 0, 0, 0, 1);
            SaveRoundAsTheServer(world);
            // Up to 8 seconds for the game's poll to pick up the new revolver level.
            World.RunUntil(() => InGamePermissionManager.Instance.HasAnyWeaponNft(), 8, "the perk");
            // Backs out below z 1.5 so the next walk crosses the lobby's trigger again as a fresh
            // entry.
            Walk(KeyCode.S, () => player.transform.position.z < 1.5f, "the way back");
            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby");
            const string played = "You have played the zombie game today. Come back tomorrow!";
            World.RunUntil(() => ev.msg_board.activeSelf, 5, "the lobby's message");
            Assert.Equal(played, ev.msg_board_msg.text);
            // The same message is expected on the ajax board as well as on the event's own.
            Assert.Equal(played, ajax.Instance.msg_board_msg.text);
            // The match entrance stays enabled, so the next walk reaches it and gets the match's
            // own refusal.
            Assert.True(ev.enterZombieGameCollider.enabled);

            Walk(KeyCode.W, () => ev.youCantPlayObject.activeSelf, "the match's refusal");
            Assert.False(ev.enteredZombieGame);
            Assert.False(InGamePermissionManager.Instance.inZombieGame);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheZombieTutorialShowsItsFourCamerasOnceAndIsRemembered()
        {
            using var world = new World();
            Session(world, 0, 0, 0, 0, 0, 0, 0, 0, 1);
            var ev = ZombieEvent.Instance;
            // The tutorial's cameras are a non-public field, read through Compose.Get.
            var cameras = Compose.Get<GameObject[]>(ev, "tutorialCameras");
            Assert.True(ev.tutorialStarter.activeSelf);
            // First into the lobby (past z 6.5), then sideways until the starter is walked into
            // and hides itself.
            Walk(KeyCode.W, () => ReferenceManager.Instance.playerMovments.transform.position.z > 6.5f, "the lobby");
            Walk(KeyCode.D, () => !ev.tutorialStarter.activeSelf, "the tutorial's starter");
            Assert.True(cameras[0].activeSelf);
            Assert.True(InGamePermissionManager.Instance.IsFreezed);

            Input.TapKey(KeyCode.Mouse0); // too early: a step shows for two seconds at least
            Engine.RunFor(0.1f);
            Assert.True(cameras[0].activeSelf);
            // Each pass waits past the two-second minimum, taps and checks that only camera number
            // step is on. On the fourth pass step is 4, which matches no index from 0 to 3, so the
            // fourth tap leaves all four cameras off and ends the tutorial.
            for (int step = 1; step <= 4; step++)
            {
                Engine.RunFor(2.1f);
                Input.TapKey(KeyCode.Mouse0);
                Engine.RunFor(0.1f);
                Assert.Equal(Enumerable.Range(0, 4).Select(i => i == step), cameras.Select(c => c.activeSelf));
            }
            Assert.False(InGamePermissionManager.Instance.IsFreezed);
            // The remembered flag lives in PlayerPrefs under the event's own key, so a later
            // session skips the tutorial.
            Assert.Equal(1, PlayerPrefs.GetInt(ev.tutPrefName));
            Assert.False(ev.tutorialStarter.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheLobbyMonitorsCamerasTakeTurnsWaitWhileSpacePausesAndSwitchOnAClick()
        {
            using var world = new World();
            Session(world);
            // Includes inactive cameras and orders them by name, so index 0 and 1 are stable
            // across runs.
            var cameras = UnityEngine.Object.FindObjectsOfType<ShiftsZombieCam>(true).OrderBy(c => c.name).Select(c => c.gameObject).ToArray();
            World.RunUntil(() => cameras[0].activeSelf, 5.5f, "the first monitor camera's turn");
            World.RunUntil(() => cameras[1].activeSelf && !cameras[0].activeSelf, 5.5f, "the second monitor camera's turn");
            Input.TapKey(KeyCode.Space);
            // Space pauses the turns: six seconds later the second camera is still the one shown.
            Engine.RunFor(6);
            Assert.True(cameras[1].activeSelf && !cameras[0].activeSelf);
            // A click moves the turn on at once, here back to the first camera by name.
            Input.TapKey(KeyCode.Mouse0);
            Engine.RunFor(0.1f);
            Assert.True(cameras[0].activeSelf && !cameras[1].activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheLobbyGetsTheDaysAmmunitionFromTheWeaponPerkLevels()
        {
            using var world = new World();
            // Revolver level 2 and uzi level 1, shotgun and m4 level 0.
            Session(world, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1);
            var ev = ZombieEvent.Instance;
            Assert.True(ev.enterZombieGameCollider.enabled);
            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby");
            World.RunUntil(() => ev.canEnterZombieGame, 5, "the day's start");
            // The expected numbers fit 50 per level: revolver level 2 gives 100, uzi level 1 gives
            // 50, and level 0 gives 0.
            Assert.Equal((100, 50, 0, 0), (ev.revolverAmount, ev.uziAmount, ev.shotgunAmount, ev.m4Amount));
            Assert.Equal((100, 50), (ev.revolverBulletAmount, ev.uziBulletAmount));
            // Once the day has started, the entrance collider is disabled, so it no longer blocks
            // the way into the arena.
            Assert.False(ev.enterZombieGameCollider.enabled);
            Engine.RunFor(9f); // the lobby polls again: the day stays open until a round is saved
            Assert.True(ev.canEnterZombieGame);
            Assert.False(ev.msg_board.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheLobbyAsksAgainAfterAFailedDayCheck()
        {
            using var world = new World();
            Session(world, 0, 0, 0, 0, 0, 0, 0, 0, 1);
            var ev = ZombieEvent.Instance;
            string server = GameConfig.Get().endPointBaseURL;
            GameConfig.Get().endPointBaseURL = "http://127.0.0.1:1/"; // the server out of reach for the first check
            Walk(KeyCode.W, () => ev.enteredLobby, "the lobby");
            Assert.False(ev.canEnterZombieGame);
            GameConfig.Get().endPointBaseURL = server;
            // Within six seconds the lobby checks again on its own and, with the server back,
            // opens the day.
            World.RunUntil(() => ev.canEnterZombieGame, 6, "the next check");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EnteringTheMatchArmsThePerkWeaponsOnKeysAndAShotHitsTheZombie()
        {
            using var world = new World();
            // Revolver and uzi perks only, so the shotgun key below must be refused.
            var player = EnterMatch(world, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1);
            var ev = ZombieEvent.Instance;
            var guns = player.GetComponent<PlayerGunManager>();
            var bones = player.GetComponent<BoneIkManager>();
            var hand = player.transform.Find("Skeleton/Hips/Spine/Chest/UpperChest/Right_Shoulder/Right_UpperArm/Right_LowerArm/Right_Hand");
            Assert.True(ev.enteredZombieGame && InGamePermissionManager.Instance.inZombieGame && ev.crosshair.activeSelf);
            Assert.Equal(ControlType.Weapon, player.GetComponent<ControllerModifier>().CurrentControlType());
            // Only the revolver is shown in the hand, out of the four weapon objects under it.
            Assert.Equal(new[] { "Revolver(Clone)" }, hand.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
            Assert.Equal(4, hand.childCount);
            // The bone IK range follows the weapon: (0, 5, 10) for the revolver here, (0, 6, 11)
            // once the uzi is drawn.
            Assert.Equal(new Vector3(0, 5, 10), bones.bonesConfig[0].rangeRotateOnX);
            Assert.True(bones.DoBoneIk);
            Assert.Equal(Color.yellow, ev.weaponSwitchButtons[0].GetComponent<Image>().color);

            Input.TapKey(KeyCode.Alpha3); // the shotgun: no perk
            Engine.RunFor(0.5f);
            Assert.Equal(0, guns.currentWeaponNumber);
            Input.TapKey(KeyCode.Alpha2);
            World.RunUntil(() => hand.Find("Uzi(Clone)").gameObject.activeSelf, 1, "the uzi");
            // The drawn weapon's number is saved in PlayerPrefs as the last one used.
            Assert.Equal(1, PlayerPrefs.GetInt("LastWeaponUsed"));
            Assert.Equal(new Vector3(0, 6, 11), bones.bonesConfig[0].rangeRotateOnX);
            Input.TapKey(KeyCode.Alpha1);
            World.RunUntil(() => hand.Find("Revolver(Clone)").gameObject.activeSelf, 1, "the revolver");
            Engine.RunFor(0.3f);

            // One click: the command's RPC fires the revolver here, and the ray reaches the zombie, whose hit sends the
            // impact back with one tracer to the hit point.
            Input.TapKey(KeyCode.Mouse0);
            Engine.Step();
            // Revolver level 1 gives 50 bullets; one shot leaves 49, and the fill shows 49 / 50 =
            // 0.98.
            Assert.Equal(49, ev.revolverBulletAmount);
            Assert.Equal(0.98f, ev.weaponFillShowers[0].fillAmount, 3);
            Assert.True(ev.soundPlayer.isPlaying);
            Assert.True(player.GetComponent<Animator>().GetBool("Fire"));
            var tracer = Assert.Single(UnityEngine.Object.FindObjectsOfType<ProjectileGunZombie>());
            // The tracer points along +z, from the player toward the zombies ahead.
            Assert.True(tracer.transform.forward.z > 0.99f);
            // A destroyed Unity object compares as null, so this waits for the tracer to be
            // removed on reaching the zombie.
            World.RunUntil(() => !tracer, 0.5f, "the tracer to reach the zombie");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void OnAPhoneTheLobbyBringsTheFireButtonThatFiresWhileHeldTheCrosshairAutoFiresAndTheJoystickSwitchesWeapons()
        {
            using var world = new World();
            // The platform is set before the session starts, so the lobby brings up the phone's
            // controls.
            GameConfig.Get().CurrentPlatform = BuildPlatform.Mobile; // a phone's build
            var player = Session(world, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1);
            var ev = ZombieEvent.Instance;
            var guns = player.GetComponent<PlayerGunManager>();
            var inputs = player.GetComponent<StarterAssetsInputs>();
            // A joystick push stands in for keys: the move input is set directly and held until
            // the arena is reached.
            inputs.move = Vector2.up; // the joystick
            World.RunUntil(() => ev.enteredLobby, 10, "the lobby");
            var fire = ev.mobileDisableAutoSwitchControls.fireButton;
            Assert.True(fire.activeInHierarchy && !ReferenceManager.Instance.skateUiButtonObject.activeSelf);
            World.RunUntil(() => ev.canFireWeapons, 15, "the arena");
            inputs.move = Vector2.zero;
            World.RunUntil(() => guns.currentWeaponNumber == 0, 2, "the revolver");
            // With the zombie in the crosshair, the revolver fires on its own and its 50 bullets
            // start going down.
            World.RunUntil(() => ev.revolverBulletAmount < 50, 3, "the auto-fire at the zombie in the crosshair");
            // Turning 90 degrees away stops the auto-fire, so shots counted from here come from
            // the held button.
            player._cinemachineTargetYaw = 90; // away from the zombies
            Engine.RunFor(1);
            int bullets = ev.revolverBulletAmount;
            var pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(fire, pointer, ExecuteEvents.pointerDownHandler);
            Engine.RunFor(3);
            ExecuteEvents.Execute(fire, pointer, ExecuteEvents.pointerUpHandler);
            int left = ev.revolverBulletAmount;
            // Three seconds held should fire more than two shots.
            Assert.True(left < bullets - 2, left + " bullets left");
            Engine.RunFor(2);
            // After the release, two quiet seconds show that nothing else fires while facing away.
            Assert.Equal(left, ev.revolverBulletAmount);

            // The joystick's weapon button comes through the Dance input and should switch to the
            // uzi.
            inputs.Dance = true; // the joystick's weapon button: the uzi
            World.RunUntil(() => guns.currentWeaponNumber == 1, 2, "the uzi");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>The server with a remote client's player: the client sent its details with its access key and picked
        /// the revolver on entering the match.</summary>
        static PlayerMovments ServerPlayer(World world)
        {
            // The returned access key is the one the client sends with its details below.
            string key = world.Server.CreateAccount(World.Email, World.Password);
            // Set before the scene loads, so "1-Game" starts in the server role.
            GameConfig.Get().buildGameType = BuildGameType.Server;
            Engine.LoadSceneNow(Scenes.Game);
            Engine.RunFor(1f);
            // A connection with id 1 stands for the remote client; adding its player spawns the
            // player object whose components the tests drive.
            var connection = new NetworkConnectionToClient(1);
            NetworkManager.singleton.OnServerAddPlayer(connection);
            var player = connection.identity.GetComponent<PlayerMovments>();
            // The details command is called by name through Engine.Call, with the access key last;
            // the round save uses that key.
            Engine.Call(player, "CmdSetPlayerDetails", "1", "1", "Walker", "", key);
            // Weapon 0, the revolver, picked on the server as the client does on entering the
            // match; the server's weapon sets the range and damage of each shot.
            player.GetComponent<PlayerGunManager>().CmdChangeMyWeaponNumberOnServer(0);
            return player;
        }

        /// <summary>Where the player's client moved it (NetworkTransform), for the triggers' next steps.</summary>
        static void Place(PlayerMovments player, float z)
        {
            // Sets the position directly, as the client's NetworkTransform would, and steps 0.1
            // seconds so the triggers see it.
            player.transform.position = Scenes.ZombieArea + new Vector3(0, 0, z);
            Engine.RunFor(0.1f);
        }

        [Fact]
        public void OnTheServerAZombiePatrolsThenChasesAndAttacksTheArmedPlayerUntilItDies()
        {
            using var world = new World();
            var player = ServerPlayer(world);
            var health = player.GetComponent<PlayerHealth>();
            var zombie = Zombie("Zombie");
            var animator = zombie.GetComponent<Animator>();
            // The patrol should pass more than 5 units east of the area's centre, then more than 5
            // west.
            World.RunUntil(() => zombie.transform.position.x > Scenes.ZombieArea.x + 5f, 5, "the patrol's east way point");
            World.RunUntil(() => zombie.transform.position.x < Scenes.ZombieArea.x - 5f, 8, "the patrol's west way point");
            Assert.True(animator.GetBool("Run"));

            // Placing at z 10 then 13 crosses the match entrance inward, which starts the zombie
            // game on the server; z 18 brings the player near the zombie.
            Place(player, 10);
            Place(player, 13);
            Assert.True(player.zombieGameStartedOnServer);
            Place(player, 18);
            World.RunUntil(() => animator.GetBool("Attack"), 8, "the zombie's attack");
            Assert.True(Vector3.Distance(zombie.transform.position, player.transform.position) < zombie.attackDistance);

            // The attack clip's event calls Attack, which hits the player through IDamagable.
            int attacks = 0;
            while (!health.isDead)
            {
                World.RunUntil(() => animator.GetBool("Attack"), 5, "an attack");
                // The test resets the trigger and calls Attack itself, so each loop is one hit.
                animator.ResetTrigger("Attack");
                zombie.Attack();
                attacks++;
                // One hit takes 15 (100 to 85). Six hits leave 10 and the seventh kills, hence
                // seven attacks.
                if (attacks == 1) Assert.Equal(85, health.currentHealth);
            }
            Assert.Equal(7, attacks);
            // The player's death ends the zombie game on the server.
            Assert.False(player.zombieGameStartedOnServer);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>The player's client's shot: a ray from its camera at the target's height.</summary>
        static void Shoot(PlayerMovments player, ZombieController target, float height)
        {
            // Both ends are at the same height, so the ray is level. The height picks the hit
            // region: 1.8 for the head, 1.2 for the body, 0.5 for the rest.
            Vector3 from = player.transform.position + Vector3.up * height;
            Vector3 to = target.transform.position + Vector3.up * height;
            player.GetComponent<PlayerGunManager>().CmdFireRayWeaponToZombieOnServer(new List<Ray> { new Ray(from, to - from) });
        }

        [Fact]
        public void OnTheServerKillsScoreAndTheGameEndSavesTheRoundWithThePlayersKey()
        {
            using var world = new World();
            var player = ServerPlayer(world);
            Place(player, 10);
            Place(player, 13);
            var zombie = Zombie("Zombie");
            var boss = Zombie("Zombie Boss");

            // With the revolver's 15, a head shot takes 30 (100 to 70), a body shot 22 (70 to 48)
            // and a low shot 15 (48 to 33); two more head shots take the last 33.
            Shoot(player, zombie, 1.8f); // head: twice the damage
            Assert.Equal(70, zombie.health.Current);
            Shoot(player, zombie, 1.2f); // body: one and a half
            Assert.Equal(48, zombie.health.Current);
            Shoot(player, zombie, 0.5f);
            Assert.Equal(33, zombie.health.Current);
            Shoot(player, zombie, 1.8f);
            Shoot(player, zombie, 1.8f);
            Assert.True(zombie.isDead);
            Assert.Equal(1, player.zombieScore);
            Assert.True(zombie.GetComponent<Animator>().GetBool("Death"));
            World.RunUntil(() => !zombie, 7, "the dead zombie's removal");

            // The boss counts each 100 damage a player deals as two kills.
            for (int i = 0; i < 4; i++) Shoot(player, boss, 1.8f);
            // Four head shots of 30 take 120 from the boss's 1000. That passes one full 100, worth
            // two kills, so the score goes from 1 to 3.
            Assert.Equal(880, boss.health.Current);
            Assert.Equal(3, player.zombieScore);
            // Range and damage are the server's weapon's: with the weapon put away, a shot does nothing.
            player.GetComponent<PlayerGunManager>().CmdChangeMyWeaponNumberOnServer(-1);
            Shoot(player, boss, 1.8f);
            Assert.Equal(880, boss.health.Current);

            Place(player, 10); // back out through the match entrance: the round ends
            World.RunUntil(() => world.Server.ZombieRounds(World.Email).Count == 1, 5, "the saved round");
            // The saved round holds the score of 3, 0 and the weapon used.
            Assert.Equal(new GameServer.Server.ZombieRound(3, 0, "revolver"), world.Server.ZombieRounds(World.Email)[0]);
            // Ending the round also resets the player's score on the server.
            Assert.Equal(0, player.zombieScore);
            Assert.False(player.zombieGameStartedOnServer);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheKillersHudCountsKillsAndBabaUntilTheServerEndsTheRound()
        {
            using var world = new World();
            var player = EnterMatch(world, 0, 0, 0, 0, 0, 0, 0, 0, 1);
            var ev = ZombieEvent.Instance;
            var zombie = Zombie("Zombie");
            // The server's death message names the killer's netId; another player's kill does not count here.
            Engine.Call(zombie, "RpcGoToDeath", (int)player.netId + 1);
            Assert.Equal("0", ev.totalZombiesKilledText.text);
            // Ten kills by this player show 10 kills, one baba and the "Rampage!" announcement.
            for (int i = 0; i < 10; i++) Engine.Call(zombie, "RpcGoToDeath", (int)player.netId);
            Assert.Equal("10", ev.totalZombiesKilledText.text);
            Assert.Equal("1", ev.babacollectedText.text);
            Assert.Equal("Rampage!", ev.bloodTextAnnouncer.text);

            // Walking back out through the match entrance, the server ends the round and tells this client.
            Walk(KeyCode.S, () => player.transform.position.z < 10.2f, "the match entrance");
            Assert.False(ev.canFireWeapons);
            // The server's reply to the round's end, called here by name as the client would
            // receive it.
            Engine.Call(player, "RpcZombieGameEnded", 10, "revolver");
            Assert.Equal("0", ev.totalZombiesKilledText.text);
            Assert.Equal("0", ev.babacollectedText.text);
            Assert.False(ev.enteredZombieGame || InGamePermissionManager.Instance.inZombieGame || ev.crosshair.activeSelf);
            Assert.True(ev.enterZombieGameCollider.enabled);
            Assert.False(player.GetComponent<PlayerGunManager>().enabled);
            Assert.True(ev.soundPlayer.isPlaying);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void HitsShowOnTheHealthBarAndDeathSendsThePlayerOutOfTheGame()
        {
            using var world = new World();
            var player = EnterMatch(world, 0, 0, 0, 0, 0, 0, 0, 0, 1);
            var ev = ZombieEvent.Instance;
            var health = player.GetComponent<PlayerHealth>();
            var zombie = Zombie("Zombie").gameObject;

            // A zombie's hit on the server; the health reaches this client through the SyncVar.
            health.ApplyDamage(40, player.transform.position, zombie);
            Engine.Step();
            // 40 damage from 100 leaves 60: the bar shows 0.6, and the low-health overlay stays
            // hidden.
            Assert.Equal(0.6f, ev.healthImage.fillAmount, 3);
            Assert.Equal(0f, ev.healthShowerCanvasGroup.alpha);
            health.ApplyDamage(50, player.transform.position, zombie);
            Engine.Step();
            // 50 more leaves 10: the bar shows 0.1, and the overlay fades in to half.
            Assert.Equal(0.1f, ev.healthImage.fillAmount, 3);
            Assert.Equal(0.5f, ev.healthShowerCanvasGroup.alpha, 3);

            // 15 more takes health below zero, so the player dies and is sent out of the lobby and
            // the match.
            health.ApplyDamage(15, player.transform.position, zombie);
            Assert.False(ev.enteredLobby || ev.enteredZombieGame || ev.canvasObject.activeSelf);
            Assert.Equal(1f, ev.healthImage.fillAmount);
            // The dead player is moved to the event's death position within three seconds.
            World.RunUntil(() => Vector3.Distance(player.transform.position, ev.DeathPosition.transform.position) < 2.5f, 3, "the death position");
            Engine.RunFor(0.5f);
            Assert.True(player.GetComponent<Animator>().GetBool("Dead"));
            Assert.True(InGamePermissionManager.Instance.IsFreezed);
            // The freeze ends within nine more seconds, and the character controller is enabled
            // again.
            Engine.RunFor(9f);
            Assert.False(InGamePermissionManager.Instance.IsFreezed);
            Assert.True(player.GetComponent<CharacterController>().enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

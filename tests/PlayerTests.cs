/*
 * Tests the local player's movement modes and features in the game scene. These cover skating
 * switched by X or the HUD button and gated by the skate perk, the jetpack's thrust, height cap,
 * fuel and no-jetpack zone, teleports and the states that refuse them, dances gated by perk and
 * preference, and selfies sent or cancelled. Play signs in, sets the server's perk levels and
 * waits until a poll has delivered them. The tests then drive input through Input and UIInput,
 * step the engine clock, and read animator layers, HUD objects and the singletons that hold the
 * player's permissions.
 */
using System;
using Host;
using StarterAssets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Walking and skating, the jetpack, teleports, dances and selfies of the local player in "1-Game".</summary>
    public class PlayerTests
    {
        /// <summary>Signs in, gives the account these perk levels (SetNftParameters order) and waits until the avatar
        /// stands, the overlay has ended and the poll has brought the levels.</summary>
        static PlayerMovments Play(World world, params int[] perks)
        {
            var player = world.StartSession(tutorialPassed: true);
            // Set after the session starts, so only the server's poll can bring them in. The
            // "Level : 1" text in the wait marks that poll.
            world.Server.SetPerkLevels(World.Email, perks);
            World.RunUntil(() => player.avatarLoaded && Loadinger.Instance == null &&
                ReferenceManager.Instance.LEVEL.text == "Level : 1", 12, "the avatar, the end of the overlay and the first poll");
            return player;
        }

        /// <summary>
        /// The avatar model under the player's geometry, which skating raises.
        /// </summary>
        static Transform AvatarRoot(PlayerMovments player) => player.geometry.Find("Avatar");

        [Fact]
        public void XAndTheSkateButtonSwitchBetweenWalkingAndSkating()
        {
            using var world = new World();
            // Only the eighth level is set, which is the skating perk.
            var player = Play(world, 0, 0, 0, 0, 0, 0, 0, 1);
            var animator = player._animator;
            var modifier = player.GetComponent<ControllerModifier>();
            var skateButton = ReferenceManager.Instance.skateUiButtonObject;
            Assert.True(skateButton.GetComponent<Button>().interactable);

            Input.TapKey(KeyCode.X);
            Engine.RunFor(0.2f);
            Assert.Equal(ControlType.Skate, modifier.CurrentControlType());
            // Layer 0 is walking and layer 2 skating. Each mode gives its layer full weight and
            // the other none.
            Assert.Equal((0f, 1f), (animator.GetLayerWeight(0), animator.GetLayerWeight(2)));
            // Skating lifts the avatar 0.12 above its walking height.
            Assert.Equal(new Vector3(0, 0.12f, 0), AvatarRoot(player).localPosition);
            Assert.Equal(30f, player.GetComponent<CharacterController>().slopeLimit);
            // Each skate is attached to its foot's toe bone.
            Assert.Equal("LeftToe_End", modifier.leftSkateObject.transform.parent.name);
            Assert.Equal("RightToe_End", modifier.rightSkateObject.transform.parent.name);
            Input.PressKey(KeyCode.W);
            Engine.RunFor(0.3f);
            // The state goes from Skate Low shortly after pushing to Skate Normal after about a
            // second. The check after release runs before another frame.
            Assert.True(animator.GetCurrentAnimatorStateInfo(2).IsName("Skate Low"));
            Engine.RunFor(1f);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(animator.GetCurrentAnimatorStateInfo(2).IsName("Skate Normal"));
            Assert.True(player.transform.position.z > 5f, "skated to " + player.transform.position);

            // The skate button walks again; X skates again and a poll without the skate perk ends it.
            Assert.True(UIInput.Click(skateButton));
            Engine.RunFor(0.2f);
            Assert.Equal((1f, 0f), (animator.GetLayerWeight(0), animator.GetLayerWeight(2)));
            // A destroyed skate compares as false.
            Assert.False(modifier.leftSkateObject);
            Assert.Equal(Vector3.zero, AvatarRoot(player).localPosition);
            Input.TapKey(KeyCode.X);
            Engine.RunFor(0.2f);
            Assert.Equal(ControlType.Skate, modifier.CurrentControlType());
            // With no levels the account loses the perk, and the next poll, within 12 s, drops the
            // player back to walking.
            world.Server.SetPerkLevels(World.Email);
            World.RunUntil(() => modifier.CurrentControlType() == ControlType.Walking, 12, "the perk's loss to end skating");
            Engine.RunFor(0.2f);
            Assert.Equal(1f, animator.GetLayerWeight(0));
            Assert.False(skateButton.GetComponent<Button>().interactable);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ANewAccountCannotSkate()
        {
            using var world = new World();
            // With no perk levels, neither X nor the button starts skating.
            var player = Play(world);
            Input.TapKey(KeyCode.X);
            Engine.RunFor(0.2f);
            Assert.False(ReferenceManager.Instance.skateUiButtonObject.GetComponent<Button>().interactable);
            UIInput.Click(ReferenceManager.Instance.skateUiButtonObject);
            Engine.RunFor(0.2f);
            Assert.Equal(ControlType.Walking, player.GetComponent<ControllerModifier>().CurrentControlType());
            Assert.Equal(0f, player._animator.GetLayerWeight(2));
            Assert.False(player.GetComponent<ControllerModifier>().leftSkateObject);
        }

        [Fact]
        public void TheJetpackFliesWithinItsFuelAndHeightAndComesOffByRequestOrInANoJetpackZone()
        {
            using var world = new World();
            var player = Play(world);
            var refs = ReferenceManager.Instance;

            // The perk menu's toggle asks for jetpack 0; its flight values are the ones the sign-in sent.
            player.SetJetPackOnCharacter(0);
            World.RunUntil(() => player.currentJetPack != null, 2, "the jetpack");
            var jetPack = player.currentJetPack;
            Assert.Equal("JetPack 0(Clone)", jetPack.name);
            Assert.Same(player.spineTransform, jetPack.transform.parent);
            // The jetpack hangs on the spine, 0.2 behind it.
            Assert.Equal(new Vector3(0, 0, -0.2f), jetPack.transform.localPosition);
            Assert.True(refs.jetpackUiHud.activeSelf);
            // Layer 4 takes over the animation while a jetpack is worn.
            Assert.Equal(1f, player._animator.GetLayerWeight(4));

            Input.PressKey(KeyCode.Space);
            // Stepping at 120 frames per second checks that thrust is applied per second. After
            // 0.5 s the vertical speed is acceleration × multiplier × 0.5, compared at 0 decimal
            // places.
            Engine.RunFor(0.5f, 1f / 120); // thrust is per second at any frame rate
            Assert.Equal(jetPack.jetPackConfig.acceleration * GameConfig.Get().accelerationJetPackController * 0.5f, player._verticalVelocity, 0);
            Engine.RunFor(1.5f);
            Assert.True(jetPack.jetPackIsOpen);
            Assert.True(jetPack.GetComponentInChildren<ParticleSystem>().isPlaying);
            // After 2 s of thrust the height is held at 30, which shows as 0.15 on the height
            // slider.
            Assert.Equal(30f, player.transform.position.y, 2);
            Assert.Equal(0.15f, refs.heightSlider.value, 2);
            Assert.InRange(refs.fuelSlider.value, 0.05f, 0.14f);
            // Fuel runs out while Space is still held.
            World.RunUntil(() => refs.energyDepleteObject.activeSelf, 6, "the fuel to run out");
            Input.ReleaseKey(KeyCode.Space);
            World.RunUntil(() => player.Grounded, 5, "the landing");
            Assert.False(jetPack.jetPackIsOpen);
            // On the ground the flight time refills to 6.
            World.RunUntil(() => jetPack.tempFlyTime == 6f, 3, "the refill on the ground");
            Assert.False(refs.energyDepleteObject.activeSelf);

            // -1 takes the jetpack off and returns the animation to the walking layer.
            player.SetJetPackOnCharacter(-1);
            Engine.RunFor(0.2f);
            Assert.True(player.currentJetPack == null);
            Assert.False(refs.jetpackUiHud.activeSelf);
            Assert.Equal(1f, player._animator.GetLayerWeight(0));

            // Walking into the zone takes a fitted jetpack off and blocks it until the player leaves.
            player.SetJetPackOnCharacter(1);
            World.RunUntil(() => player.currentJetPack != null, 2, "the second jetpack");
            // Walking west from the spawn point leads through the no-jetpack zone and out again.
            Input.PressKey(KeyCode.A);
            World.RunUntil(() => player.currentJetPack == null, 20, "the zone to take the jetpack off");
            Assert.True(refs.jetPackDisabled.activeSelf);
            Assert.True(InGamePermissionManager.Instance.jetPackBlock);
            // The block lifts once the player walks out on the far side.
            World.RunUntil(() => !InGamePermissionManager.Instance.jetPackBlock, 8, "leaving the zone");
            Input.ReleaseKey(KeyCode.A);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ATeleportShowsTheOverlayAndLandsThePlayerWithItsControlsBack()
        {
            using var world = new World();
            var player = Play(world);
            var permissions = InGamePermissionManager.Instance;
            // Blocking states are set first, to show that the teleport hands every control back.
            permissions.SetPlayerFreez(true);
            permissions.MenuIsOpen = true;
            permissions.canMove = permissions.canJump = false;

            var target = new Vector3(60, 0, 80);
            PlayerFeaturesManager.Instance.TeleportToLand(target);
            World.RunUntil(() => Loadinger.Instance != null, 1, "the overlay");
            Assert.Equal("Teleporting ...", Loadinger.Instance.loadingText.text);
            World.RunUntil(() => Loadinger.Instance == null, 5, "the overlay to fade");
            Vector3 landed = player.transform.position;
            // Only the horizontal distance is checked, allowing 2 m, because the landing height
            // depends on the ground.
            Assert.True(new Vector2(landed.x - target.x, landed.z - target.z).magnitude <= 2f, "landed at " + landed);
            // A point 10 m west turns the player to a yaw of 270.
            PlayerFeaturesManager.Instance.LookAtPosWithDelay(landed + new Vector3(-10, 0, 0), 0.5f);
            Engine.RunFor(0.6f);
            Assert.Equal(270f, player.transform.eulerAngles.y, 1);
            Assert.True(player.GetComponent<CharacterController>().enabled);
            Assert.False(permissions.IsFreezed || permissions.MenuIsOpen || !permissions.canMove || !permissions.canJump);
            Input.PressKey(KeyCode.W);
            Engine.RunFor(0.5f);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(Vector3.Distance(player.transform.position, landed) > 0.3f);

            // A land's game sends the player to its exact point, facing its way.
            PlayerFeaturesManager.Instance.TeleportToPosForLandGame(new Vector3(-20, 0, 10), new Vector3(0, 90, 0), null);
            Engine.RunFor(0.2f);
            Assert.Equal(new Vector3(-20, 0, 10), player.transform.position);
            Assert.Equal(90f, player.transform.eulerAngles.y, 1);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TeleportIsRefusedWhileSkatingAMatchInABalloonOrInTheZombieLobby()
        {
            using var world = new World();
            var player = Play(world);
            var features = PlayerFeaturesManager.Instance;
            var refs = ReferenceManager.Instance;
            // The skate park and the zombie event belong to their own areas; here they only hold the states read.
            Engine.Compose(() =>
            {
                refs.skateLeftText = Compose.Text("Skate Left", Scenes.GameHud);
                refs.skateLapText = Compose.Text("Skate Lap", Scenes.GameHud);
                refs.skateUIObject = Compose.Ui("Skate UI", Scenes.GameHud);
                var park = Compose.Object("Skate Park");
                park.Add<SkatePark>(("musicPlayer", park.Add<AudioSource>()), ("blockPlayerObject", Compose.Object("Block", park)),
                    ("activeSkateCollider", park.Add<BoxCollider>()), ("startSkatePlacer", Compose.Object("Start", park).Add<SkatePlacer>()),
                    ("endSkatePlacer", Compose.Object("End", park).Add<SkatePlacer>())).enabled = false;
                Compose.Object("Zombie Event").Add<ZombieEvent>().enabled = false;
            });

            // Each refusing state is set only for its own call and cleared before the next, so
            // each call tests one reason.
            SkatePark.Instance.matchStarted = true;
            features.TeleportToPosition(new Vector3(50, 0, 50));
            features.TeleportToLand(new Vector3(50, 0, 50));
            SkatePark.Instance.matchStarted = false;
            InGamePermissionManager.Instance.inBloon = true;
            features.TeleportToPosition(new Vector3(50, 0, 50));
            InGamePermissionManager.Instance.inBloon = false;
            // The singleton is pointed at the event built above.
            ZombieEvent.Instance = UnityEngine.Object.FindObjectOfType<ZombieEvent>();
            ZombieEvent.Instance.enteredLobby = true;
            features.TeleportToPosition(new Vector3(50, 0, 50));
            Engine.RunFor(3f);
            // The player never left the origin and no teleport overlay appeared.
            Assert.Equal(Vector3.zero, player.transform.position);
            Assert.Null(Loadinger.Instance);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DancesPlayAndThePerkDancesNeedTheirPerkAndAllowFlag()
        {
            using var world = new World();
            PlayerPrefs.SetInt("AllowGangamStyleNft", 1); // switched off in the perk menu earlier
            // The fifth and sixth levels are set. Of these, Gangnam Style needs its perk, and the
            // test expects Macarena to be refused for lack of a perk.
            var player = Play(world, 0, 0, 0, 0, 1, 1);
            var dances = Scenes.GameHud.Find("Dances").gameObject;
            // Opens the dance panel if it is closed, clicks the named dance and returns the
            // animator's Dance value.
            int Dance(string button)
            {
                if (!dances.activeSelf) UIInput.Click(Scenes.GameHud.Find("Dance/Dance Button").gameObject);
                Engine.RunFor(0.1f);
                Assert.True(UIInput.Click(dances.transform.Find(button).gameObject));
                Engine.RunFor(0.1f);
                return player._animator.GetInteger("Dance");
            }

            Assert.Equal(2, Dance("Dance"));
            Assert.Equal(4, Dance("Break Dance"));
            // Starting a dance closes the panel.
            Assert.False(dances.activeSelf);
            // A refused dance leaves the previous value, 4.
            Assert.Equal(4, Dance("Macarena"));      // no perk
            Assert.Equal(4, Dance("Gangnam Style")); // perk switched off
            Input.PressKey(KeyCode.W);
            Engine.RunFor(0.2f);
            Input.ReleaseKey(KeyCode.W);
            // Walking ends the dance and resets the value to 0.
            Assert.Equal(0, player._animator.GetInteger("Dance"));
        }

        [Fact]
        public void ASelfieIsTakenShownAndSentOrCancelled()
        {
            using var world = new World();
            var player = Play(world);
            var refs = ReferenceManager.Instance;
            var permissions = InGamePermissionManager.Instance;
            void TakeSelfie()
            {
                Input.PressKey(KeyCode.Mouse1);
                Engine.RunFor(0.6f);
                Assert.True(player.aimCamera.gameObject.activeSelf);
                Assert.NotNull(player.playerLeftHand.Find("Phone(Clone)"));
                Input.ReleaseKey(KeyCode.Mouse1);
                Engine.Step();
                Assert.True(refs.selfiImage.gameObject.activeSelf);
                Assert.True(permissions.IsFreezed);
                Engine.RunFor(1f); // the player looks at the shot
            }

            // Shots are not taken during the first 5 s after the level loads.
            World.RunUntil(() => Time.timeSinceLevelLoad > 5, 5, "the shots' start delay");
            TakeSelfie();
            // The shot is 1600 by 900, and the server receives it at that same size.
            Assert.Equal((1600, 900), (refs.selfiImage.texture.width, refs.selfiImage.texture.height));
            Assert.True(refs.selfiSound.isPlaying);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // OK sends the shot, with a spinner and a message showing in place of the button until
            // the upload ends.
            Assert.True(UIInput.Click(refs.okkey));
            Assert.True(refs.spiner.activeSelf && refs.msg.activeSelf && !refs.okkey.activeSelf);
            World.RunUntil(() => !refs.selfiImage.gameObject.activeSelf, 5, "the upload");
            var sent = new Texture2D(2, 2);
            // The server keeps the shot as base64. Decoding it and loading it as an image proves a
            // valid picture was sent.
            Assert.True(sent.LoadImage(Convert.FromBase64String(world.Server.Selfie(World.Email))));
            Assert.Equal((1600, 900), (sent.width, sent.height));
            Assert.True(!permissions.IsFreezed && refs.okkey.activeSelf && !refs.spiner.activeSelf);
            Engine.RunFor(1f);
            // The phone is put away about a second after the upload.
            Assert.Null(player.playerLeftHand.Find("Phone(Clone)"));

            TakeSelfie();
            // Cancel closes the shot without sending it and locks the cursor again.
            Assert.True(UIInput.Click(refs.cancelkey));
            Assert.False(refs.selfiImage.gameObject.activeSelf);
            Assert.False(permissions.IsFreezed || permissions.inAction);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

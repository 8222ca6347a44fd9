/*
 * Drives whole game sessions through World and Engine, pressing keys with Input and clicking named
 * objects with UIInput, then asserts on shared singletons such as InGamePermissionManager,
 * ReferenceManager, gamemanager and ChatManager. Play and StartTutorial bring a session to a known
 * starting point, and Tap, Click, Find and Task are the input and lookup helpers every fact
 * reuses. Each fact owns its World through a using block. Several facts save PlayerPrefs and call
 * world.Restart to check what survives a new run. Most facts end by asserting
 * Engine.ExceptionCount is zero, so an exception raised anywhere during the run fails them.
 */
using System.Linq;
using Host;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>Chat, settings, tutorial, menu and map, account deletion and disconnect, cheat codes, music and sounds.</summary>
    public class SessionFeaturesTests
    {
        /// <summary>A passed-tutorial session once the avatar has loaded, the overlay has ended and voice has logged in.</summary>
        static PlayerMovments Play(World world)
        {
            // tutorialPassed true starts the session past the first-run tutorial, so no tutorial
            // stage gates the menu or chat.
            var player = world.StartSession(tutorialPassed: true);
            // All three must hold before returning: the avatar is loaded, the Loadinger overlay is
            // gone (its Instance is null), and voice has logged in. The chat facts need the last
            // one, since both sent and received messages go through the voice manager.
            World.RunUntil(() => player.avatarLoaded && Loadinger.Instance == null && VivoxVoiceManager.Instance.LoggedIn, 12, "the session");
            return player;
        }

        static void Tap(params KeyCode[] keys)
        {
            // The engine is stepped twice after each tap, so consecutive keys land in separate
            // frames and a sequence such as the cheat code is seen key by key rather than all in
            // one frame.
            foreach (var key in keys) { Input.TapKey(key); Engine.Step(); Engine.Step(); }
        }

        /// <summary>
        /// Unlike GameObject.Find, FindObjectsOfType with true also returns inactive objects, so
        /// this reaches things like Mask 4 or the Settings panel while hidden. First throws if no
        /// object has the name.
        /// </summary>
        static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;
        /// <summary>
        /// GameObject.Find only sees active objects, so clicking something hidden fails the
        /// assertion, whose message names the object.
        /// </summary>
        static void Click(string name) => Assert.True(UIInput.Click(GameObject.Find(name)), "click " + name);

        /// <summary>
        /// The rows' container is reached as the parent of ChatManager's private row template, so
        /// its childCount includes that template: an untouched chat has two children (see
        /// EmptyChatTextIsNotSent), and the first message makes three.
        /// </summary>
        static Transform ChatRows => Compose.Get<GameObject>(ChatManager.Instance, "sampleChatObject").transform.parent;
        static TMP_InputField ChatInput => Compose.Get<TMP_InputField>(ChatManager.Instance, "_inputField");

        [Fact]
        public void ChatSendsTextAndEmojiThroughVoiceAndShowsRows()
        {
            using var world = new World();
            var player = Play(world);
            // The sender's own picture is 8 pixels wide and the other player's (id 77) is 6, so
            // the width checked later tells which picture a row loaded.
            world.Server.PutAsset("profiles/" + PlayerData.Get().id + ".png", new Texture2D(8, 4).EncodeToPNG());
            world.Server.PutAsset("profiles/77.png", new Texture2D(6, 6).EncodeToPNG());
            var permissions = InGamePermissionManager.Instance;

            // Opening chat must set both permission flags and disable PlayerInput, so typed
            // letters do not move the avatar.
            Tap(KeyCode.C);
            Assert.True(permissions.ChatIsOpen && permissions.Chatting);
            Assert.False(player.GetComponent<UnityEngine.InputSystem.PlayerInput>().enabled);
            // The text carries markup on purpose: the row must wrap it in noparse so the tags show
            // literally instead of being rendered.
            UIInput.Type(ChatInput, "hi <b>all</b>");
            Tap(KeyCode.Return);
            Assert.Equal("", ChatInput.text);
            // Two existing children plus the new row make three, so the new row is child 2.
            World.RunUntil(() => ChatRows.childCount == 3, 2, "the chat row");
            var row = ChatRows.GetChild(2).GetComponent<ChatObject>();
            Assert.Equal("<color=#00BEEF><noparse>Walker Smith</noparse>:</color><noparse>hi <b>all</b></noparse>", row.ChatText.text);
            // The background marks the local player's own message.
            Assert.True(row.myChatBackground.activeSelf);
            World.RunUntil(() => row.ProfileImage.sprite != null, 3, "the sender's picture");
            Assert.Equal(8, row.ProfileImage.sprite.texture.width);
            // The bubble over the avatar shows the raw text, without the name prefix or noparse
            // wrapping.
            World.RunUntil(() => Find("Chat Bubble(Clone)").GetComponent<LivelyChatBubbles.ChatBubble>().messageText.text == "hi <b>all</b>", 2, "the bubble");

            // The emoji pack's buttons come from ChatData; inside the 2 s cooldown a send is dropped.
            Click("Emoji");
            Click("Emoji Icon(Clone)");
            // Half a second after the first emoji click the count is still 3, so that send
            // produced no row.
            Engine.RunFor(0.5f);
            Assert.Equal(3, ChatRows.childCount);
            // This brings the wait to 2 s in all, so the second click is accepted and adds row 4.
            Engine.RunFor(1.5f);
            Click("Emoji Icon(Clone)");
            World.RunUntil(() => ChatRows.childCount == 4, 2, "the emoji row");
            Assert.NotNull(ChatRows.GetChild(3).Find("Emoji/Smile Emoji(Clone)"));
            // Besides the copy inside the row, an active Smile Emoji instance is found in the
            // scene by name.
            Assert.NotNull(GameObject.Find("Smile Emoji(Clone)"));

            // Another player's messages: one row each, the oldest removed above 30 children.
            for (int i = 0; i < 30; i++)
            {
                // Id 77 matches the 6x6 picture put on the server earlier.
                VivoxVoiceManager.Instance.SendTextMessage("m" + i, "Other", "77");
                Engine.Step();
            }
            Engine.RunFor(1f);
            // Before the loop there are 4 children; 30 more would make 34, and the cap trims back
            // to 30. The two initial children stay at indexes 0 and 1, while the four oldest rows
            // (the text, the emoji, m0 and m1) are removed, so index 2 holds m2 and index 29 holds
            // m29.
            Assert.Equal(30, ChatRows.childCount);
            Assert.EndsWith("<noparse>m29</noparse>", ChatRows.GetChild(29).GetComponent<ChatObject>().ChatText.text);
            Assert.EndsWith("<noparse>m2</noparse>", ChatRows.GetChild(2).GetComponent<ChatObject>().ChatText.text);

            Click("Close Chat");
            Assert.False(permissions.ChatIsOpen || permissions.Chatting);
            // Closing chat must give movement input back.
            Assert.True(player.GetComponent<UnityEngine.InputSystem.PlayerInput>().enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SettingsShowApplySaveAndComeBackAfterARestart()
        {
            using var world = new World();
            var player = Play(world);
            Tap(KeyCode.M);
            // M opens the settings menu, and the panel's sliders start from the defaults checked
            // below (0.5, 2, 0.5).
            var panel = Find("Settings").GetComponent<setCurrentSetting>();
            Assert.Equal(0.5f, panel.drawDestance.value);
            Assert.Equal(2f, panel.Quality.value);
            Assert.Equal(0.5f, panel.musicVolume.value);

            panel.drawDestance.value = 0.8f;
            panel.Quality.value = 0;
            panel.musicVolume.value = 0.2f;
            panel.soundVolume.value = 0.3f;
            panel.voiceVolume.value = 0.4f;
            // Option 2 of the weather dropdown is what PlayerPrefs later stores as timeChangeType
            // 2 and what gives skyTime 0.85.
            Assert.True(UIInput.Choose(panel.weatherTypeDp, 2));
            Assert.True(UIInput.Click(panel.muteSounds));
            // A tenth of a second lets the handlers apply the new values before Applied checks
            // them.
            Engine.RunFor(0.1f);
            // The same checks run before and after the restart, showing the effects come back from
            // saved preferences and not only from the sliders.
            void Applied()
            {
                Assert.Equal(0.2f, GameObject.Find("City Music").GetComponent<AudioSource>().volume, 3);
                Assert.Equal(0.3f, ReferenceManager.Instance.RP.GetComponent<AudioSource>().volume, 3);
                // The mute toggle silences everything through AudioListener.volume, independently
                // of the separate music and sound volumes.
                Assert.Equal(0f, AudioListener.volume);
                // A draw distance of 0.8 is expected to give a far clip plane of 800 on the follow
                // camera.
                Assert.Equal(800f, ReferenceManager.Instance.playerMovments.followCamera.m_Lens.FarClipPlane, 1);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                // Quality 0 gives quality level 0 and turns the camera's bloom off.
                Assert.False(Camera.main.GetComponent<Kino.Bloom>().enabled);
                Assert.False(GameObject.Find("Sun"));
                Assert.Equal(0.85f, Object.FindObjectOfType<Funly.SkyStudio.TimeOfDayController>().skyTime);
            }
            Applied();
            // Voice volume is only checked here, not after the restart, so Applied leaves it out.
            Assert.Equal(0.4f, VivoxVoiceManager.Instance.Volume, 3);

            Click("Close Menu");
            Engine.Step();
            // Closing the menu destroys the menu clone; the preferences are checked as written
            // when it closed.
            Assert.False(GameObject.Find("Setting Menu(Clone)"));
            Assert.Equal(0.2f, PlayerPrefs.GetFloat("musicVolume"), 3);
            Assert.Equal(2, PlayerPrefs.GetInt("timeChangeType"));

            // A restart: the run starts again from the saved preferences.
            PlayerPrefs.Save();
            world.Restart();
            player = world.StartSession(tutorialPassed: true);
            // After a restart only the avatar is awaited; the extra half second lets the saved
            // settings be applied before the checks.
            World.RunUntil(() => player.avatarLoaded, 5, "the avatar");
            Engine.RunFor(0.5f);
            Applied();
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>A first session up to the running tutorial (the how-to-play video skipped with Escape).</summary>
        static TutorialManager StartTutorial(World world)
        {
            // No tutorialPassed argument, so this is a first session that shows the how-to-play
            // video and then the tutorial.
            world.StartSession();
            World.RunUntil(() => ReferenceManager.Instance.HowToPlayVideoObject && ReferenceManager.Instance.HowToPlayVideoObject.activeSelf, 12, "the video");
            // The video has been playing for 1.5 s when Escape is tapped to skip it.
            Engine.RunFor(1.5f);
            Input.TapKey(KeyCode.Escape);
            // TutorialCountinuing must be true, not just the manager present, before stages are
            // counted.
            World.RunUntil(() => TutorialManager.Instance != null && TutorialManager.Instance.TutorialCountinuing, 2, "the tutorial");
            return TutorialManager.Instance;
        }

        [Fact]
        public void TutorialStagesAdvanceOnThePlayersActions()
        {
            using var world = new World();
            var tutorial = StartTutorial(world);
            // Each stage waits up to 8 for tutorialCounter to reach exactly n.
            void Stage(int n, string what) => World.RunUntil(() => tutorial.tutorialCounter == n, 8, what);

            Stage(1, "the welcome");
            Tap(KeyCode.M);
            Assert.False(InGamePermissionManager.Instance.MenuIsOpen); // not before stage 4
            // A non-zero mouse axis counts as looking around; it is reset so it does not keep
            // turning the camera later.
            Input.SetAxis("Mouse X", 3);
            Stage(2, "looking around");
            Input.SetAxis("Mouse X", 0);
            Input.PressKey(KeyCode.W);
            Stage(3, "moving");
            // Shift held with W for half a second is the run, and the Space tap after releasing is
            // the jump; both are needed to reach stage 4.
            Input.PressKey(KeyCode.LeftShift);
            Engine.RunFor(0.5f);
            Input.ReleaseKey(KeyCode.LeftShift);
            Input.ReleaseKey(KeyCode.W);
            Input.TapKey(KeyCode.Space);
            Stage(4, "running and jumping");

            // From stage 4 the same M key that was ignored earlier opens the menu.
            Tap(KeyCode.M);
            Stage(5, "the menu");
            Engine.Step();
            Assert.True(GameObject.Find("Place Blink").GetComponent<Animator>().enabled);
            Assert.True(GameObject.Find("Mask 0").activeSelf);
            // Mask 4 is inactive, so Find, not GameObject.Find, is needed to read it.
            Assert.False(Find("Mask 4").activeSelf);
            Click("Teleport 4");
            // The counter is expected to go straight from 5 to 7 after the teleport.
            Stage(7, "the teleport to the park");
            // The overlay must fade before M is tapped again.
            World.RunUntil(() => !GameObject.Find("Teleport Loading(Clone)"), 3, "the teleport's overlay to fade");
            Tap(KeyCode.M);
            Stage(8, "the menu again");
            // At stage 8 the earlier place, Teleport 3, is locked so only the intended destination
            // can be picked.
            Assert.False(GameObject.Find("Teleport 3").GetComponent<UnityEngine.UI.Button>().interactable);
            Click("Teleport 6");
            Stage(9, "the second park");
            // Reaching stage 9 writes the player's TutorialPassed2 key as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("Walker SmithTutorialPassed2"));
            World.RunUntil(() => !tutorial.TutorialCountinuing, 6, "the end");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SkipEndsTheTutorialForGood()
        {
            using var world = new World();
            var tutorial = StartTutorial(world);
            Click("Skip");
            Engine.Step();
            // Skip deactivates the tutorial object at once and writes the same passed key as
            // finishing it.
            Assert.False(tutorial.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("Walker SmithTutorialPassed2"));

            PlayerPrefs.Save();
            world.Restart();
            world.StartSession();
            World.RunUntil(() => Loadinger.Instance == null, 12, "the session");
            Engine.RunFor(2f);
            // On the new run the saved key keeps the tutorial inactive and the how-to-play video
            // object absent.
            Assert.False(TutorialManager.Instance.gameObject.activeSelf);
            Assert.False(ReferenceManager.Instance.HowToPlayVideoObject);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        static void Teleported(PlayerMovments player, Vector3 to)
        {
            // Arrival means within 2.5 units of the target and the teleport overlay gone, within a
            // limit of 5.
            World.RunUntil(() => Vector3.Distance(player.transform.position, to) < 2.5f && !GameObject.Find("Teleport Loading(Clone)"), 5, "the teleport to " + to);
        }

        [Fact]
        public void MenuAndMapShowPathsAndTeleport()
        {
            using var world = new World();
            var player = Play(world);
            var permissions = InGamePermissionManager.Instance;
            var refs = ReferenceManager.Instance;

            Tap(KeyCode.M);
            // The open menu also freezes the player and is tracked as the current popup, with the
            // M hint hidden.
            Assert.True(permissions.MenuIsOpen && permissions.IsFreezed);
            Assert.Equal("Setting Menu(Clone)", gamemanager.Instance.curentOpenPopup.name);
            Assert.False(gamemanager.Instance.MforMenu.activeSelf);
            Click("Place 1");
            // Choosing a place only sets the navigation target; it does not move the player.
            Assert.Equal(GameObject.Find("Mall").transform, gamemanager.Instance.navmesh.destination);
            Click("Teleport 1");
            Assert.False(permissions.MenuIsOpen || permissions.IsFreezed);
            // The player arrives at the Mall's first child, not at the Mall's own position.
            Teleported(player, GameObject.Find("Mall").transform.GetChild(0).position);
            Tap(KeyCode.M);
            Click("Close Menu");
            Engine.Step();
            Assert.False(GameObject.Find("Setting Menu(Clone)"));
            Assert.False(permissions.MenuIsOpen);

            // The map: a prefix lists up to eight land ids with their markers; a chosen suggestion is exact.
            world.Server.PutAsset("lands/a12.jpg", new Texture2D(16, 9).EncodeToPNG());
            Click("Open Map");
            Engine.Step();
            Assert.True(permissions.mapIsOpen);
            // The uppercase prefix matches lowercase land ids, and at most eight suggestions are
            // shown.
            UIInput.Type(refs.searchMapFiled, "A1");
            Engine.RunFor(0.1f);
            Assert.Equal(8, refs.showTextSampleLands.Count(s => s.activeSelf));
            Assert.Equal("a12", refs.showTextSampleLands[2].GetComponentInChildren<TMP_Text>().text);
            // Suggestion 2 reads a12 and marker 7 sits on a17, so suggestions and markers keep the
            // same order.
            Assert.Equal(GameObject.Find("a17").transform.position, refs.mapSelectedShowObjects[7].transform.position);
            Click("Suggestion 2");
            Engine.RunFor(0.1f);
            Assert.Equal("a12", refs.searchMapFiled.text);
            // Choosing a suggestion replaces the prefix with the exact id, which leaves a single
            // marker.
            Assert.Single(refs.mapSelectedShowObjects, m => m.activeSelf);
            Assert.Equal(GameObject.Find("a12").transform.position, refs.mapSelectedShowObjects[0].transform.position);
            World.RunUntil(() => refs.selectedMapPointSprite.sprite && refs.selectedMapPointSprite.sprite.texture.width == 16, 3, "the land's image");
            Click("Teleport");
            Engine.Step();
            Assert.False(permissions.mapIsOpen);
            Teleported(player, GameObject.Find("a12").transform.position);

            // A place's id: its own image, then the path to it.
            Click("Open Map");
            UIInput.Type(refs.searchMapFiled, "Nature Park");
            Engine.RunFor(0.1f);
            // A place name uses the sprite from Resources under Places instead of a server image.
            Assert.Same(Resources.Load<Sprite>("Places/Nature Park"), refs.selectedMapPointSprite.sprite);
            Click("Show Path");
            Engine.Step();
            Assert.False(permissions.mapIsOpen);
            // Show Path closes the map and sets the place's own transform as the navigation
            // target.
            Assert.Equal(GameObject.Find("Nature Park").transform, gamemanager.Instance.navmesh.destination);

            // A land's id as the suggestions give it: the path to that land.
            Click("Open Map");
            UIInput.Type(refs.searchMapFiled, "a13");
            Engine.RunFor(0.1f);
            Click("Show Path");
            Engine.Step();
            // For a land the target is the shared pathLand transform, moved to within 8 units of
            // the land, not the land's own transform.
            Assert.Same(refs.pathLand, gamemanager.Instance.navmesh.destination);
            Assert.True(Vector3.Distance(GameObject.Find("a13").transform.position, refs.pathLand.position) < 8);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnUnknownLandIdInTheMapSearchShowsNothing()
        {
            using var world = new World();
            Play(world);
            var refs = ReferenceManager.Instance;
            Click("Open Map");
            UIInput.Type(refs.searchMapFiled, "A1");
            Engine.RunFor(0.1f);
            // The first search fills the lists; the unknown id must clear them again, not leave
            // the earlier results.
            UIInput.Type(refs.searchMapFiled, "Z9");
            Engine.RunFor(0.1f);
            Assert.DoesNotContain(refs.mapSelectedShowObjects, m => m.activeSelf);
            Assert.DoesNotContain(refs.showTextSampleLands, s => s.activeSelf);
            Assert.False(refs.selectedFunctionsObject.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DeletingTheAccountRemovesItAndReturnsToTheLogin()
        {
            using var world = new World();
            Play(world);
            Tap(KeyCode.M);
            Click("Delete Account");
            Click("Confirm Delete");
            World.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.Login, 3, "the login scene");
            // The account is gone on the server, so the login check returns the wrong-credentials
            // message.
            Assert.False(world.Server.HasAccount(World.Email));
            string reply = World.EmailPassCheck(world.Server.BaseUrl);
            Assert.Contains("The email or password is not correct.", reply);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DisconnectClearsTheWorldAndReturnsToTheLogin()
        {
            using var world = new World();
            Play(world);
            Tap(KeyCode.M);
            Click("Disconnect Button");
            World.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.Login, 3, "the login scene");
            // One more step lets objects destroyed by the scene change disappear before they are
            // checked.
            Engine.Step();
            Assert.False(gamemanager.Instance);
            Assert.False(Object.FindObjectOfType<MNetworkManager>(true)); // kept across loads, cleared by the disconnect
            Assert.NotNull(GameObject.Find("Login Canvas"));
        }

        /// <summary>
        /// KeyCode digits are consecutive, so Alpha0 + 3 is Alpha3; each task is Up, Down, then its
        /// digit.
        /// </summary>
        static void Task(int n) => Tap(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Alpha0 + n);

        [Fact]
        public void CheatCodesUnlockAndRunTheirTasks()
        {
            using var world = new World();
            var player = Play(world);
            var refs = ReferenceManager.Instance;
            // The whole unlock sequence shows the cheat panel; tasks only run after this.
            Tap(Scenes.Konami);
            Assert.True(refs.cheatCodeObjects.activeSelf);
            Task(1);
            Assert.True(SceneContent.Get().isEngineer);
            Task(3);
            Assert.True(refs.debugConsole.activeSelf);
            Task(6);
            Assert.True(refs.testerUiObject.activeSelf && refs.extraInfoObject.activeSelf);
            Task(0);
            Assert.False(player.geometry.Find("Avatar").gameObject.activeSelf);
            Task(5);
            Assert.True(InGamePermissionManager.Instance.showAllBuilderPackages);
            // Task 4 goes last because it deletes the tutorial key and requests a quit.
            Task(4);
            Assert.False(PlayerPrefs.HasKey("Walker SmithTutorialPassed2"));
            Assert.True(Engine.QuitRequested);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AWrongCheatKeyResetsTheSequence()
        {
            using var world = new World();
            Play(world);
            // An X after the first eight keys, followed by the rest of the sequence, must not
            // unlock the panel; the full sequence afterwards still does, so the wrong key resets
            // progress instead of blocking it.
            Tap(Scenes.Konami.Take(8).Append(KeyCode.X).Concat(Scenes.Konami.Skip(8)).ToArray());
            Assert.False(ReferenceManager.Instance.cheatCodeObjects.activeSelf);
            Tap(Scenes.Konami);
            Assert.True(ReferenceManager.Instance.cheatCodeObjects.activeSelf);
        }

        [Fact]
        public void MusicFadesBetweenTracksEffectsPlayAndTheIntroPlaysOnce()
        {
            using var world = new World();
            // ShowIntro is forced on, so the HUD stays hidden while the intro plays.
            GameConfig.Get().ShowIntro = true;
            world.StartSession(tutorialPassed: true);
            Engine.Step();
            Assert.False(Scenes.GameHud.gameObject.activeSelf);
            Tap(KeyCode.Space, KeyCode.Space);
            Assert.True(GameObject.Find("Intro Video"));
            // The intro is still shown after two Space taps and ends on the third, which brings
            // the HUD back.
            Tap(KeyCode.Space);
            Assert.True(Scenes.GameHud.gameObject.activeSelf);
            Assert.False(GameObject.Find("Intro Video"));
            World.RunUntil(() => Loadinger.Instance == null, 12, "the session");

            // The city music plays a track through; a check every 10 s starts another when it has ended.
            var city = GameObject.Find("City Music").GetComponent<AudioSource>();
            Assert.True(city.isPlaying && !city.loop);
            Assert.StartsWith("Music/City", city.clip.name);
            // A track is allowed up to 41 to end, and the next one must start within 10.1, just
            // over the check period.
            World.RunUntil(() => !city.isPlaying, 41, "the track's end");
            World.RunUntil(() => city.isPlaying, 10.1f, "the next track");

            // A chosen track fades the music out, swaps the clip and fades it in to the music volume.
            var music = SoundManager.Instance.musicPlayer;
            Click("Chill 1");
            World.RunUntil(() => music.clip != null && music.isPlaying, 2, "the first track");
            // The first track fades in until the volume reaches exactly 1.
            World.RunUntil(() => music.volume == 1f, 2, "the fade in");
            Click("Chill 2");
            Engine.RunFor(0.5f);
            // Half a second after picking Chill 2, the volume is mid-fade and the old clip still
            // plays, so the swap waits for the fade out.
            Assert.InRange(music.volume, 0.3f, 0.7f);
            Assert.Equal("Music/Chill 1", music.clip.name);
            World.RunUntil(() => music.clip.name == "Music/Chill 2" && music.volume == 1f, 2.5f, "the second track");

            // A click effect plays at the effects volume.
            Tap(KeyCode.M);
            var click = GameObject.Find("Setting Menu(Clone)").GetComponent<AudioPlayer>();
            Click("Place 0");
            Assert.True(click.Source.isPlaying);
            // The menu's click source plays at AudioPlayer.AudioVolume.
            Assert.Equal(AudioPlayer.AudioVolume, click.Source.volume);

            // The intro is shown once per clip.
            PlayerPrefs.Save();
            world.Restart();
            GameConfig.Get().ShowIntro = true;
            world.StartSession(tutorialPassed: true);
            Engine.Step();
            // With the saved preferences the intro is not shown again, even though ShowIntro is
            // forced on once more.
            Assert.True(Scenes.GameHud.gameObject.activeSelf);
            Assert.False(GameObject.Find("Intro Video"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void EmptyChatTextIsNotSent()
        {
            using var world = new World();
            Play(world);
            // Return with empty input opens chat; the second Return closes it without adding a
            // row, so the count stays at the two initial children.
            Tap(KeyCode.Return);
            Assert.True(InGamePermissionManager.Instance.Chatting);
            Tap(KeyCode.Return);
            Assert.False(InGamePermissionManager.Instance.Chatting);
            Engine.RunFor(0.5f);
            Assert.Equal(2, ChatRows.childCount);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}

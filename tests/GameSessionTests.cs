/*
 * Tests scene "1-Game" through the World harness. Each test creates a World in a using block, then
 * either starts a signed-in session or loads the scene in the server role. It then advances the
 * engine with World.RunUntil, Engine.RunFor or Engine.RunUntil and asserts on the scene's
 * singletons, such as ReferenceManager, gamemanager, Loadinger, AvatarManager and
 * InGamePermissionManager. Between steps, the server-side state (perk levels, notifications, the
 * clock, account blocks, whether the server runs) is changed through world.Server, and the
 * client's polling is checked through the HUD texts. Most tests end by asserting that
 * Engine.ExceptionCount is still zero.
 */
using Host;
using StarterAssets;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Scene "1-Game" after sign-in, the dedicated server's start, and the player-info polling.</summary>
    public class GameSessionTests
    {
        /// <summary>
        /// Follows the local player from spawn to movement: HUD texts first, then the avatar load,
        /// the overlay and tutorial video, and finally a walk forward.
        /// </summary>
        [Fact]
        public void SignedInPlayerSpawnsWithAvatarAndWalksAfterTheLoadingEnds()
        {
            using var world = new World();
            var player = world.StartSession();

            // Only the first 14 characters, the label itself, are compared, so any server name may
            // follow it.
            Assert.Equal("Server Name : ", ReferenceManager.Instance.ServerName.text.Substring(0, 14));
            Assert.Equal("Version : 1.0", ReferenceManager.Instance.versionName.text);
            Assert.Equal(("0", "0"), (GameObject.Find("GBEX").GetComponent<TMPro.TMP_Text>().text, GameObject.Find("MTVT").GetComponent<TMPro.TMP_Text>().text)); // a new account's balances
            // Right after StartSession returns, the overlay still shows its connecting text; it
            // changes only later.
            Assert.Equal("Connecting To Server....", Loadinger.Instance.loadingText.text);
            Assert.True(player.isLocalPlayer);
            Assert.Equal("Walker Smith", gamemanager.Instance.player_nickname);
            Assert.Equal(PlayerData.Get().id, gamemanager.Instance.player_id);
            // The client connects to the server address held in PlayerData, so the network
            // manager's address must match it exactly.
            Assert.Equal(PlayerData.Get().server, ReferenceManager.Instance.NetworkManager.networkAddress);

            // The wait has a limit of 5, and the label "the avatar" names what timed out if it
            // fails.
            World.RunUntil(() => player.avatarLoaded, 5, "the avatar");
            // The loaded model is placed under the player's geometry transform, which is why the
            // armature path resolves from there.
            Assert.NotNull(player.geometry.Find("Avatar/Armature/Hips"));
            Assert.True(InGamePermissionManager.Instance.AvatarLoaded);
            Assert.False(gamemanager.Instance.AvatarLodingMSG.activeSelf);
            Assert.True(ReferenceManager.Instance.ajaxObject.activeSelf);

            // The overlay fades out and is destroyed; a player who has not passed the tutorial gets the video first.
            World.RunUntil(() => Loadinger.Instance == null, 6, "the loading overlay to end");
            // The extra 1.5 after the overlay is gone gives the how-to-play video time to be shown
            // before it is checked.
            Engine.RunFor(1.5f);
            Assert.True(ReferenceManager.Instance.HowToPlayVideoObject.activeSelf);
            Assert.True(InGamePermissionManager.Instance.IsFreezed);
            // Escape dismisses the video; the next wait covers the tutorial taking over, after
            // which input is no longer frozen.
            Input.TapKey(KeyCode.Escape);
            World.RunUntil(() => TutorialManager.Instance != null && TutorialManager.Instance.TutorialCountinuing, 2, "the tutorial");
            Assert.False(InGamePermissionManager.Instance.IsFreezed);
            // Assert.False on a UnityEngine.Object uses Unity's bool conversion, which is false
            // once the object is destroyed, so this checks that the video object was destroyed,
            // not just hidden.
            Assert.False(ReferenceManager.Instance.HowToPlayVideoObject);
            Assert.Equal("Walker Smith", Compose.Get<TMPro.TMP_Text>(TutorialManager.Instance, "UserNameText").text);

            // Holding W for one second must move the player more than one unit along +z; on
            // failure, the message prints the full displacement vector.
            Vector3 start = player.transform.position;
            Input.PressKey(KeyCode.W);
            Engine.RunFor(1f);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(player.transform.position.z > start.z + 1f, "walked " + (player.transform.position - start));
            Assert.True(player.Grounded);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    
        [Fact]
        public void ServerRoleRunsTheServerBranch()
        {
            using var world = new World();
            // The role must be set before LoadSceneNow, because the scene chooses its branch when
            // it starts.
            GameConfig.Get().buildGameType = BuildGameType.Server; // what the host's --server flag sets
            Engine.LoadSceneNow(Scenes.Game);
            Engine.RunFor(1f);

            // The server branch raises Application.targetFrameRate to 800.
            Assert.Equal(800, Application.targetFrameRate);
            Assert.True(Mirror.NetworkServer.active);
            Assert.False(Mirror.NetworkClient.active);
            Assert.False(Scenes.GameHud.gameObject.activeSelf);
            // GameObject.Find only returns active objects, so a false result means Sky was removed
            // or deactivated on the server.
            Assert.False(GameObject.Find("Sky"));
            Assert.NotNull(GameObject.Find("SkatePart_0(Clone)"));
            Assert.False(Object.FindObjectOfType<Sections>());
            // Passing true to FindObjectOfType includes inactive objects, so these two lines find
            // existing objects and check that the server deactivated or disabled them.
            Assert.False(Object.FindObjectOfType<ParticleSystem>(true).gameObject.activeSelf);
            Assert.False(Object.FindObjectOfType<Terrain>(true).enabled);
            Assert.True(ReferenceManager.Instance.ballonCity.enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PollingShowsTheAccountsProgressAndTheActivityReward()
        {
            using var world = new World();
            var r = world.StartSession();
            // The two levels set here come back as RunningLevel 2 and JumpingLevel 1 below, which
            // shows the argument order.
            world.Server.SetPerkLevels(World.Email, 2, 1);
            var refs = ReferenceManager.Instance;
            World.RunUntil(() => Loadinger.Instance == null, 10, "the loading overlay to end");

            // The first activity reward goes out with the first poll; a later poll shows it.
            World.RunUntil(() => refs.XP.text == "30", 7, "the reward's XP");
            Assert.Equal("1", refs.RP.text);
            Assert.Equal("Level : 1", refs.LEVEL.text);
            Assert.Equal("30 / 1000", refs.XpProgress.text);
            // 30 of 1000 XP gives a fill of 30 / 1000 = 0.03, compared to 3 decimal places.
            Assert.Equal(0.03f, refs.XPprogressbar.GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
            Assert.Equal("Reward Boost : 0%", refs.RewardBoost.text);
            Assert.Equal(2, SceneContent.Get().RunningLevel);
            Assert.Equal(1, SceneContent.Get().JumpingLevel);

            world.Server.Notify(World.Email, "Welcome to the world");
            World.RunUntil(() => refs.msg_board.activeSelf, 4, "the notification");
            Assert.Equal("Welcome to the world", ajax.Instance.msg_board_msg.text);

            // The next reward is due after its interval; the poll that sees the gain plays the effect.
            // (Half an hour of play in large frames and physics steps.)
            world.Server.AdvanceClock(System.TimeSpan.FromMinutes(31));
            // Setting the physics step to the 0.3 frame step keeps physics at one step per frame
            // while 1830 of game time passes in large frames.
            Time.fixedDeltaTime = 0.3f;
            Assert.True(Engine.RunUntil(() => refs.XP.text == "60", 1830, 0.3f), "the next activity reward");
            // The XP effect's clone is still present right after the poll that saw the gain.
            Assert.NotNull(GameObject.Find("XP Effect(Clone)"));
            Assert.Equal("2", refs.RP.text);
            Assert.Equal(0, Engine.ExceptionCount);

            // Once the server reports the account as blocked, the next poll makes the client
            // request a quit.
            world.Server.BlockAccount(World.Email);
            World.RunUntil(() => Engine.QuitRequested, 4, "a blocked account to quit");
        }

        [Fact]
        public void FailedPollsChangeNothing()
        {
            using var world = new World();
            world.StartSession();
            World.RunUntil(() => ReferenceManager.Instance.LEVEL.text == "Level : 1", 12, "the first poll");
            // With the server stopped, the polls over the next 7 fail; the level text keeps its
            // last value, no quit is requested and no exception escapes.
            world.Server.Stop();
            Engine.RunFor(7f);
            Assert.Equal("Level : 1", ReferenceManager.Instance.LEVEL.text);
            Assert.False(Engine.QuitRequested);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AFailedAvatarLoadIsRetriedUntilTheOverlaysTimeLimit()
        {
            using var world = new World();
            // A link that is not an avatar makes every load attempt fail.
            var player = world.StartSession("not an avatar link");

            // A failure puts the entry back in the queue (seen between the loader's answer and AvatarManager's Update),
            // and the next Update loads it again.
            var avatars = AvatarManager.Instance;
            int requeued = 0;
            // The hook runs before each Update and adds the queue's size; every frame in which the
            // failed entry is back adds at least one, so more than 10 in half a second means the
            // entry is re-queued again and again rather than dropped.
            System.Action seeQueue = () => requeued += avatars.avatarInQueues.Count;
            Engine.BeforeUpdate += seeQueue;
            try { Engine.RunFor(0.5f); }
            finally { Engine.BeforeUpdate -= seeQueue; }
            Assert.True(requeued > 10, "re-queued " + requeued + " times");
            // The local player's entry stays first in LoadingAvatars and keeps isMe set.
            Assert.True(avatars.LoadingAvatars[0].isMe);

            // Without a loaded avatar, the overlay ends only on its own time limit, hence the
            // longer limit of 25.
            World.RunUntil(() => Loadinger.Instance == null, 25, "the loading overlay's time limit");
            Engine.RunFor(1.5f);
            Assert.True(ReferenceManager.Instance.HowToPlayVideoObject.activeSelf);
            Assert.False(player.avatarLoaded);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnotherPlayersAvatarQueuedFirstWaitsForTheLocalOne()
        {
            using var world = new World();
            // Another player is in the world as it opens, so its avatar is queued before the local player's.
            PlayerMovments other = null;
            // Because the handler runs on sceneLoaded, the other player exists before the local
            // session spawns, so its avatar is queued first.
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> join = (scene, mode) =>
            {
                other = Object.Instantiate(ReferenceManager.Instance.NetworkManager.playerPrefab).GetComponent<PlayerMovments>();
                other.avatarUrl = "https://models.readyplayer.me/64f1a2b3c4d5e6f708192a3b.glb";
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += join;
            PlayerMovments player;
            try { player = world.StartSession(); }
            finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= join; }
            World.RunUntil(() => player.avatarLoaded, 5, "the avatar");
            Assert.False(other.avatarLoaded); // the local avatar loads first
            World.RunUntil(() => other.avatarLoaded, 5, "the other player's avatar");
        }
    }
}

using System;
using System.IO;
using System.Net.Http;
using Host;
using StarterAssets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One test's world: a fresh engine with its own PlayerPrefs folder, the game-server stand-in started in-process
    /// on a free loopback port with the game's settings pointed at it, and the host's scenes registered.
    /// </summary>
    public sealed class World : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public GameServer.Server Server { get; }

        public World()
        {
            Server = GameServer.Server.Start(0);
            Restart();
        }

        /// <summary>Starts the game again as a new run of the program would: a fresh engine with the same PlayerPrefs
        /// folder, the same stand-in server.</summary>
        public void Restart()
        {
            Engine.Reset(dataPath);
            GameConfig config = GameConfig.Get();
            config.endPointBaseURL = Server.BaseUrl;
            config.panelBaseURL = Server.BaseUrl + "panel/";
            config.assetBaseURL = Server.BaseUrl + "assets/";
            Host.Scenes.Register();
        }

        public const string Email = "walker@example.com", Password = "Walker123";

        /// <summary>The old login's check of Email and Password over HTTP, the password in the POST body as the game sends it.</summary>
        public static string EmailPassCheck(string baseUrl) =>
            new HttpClient().PostAsync(baseUrl + "index.aspx?action=emailPassCheck&email=" + Email + "&ver=" + GameConfig.Get().UserVersion,
                new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["pass"] = Password })).Result.Content.ReadAsStringAsync().Result;

        /// <summary>Signs an account in over HTTP, fills PlayerData through the login's own parser, and hands over to
        /// "1-Game" through the Loadinger as scene 0 does; returns once the local player has spawned. With
        /// tutorialPassed the account has passed the tutorial before, so the session starts without it. A test may make
        /// the account (World.Email) first, to set it up before its sign-in; beforeSignIn gives the account what it
        /// holds when it signs in (lands, tags).</summary>
        public PlayerMovments StartSession(string avatar = null, bool tutorialPassed = false, Action beforeSignIn = null)
        {
            if (!Server.HasAccount(Email)) Server.CreateAccount(Email, Password, "Walker", "Walker Smith");
            Server.VerifyAccount(Email);
            beforeSignIn?.Invoke();
            string reply = EmailPassCheck(Server.BaseUrl);
            var login = Compose.Object("Login", active: false).Add<LoginManager_New>(("playerData", PlayerData.Get()), ("gameConfig", GameConfig.Get()));
            login.ParsePlayerDetail(reply);
            if (avatar != null) PlayerData.Get().avatar = avatar;
            if (tutorialPassed) PlayerPrefs.SetInt(PlayerData.Get().fullname + "TutorialPassed2", 1);
            SceneContent.Get().playerDetails = reply;
            GameConfig.Get().ServerIp = PlayerData.Get().server;

            Engine.Compose(() =>
            {
                var canvas = Compose.Canvas("Loadinger");
                canvas.gameObject.Add<Loadinger>(("loadingText", Compose.Text("Text", canvas.transform)), ("backImage", Compose.Image("Back", canvas.transform)));
            });
            Engine.Step();
            Loadinger.Instance.Activate();
            RunUntil(() => ReferenceManager.Instance != null && ReferenceManager.Instance.playerMovments != null, 5, "the local player");
            return ReferenceManager.Instance.playerMovments;
        }

        /// <summary>Steps frames until the condition holds, failing the test when it does not within the time.</summary>
        public static void RunUntil(Func<bool> condition, float seconds = 30f, string what = "condition")
        {
            Assert.True(Engine.RunUntil(condition, seconds), "timed out waiting for " + what);
        }

        public void Dispose()
        {
            Server.Stop();
            Engine.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}

using System;
using System.IO;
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
            Engine.Reset(dataPath);
            Server = GameServer.Server.Start(0);
            GameConfig config = GameConfig.Get();
            config.endPointBaseURL = Server.BaseUrl;
            config.panelBaseURL = Server.BaseUrl + "panel/";
            config.assetBaseURL = Server.BaseUrl + "assets/";
            Host.Scenes.Register();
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

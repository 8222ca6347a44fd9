// The start: plays Unity's part. Starts the game-server stand-in on loopback at the port the game's settings
// give, registers the scenes, loads the first one and runs frames in real time until Ctrl-C, standard input
// closing or the game quitting. `--server` starts the dedicated-server role (scene "1-Game" in the server branch);
// `--tower-defence` starts the tower-defence round (scene "TowerDefence").
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool serverRole = args.Contains("--server");
            Engine.Reset();
            GameConfig config = GameConfig.Get();
            if (serverRole) config.buildGameType = BuildGameType.Server;

            GameServer.Server gameServer = StartGameServer(new Uri(config.endPointBaseURL).Port);
            Scenes.Register();
            Engine.LoadSceneNow(serverRole ? Scenes.Game : args.Contains("--tower-defence") ? Scenes.TowerDefence : Scenes.Login);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            if (Console.IsInputRedirected)
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!stop.IsSet && !Engine.QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Engine.Step((float)Math.Max(now - last, 1e-4));
                last = now;
                int frameMs = 1000 / Math.Max(1, Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                stop.Wait(Math.Max(0, frameMs - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
            }
            gameServer?.Stop();
            return 0;
        }

        /// <summary>The game-server stand-in on 127.0.0.1; when another start already serves that port, that one is used.</summary>
        static GameServer.Server StartGameServer(int port)
        {
            try
            {
                var server = GameServer.Server.Start(port);
                Console.WriteLine("Game-server stand-in at " + server.BaseUrl);
                return server;
            }
            catch (System.Net.HttpListenerException)
            {
                Console.WriteLine("Port " + port + " is taken: using the game server already running there.");
                return null;
            }
        }
    }
}

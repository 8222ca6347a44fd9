// Stand-in for the game's HTTP server (not the real server): the console program.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// GameServer [--port N] (default 5780). Prints the base URL and serves until Ctrl-C or until
        /// stdin closes. Stdin is not watched when it is /dev/null (a start in the background with
        /// "&amp;"), which would otherwise end the server at once.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = 5780;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port" && !int.TryParse(args[i + 1], out port))
                {
                    Console.Error.WriteLine("usage: GameServer [--port N]");
                    return 2;
                }

            Server server = Server.Start(port);
            Console.WriteLine(server.BaseUrl);

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
            if (!StdinIsDevNull())
                new Thread(() =>
                {
                    while (Console.In.ReadLine() != null) { }
                    done.Set();
                }) { IsBackground = true }.Start();

            done.Wait();
            server.Stop();
            return 0;
        }

        static bool StdinIsDevNull()
        {
            try { return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null"; }
            catch (Exception) { return false; }
        }
    }
}

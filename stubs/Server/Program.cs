// Stand-in for the app's outside servers (booking web server and GPS tracking server):
// starts the replacement server on loopback and runs until Ctrl+C.
using System;
using System.Threading;

namespace BrinoRen.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 5080;
            string seed = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--seed") seed = args[++i];
            }

            using (var server = ReplacementServer.Start(port, seed))
            {
                server.Log = Console.WriteLine;
                Console.WriteLine($"Listening on {server.BaseAddress} (GPS: {server.BaseAddress}webInterface/Handler.ashx). Ctrl+C stops it.");

                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }
    }
}

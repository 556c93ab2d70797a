// Stand-in for the game's servers: the console entry that starts them on fixed loopback ports
// (arguments: passport, game and chat port) and runs until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public const int PassportPort = 18080, GamePort = 18081, ChatPort = 18082;

        static void Main(string[] args)
        {
            int pp = args.Length > 0 ? int.Parse(args[0]) : PassportPort;
            int gs = args.Length > 1 ? int.Parse(args[1]) : GamePort;
            int chat = args.Length > 2 ? int.Parse(args[2]) : ChatPort;
            var servers = StandIns.Start(Path.Combine(AppContext.BaseDirectory, "data"), pp, gs, chat);
            Console.WriteLine("passport server " + servers.PassportUrl + "httpService.do");
            Console.WriteLine("game server     " + servers.GameUrl);
            Console.WriteLine("chat server     127.0.0.1:" + servers.ChatPort);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.WaitOne();
            servers.Stop();
        }
    }
}

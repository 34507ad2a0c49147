// Stand-in for the game's server: `GameServer [--http PORT] [--chat PORT]` (or PROJECTRPG_HTTP_PORT / PROJECTRPG_CHAT_PORT);
// port 0 takes a free one. Prints the addresses and runs until Ctrl+C or the end of its input.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultHttpPort = 5100;
        public const int DefaultChatPort = 5101;

        public static int Main(string[] args)
        {
            int httpPort = Setting("PROJECTRPG_HTTP_PORT", DefaultHttpPort);
            int chatPort = Setting("PROJECTRPG_CHAT_PORT", DefaultChatPort);
            for (int i = 0; i < args.Length; i++)
            {
                int value;
                bool hasValue = i + 1 < args.Length && int.TryParse(args[i + 1], out value) && value >= 0 && value <= 65535;
                if (args[i] == "--http" && hasValue) httpPort = int.Parse(args[++i]);
                else if (args[i] == "--chat" && hasValue) chatPort = int.Parse(args[++i]);
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--http PORT] [--chat PORT]   (0 = a free port)");
                    return 2;
                }
            }

            GameServerHost.Start(httpPort, chatPort);
            Console.WriteLine("game server http://127.0.0.1:" + GameServerHost.HttpPort + "/  (PROJECTRPG_SERVER=127.0.0.1:" + GameServerHost.HttpPort + ")");
            Console.WriteLine("chat server 127.0.0.1:" + GameServerHost.ChatPort);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { try { while (Console.In.ReadLine() != null) { } } catch (Exception) { } stop.Set(); }) { IsBackground = true }.Start();
            stop.Wait();
            GameServerHost.Stop();
            return 0;
        }

        static int Setting(string name, int fallback)
        {
            int value;
            var text = Environment.GetEnvironmentVariable(name);
            return int.TryParse(text, out value) && value >= 0 && value <= 65535 ? value : fallback;
        }
    }
}

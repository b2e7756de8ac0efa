// Stand-in for the game's servers: one console program on 127.0.0.1 playing the web server
// (update note, server lists, resource files with their version list), the web sign-in
// (loginex) and the game server (the TCP game protocol, framed [i32 LE length][payload], byte 0
// of the payload = code). It keeps plain in-memory state and answers what the client asks; it is
// not the game's server and has no game rules beyond what a reply needs. Tests start it
// in-process with GameServer.Server (Start(httpPort, gamePort, resDir), port 0 = a free port).
// Requests with no reply: Logout, DropItem, GetSceneList, GetMapInfo (the client has no reply for
// them) and the text requests listed in SessionText.cs; there is one task and a level-locked next one
// (SessionWorld.cs, TASK_*).
//   dotnet run --project stubs/GameServer -- --http-port 8880 --game-port 8888 --res res [--level N] [--event-time HH:MM]
// --level N: the main role of each account created starts at level N (default 1).
// --event-time HH:MM: the daily events go by that time of today (as a test's SetEventTime), not the clock's.
using System;
using System.Threading;

namespace GameServer
{
    internal class Program
    {
        public static void Main(string[] args)
        {
            int httpPort = 8880;
            int gamePort = 8888;
            string resDir = "res";
            int level = 1;
            DateTime? eventTime = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http-port":
                        httpPort = int.Parse(args[i + 1]);
                        break;
                    case "--game-port":
                        gamePort = int.Parse(args[i + 1]);
                        break;
                    case "--res":
                        resDir = args[i + 1];
                        break;
                    case "--level":
                        level = int.Parse(args[i + 1]);
                        break;
                    case "--event-time":
                        eventTime = DateTime.Today.Add(TimeSpan.Parse(args[i + 1]));
                        break;
                }
            }
            Server server = new Server();
            server.Level = level;
            server.EventTime = eventTime;
            server.Start(httpPort, gamePort, resDir);
            Console.WriteLine("GameServer stand-in: http on 127.0.0.1:" + server.HttpPort + ", game on 127.0.0.1:" + server.GamePort +
                ", res " + server.ResDir);
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
        }
    }
}

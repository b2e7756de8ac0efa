using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Host
{
    /// <summary>
    /// The Unity player's part: builds the first scene, runs frames until quit, and runs the commands
    /// typed on stdin between frames (a wait holds back the commands after it).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene scene = Scene.Create(Options.Parse(args));
            Commands commands = new Commands(scene);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(delegate ()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double resume = 0;
            while (true)
            {
                scene.RunFrame();
                string line;
                if (clock.Elapsed.TotalSeconds >= resume && lines.TryTake(out line))
                {
                    float wait = commands.Run(line);
                    if (wait < 0)
                    {
                        return 0;
                    }
                    resume = clock.Elapsed.TotalSeconds + wait;
                }
                Thread.Sleep(5);
            }
        }
    }
}

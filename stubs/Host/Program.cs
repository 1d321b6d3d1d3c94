/*
 * Stand-in for the Silverlight browser plug-in, the start of the game:
 *   dotnet run --project stubs/Host -- [param0=value param1=value ...]
 * Runs about 60 frames a second until standard input ends; each input line is one user action
 * (see Plugin.Perform), done while the frames keep running. Exits with 1 when an exception stays
 * unhandled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Host
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Dictionary<string, string> initParams = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                int split = arg.IndexOf('=');
                if (split > 0)
                    initParams[arg.Substring(0, split)] = arg.Substring(split + 1);
            }

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Plugin plugin = new Plugin();
            plugin.Start(initParams);
            Stopwatch frameClock = Stopwatch.StartNew();
            while (!plugin.Failed)
            {
                plugin.Frame();
                if (!plugin.Busy)
                {
                    if (lines.TryTake(out string line))
                        plugin.Perform(line);
                    else if (lines.IsCompleted)
                        break;
                }
                int wait = 16 - (int)frameClock.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep(wait);
                frameClock.Restart();
            }
            plugin.Stop();
            return plugin.Failed ? 1 : 0;
        }
    }
}

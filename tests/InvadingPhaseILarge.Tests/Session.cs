using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using Host;
using Invadians.Game_Code.InvadiansCode;
using MELTAREX.MELTAREX_Engine;
using Xunit;

// The engine keeps its state in statics: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace InvadingPhaseILarge.Tests
{
    // Drives the game through the plug-in's stand-in, as a user does, and reads what it shows.
    internal static class Session
    {
        public const string Letters = "alphabetfonttransparentcomplete.png";
        public const string Small = "font.png";
        public const string Digits = "NumbersTransparentComplete.png";

        // Starts the app with no saved high-score table.
        public static Plugin Start(params string[] initParams)
        {
            DeleteScores();
            return Restart(initParams);
        }

        public static void DeleteScores()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                if (store.FileExists("InvPhaseHiScore.txt"))
                    store.DeleteFile("InvPhaseHiScore.txt");
        }

        // Clears what an earlier run left in the statics, then starts the app, as the next visit
        // to the page does.
        public static Plugin Restart(params string[] initParams)
        {
            Reset();
            Plugin plugin = new Plugin();
            plugin.Start(initParams.Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]));
            Run(plugin, 50);
            return plugin;
        }

        public static void Reset()
        {
            typeof(CompositionTarget).GetField("Rendering", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Game.SoundStatus = Game.STATUS_SOUND_ON;
            Game.CurrentScore = 0;
            Game.HiScore = 0;
            KeyMgr.IgnoreNextKeyUp = false;
            Res.Setup("InvadingPhaseILarge", "data");
        }

        // Each line is one user action; the frames run until it is done, and one more after.
        public static void Act(Plugin plugin, params string[] lines)
        {
            foreach (string line in lines)
            {
                plugin.Perform(line);
                do
                    Frame(plugin);
                while (plugin.Busy);
                Frame(plugin);
            }
        }

        public static void Run(Plugin plugin, int milliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < milliseconds)
                Frame(plugin);
        }

        private static void Frame(Plugin plugin)
        {
            plugin.Frame();
            Assert.False(plugin.Failed);
            Thread.Sleep(16);
        }

        // The visible images of one resource: (x, y) on the page and the clip's x.
        public static List<(double X, double Y, double ClipX)> Images(Plugin plugin, string resource)
        {
            List<(double, double, double)> found = new List<(double, double, double)>();
            foreach (string line in plugin.Screen())
            {
                Match m = Regex.Match(line, @"^Image \S*/(\S+) at (\S+),(\S+) size \S+(?: clip (\S+?),)?");
                if (m.Success && m.Groups[1].Value == resource)
                    found.Add((Num(m.Groups[2].Value), Num(m.Groups[3].Value), m.Groups[4].Success ? Num(m.Groups[4].Value) : 0));
            }
            return found;
        }

        // The text a font strip shows on row y between two x, read from the cells left to right.
        public static string Read(Plugin plugin, string font, double y, double fromX = -1000, double toX = 1000)
        {
            int cell = font == Small ? 12 : 35;
            return string.Concat(Images(plugin, font)
                .Where(i => i.Y == y && i.X + i.ClipX >= fromX && i.X + i.ClipX <= toX)
                .OrderBy(i => i.X + i.ClipX)
                .Select(i => font == Digits ? (char)('0' + (int)i.ClipX / cell) : (char)('A' + (int)i.ClipX / cell)));
        }

        public static bool Shows(Plugin plugin, string text)
        {
            return plugin.Screen().Any(l => l.Contains(text));
        }

        // Where the player's ship is drawn, in whichever frame it shows.
        public static double ShipX(Plugin plugin)
        {
            return plugin.Screen().Select(l => Regex.Match(l, @"/PlayerShip\d*\.png at (\S+),")).Where(m => m.Success).Select(m => Num(m.Groups[1].Value)).Single();
        }

        // The rows the menu's underline is on.
        public static double[] Underline(Plugin plugin)
        {
            return Images(plugin, "Underscore.png").Select(i => i.Y).Distinct().ToArray();
        }

        public static T Get<T>(object owner, string field)
        {
            Type type = owner as Type ?? owner.GetType();
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(owner as Type == null ? owner : null);
        }

        public static void Set(object owner, string field, object value)
        {
            Type type = owner as Type ?? owner.GetType();
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).SetValue(owner as Type == null ? owner : null, value);
        }

        // The current state of the running game.
        public static State Current()
        {
            return Get<List<State>>(typeof(Game), "_states")[Get<int>(typeof(Game), "_stateIndex")];
        }

        // The aliens' dice, fixed to one number so that no test rests on chance.
        public static void FixDice(int value)
        {
            Set(typeof(Convoy), "randomNumbers", new FixedRandom(value));
        }

        private class FixedRandom : Random
        {
            private readonly int _value;
            public FixedRandom(int value) { _value = value; }
            public override int Next() { return _value; }
        }

        public static List<MediaElement> Media(Canvas canvas)
        {
            List<MediaElement> found = canvas.Children.OfType<MediaElement>().ToList();
            foreach (Canvas child in canvas.Children.OfType<Canvas>())
                found.AddRange(Media(child));
            return found;
        }

        private static double Num(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}

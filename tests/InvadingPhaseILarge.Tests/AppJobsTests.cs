using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Host;
using Libra.Game_Code;
using MELTAREX.MELTAREX_Engine;
using Xunit;
using static InvadingPhaseILarge.Tests.Session;

namespace InvadingPhaseILarge.Tests
{
    // The app as a user runs it, started by the plug-in's stand-in.
    public class AppJobsTests
    {
        private static Plugin Menu()
        {
            Plugin plugin = Start();
            // The click takes away the CLICK TO BEGIN prompt, so callers start on the menu with
            // START underlined.
            Act(plugin, "click 200 300");
            return plugin;
        }

        private static Plugin Play()
        {
            Plugin plugin = Menu();
            // Set before Space, so it is already in place when the game is created.
            FixDice(999);
            Act(plugin, "Space");
            return plugin;
        }

        // Loses the last ship with this score, so the game ends and the menu takes the score.
        private static void GameOver(Plugin plugin, int points)
        {
            object game = Get<object>(Current(), "mainGame");
            object ship = Get<object>(game, "playerShip");
            // A score of 550 beats the default table's 500 in row 5 but not its 600 in row 4, so
            // the new entry lands in row 5.
            Set(game, "PointsWon", points);
            // With one life left, the explosion ends the game instead of costing a ship. The value
            // is cast to short.
            Set(ship, "Lives", (short)1);
            ((Invadians.Game_Code.InvadiansCode.PlayerShip)ship).SetToExplode();
            // Gives the explosion and the change to the next screen time to run before the caller
            // checks the screen.
            Run(plugin, 900);
        }

        private static string Capture(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(original); }
            return output.ToString();
        }

        /// <summary>
        /// Parameters are read as param0, param1 and so on, stopping at the first one that is
        /// missing or empty. With param2 missing, the first case yields "a b", and the empty param1
        /// in the second case yields only "a". RemoveEmptyEntries turns the expected "" into an
        /// empty array.
        /// </summary>
        [Theory]
        [InlineData("param0=a param1=b param3=d", "a b")]
        [InlineData("param0=a param1= param2=c", "a")]
        [InlineData("other=x", "")]
        public void Start_ReadsTheInitParamsUpToTheFirstGapAndOpensTheMenu(string initParams, string expected)
        {
            Plugin plugin = Start(initParams.Split(' '));

            Assert.Equal(expected.Split(' ', StringSplitOptions.RemoveEmptyEntries), Game.Parameters);
            Assert.IsType<MainPage>(plugin.Root);
            Assert.Equal(new System.Windows.Size(360, 480), Game.GetSize());
            Assert.Equal(new[] { "CLICK", "TO", "BEGIN" }, new[] { 105, 117, 129 }.Select(y => Read(plugin, Small, y)));
        }

        [Fact]
        public void Start_FromTheCommandLineShowsTheTitleScreen()
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            // Runs Host.dll in its own process, the way the command line starts the game.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" param0=x") { RedirectStandardInput = true, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.WriteLine("screen");
                // Closing standard input ends the host's frame loop once "screen" is done, so the
                // process exits with 0 when nothing failed.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Assert.Equal(0, process.ExitCode);
                Assert.Contains("Image data/InvadiansImages/InvadingPhase1SILVTEXT.png at 0,0 size 360x480", output);
                // The font image is 312 pixels wide, but its clip shows only a 12 by 13 cell of
                // it.
                Assert.Contains("font/font.png at -18,105 size 312x13 clip 24,0,12,13", output);
            }
        }

        [Fact]
        public void Menu_AClickTakesThePromptAwayTheArrowsWrapAndItemsAreChosen()
        {
            Plugin plugin = Menu();
            Assert.Equal("", Read(plugin, Small, 105));
            Assert.Equal(new[] { "START", "HELP", "HISCORE", "SOUNDON" }, new[] { 92, 108, 124, 141 }.Select(y => Read(plugin, Small, y)));
            Assert.Equal(new double[] { 92 }, Underline(plugin));

            // Up from START wraps around to the last item, SOUNDON at row 141.
            Act(plugin, "Up");
            Assert.Equal(new double[] { 141 }, Underline(plugin));
            // Down from 141 wraps to START at 92, and the second Down moves to HELP at 108.
            Act(plugin, "Down", "Down");
            Assert.Equal(new double[] { 108 }, Underline(plugin));
            Act(plugin, "Enter");
            Assert.True(Shows(plugin, "InvadingPhase1HelpScreen.png"));

            // Space leaves the help screen, and the click at y 126 falls on the HISCORE item at
            // row 124.
            Act(plugin, "Space", "click 20 126");
            Assert.True(Shows(plugin, "InvadingPhase1HiScoreBackDrop.png"));
        }

        [Theory]
        [InlineData("Space")]
        [InlineData("Enter")]
        [InlineData("click 200 300")]
        public void Help_ShowsTheHelpScreenUntilAKeyOrClick(string back)
        {
            Plugin plugin = Menu();
            // A click at y 110 falls on the HELP item at row 108.
            Act(plugin, "click 20 110");
            Assert.True(Shows(plugin, "InvadingPhase1HelpScreen.png"));
            Assert.Equal("", Read(plugin, Small, 92));

            Act(plugin, back);
            Assert.False(Shows(plugin, "InvadingPhase1HelpScreen.png"));
            Assert.Equal("START", Read(plugin, Small, 92));
        }

        [Fact]
        public void HiScore_ShowsTheDefaultTableUntilSpace()
        {
            Plugin plugin = Menu();
            Act(plugin, "Down", "Down", "Space");

            Assert.True(Shows(plugin, "InvadingPhase1HiScoreBackDrop.png"));
            for (int row = 0; row < 10; row++)
            {
                // The rows are 33 apart from 130, and the default scores fall by 100 from 1000 in
                // row 0 to 100 in row 9.
                Assert.Equal("ABC", Read(plugin, Letters, 130 + row * 33));
                Assert.Equal(((10 - row) * 100).ToString(), Read(plugin, Digits, 130 + row * 33));
            }

            Act(plugin, "Space");
            Assert.False(Shows(plugin, "InvadingPhase1HiScoreBackDrop.png"));
            Assert.Equal("", Read(plugin, Letters, 130));
            Assert.Equal("HISCORE", Read(plugin, Small, 124));
        }

        [Fact]
        public void Sound_CyclesItsThreeSettingsAndAGamePlaysMusicOnlyWithSoundOn()
        {
            Plugin plugin = Menu();
            // Up wraps to the sound item, and each Space moves its setting on: SOUNDON, then
            // SOUNDOFF, then MUSICOFF, then back to SOUNDON.
            Act(plugin, "Up", "Space");
            Assert.Equal("SOUNDOFF", Read(plugin, Small, 141));
            Assert.True(Game.Muted());

            Act(plugin, "Space");
            Assert.Equal("MUSICOFF", Read(plugin, Small, 141));
            Assert.False(Game.Muted());
            Assert.True(Shows(plugin, "Media data/InvadiansSound/interstellar_gun_03-1.wma volume 0.65 playing"));

            // Down from the sound item wraps to START. With MUSICOFF the game plays its effects at
            // 0.65 but no background music.
            Act(plugin, "Down", "Space");
            Assert.True(Shows(plugin, "Media data/InvadiansSound/bioresin2sec-1.wma volume 0.65 playing"));
            Assert.False(Shows(plugin, "another_dimension"));

            // Escape returns to the menu, and one more Space brings the setting back to SOUNDON,
            // so the next game plays the music named in Globals.
            Act(plugin, "Escape", "Up", "Space");
            Assert.Equal("SOUNDON", Read(plugin, Small, 141));
            Act(plugin, "Down", "Space");
            Assert.True(Shows(plugin, "Media data/another_dimension_30_loop_A2Loop-1.wma volume 0.65 playing"));
        }

        [Fact]
        public void RetroHall_OpensTheHomePageInANewWindow()
        {
            Plugin plugin = Menu();
            // Capture is needed because the call to open the page is written to Console.Out.
            string output = Capture(() => Act(plugin, "click 20 470"));

            Assert.Contains("HtmlPage.Window.Navigate: http://www.retrohall.example/ _blank", output);
            Assert.Equal("START", Read(plugin, Small, 92));
        }

        [Fact]
        public void Play_StartsLevelOneWithAShieldedShipLivesScoresAndShots()
        {
            Plugin plugin = Play();
            Assert.Equal("LEVEL", Read(plugin, Letters, 240));
            Assert.Equal("1", Read(plugin, Digits, 240));
            // The ship is first drawn from numbered frames; after the run below, only the single
            // PlayerShip.png image is shown.
            Assert.Matches("PlayerShip00[0-3][0-9].png", string.Join(" ", plugin.Screen()));
            Assert.Equal(2, Images(plugin, "ExtraLifeCropped.png").Count);
            Assert.Equal("1000", Read(plugin, Digits, 0, 0, 100));
            Assert.Equal("0", Read(plugin, Digits, 0, 200));
            Assert.Equal(46, plugin.Screen().Count(l => l.Contains("/Final/Alien")));

            // A shot held for 50 is followed by a run of 600, after which the score shows 30 and
            // one of the 46 aliens is gone.
            Act(plugin, "Space 50");
            Run(plugin, 600);
            Assert.Equal("30", Read(plugin, Digits, 0, 200));
            Assert.Equal(45, plugin.Screen().Count(l => l.Contains("/Final/Alien")));

            double before = ShipX(plugin);
            Act(plugin, "Right 400");
            Run(plugin, 1200);
            Assert.Equal("", Read(plugin, Letters, 240));
            Assert.Single(Images(plugin, "PlayerShip.png"));
            Assert.InRange(ShipX(plugin) - before, 40, 90);
        }

        [Fact]
        public void Escape_LeavesTheGameForTheMenu()
        {
            Plugin plugin = Play();
            GameOver(plugin, 550);
            // The keys enter a name at the game-over table, and Escape then leaves for the menu.
            Act(plugin, "Q", "W", "E", "Space", "Space", "Space", "Escape");

            Assert.IsType<Libra.Game_Code.MenuStateLite>(Current());
            Assert.False(Shows(plugin, "spaceBackdropDarkened.png"));
            Assert.Equal("START", Read(plugin, Small, 92));
        }

        [Fact]
        public void NewHiScore_AGameOverAboveTheTenthTakesANameAndTheTableIsKept()
        {
            Plugin plugin = Play();
            GameOver(plugin, 550);

            Assert.True(Shows(plugin, "InvadingPhase1HiScoreBackDrop.png"));
            // 550 sits in row 5. The default 500 moves down to row 6, as the restarted plug-in
            // shows below.
            Assert.Equal("550", Read(plugin, Digits, 130 + 5 * 33));
            Act(plugin, "Q", "Down", "Down", "Left", "Up", "Right", "Right");
            Assert.Equal("PB", Read(plugin, Letters, 130 + 5 * 33));
            Act(plugin, "Down", "Space");
            Assert.Equal("PBA", Read(plugin, Letters, 130 + 5 * 33));

            // The table is read back in a new plug-in, so the entered name must have been kept
            // outside the first one.
            Plugin next = Restart();
            Act(next, "click 200 300", "click 20 126");
            Assert.Equal("PBA", Read(next, Letters, 130 + 5 * 33));
            Assert.Equal("550", Read(next, Digits, 130 + 5 * 33));
            Assert.Equal("ABC", Read(next, Letters, 130 + 6 * 33));
            Assert.Equal("500", Read(next, Digits, 130 + 6 * 33));
        }

        [Fact]
        public void Focus_SilencesTheSoundPausesTheMenuAndKeepsPlayRunning()
        {
            Plugin plugin = Menu();
            Canvas page = (Canvas)((UserControl)plugin.Root).Content;
            Act(plugin, "blur");
            Assert.True(Game.Paused());
            Assert.All(Media(page), m => Assert.Equal(0, m.Volume));
            Act(plugin, "focus");
            Assert.False(Game.Paused());
            Assert.All(Media(page), m => Assert.Equal(0.65, m.Volume));

            // Once a game is running, blur silences the sound without pausing; the ship still
            // moves while the page has no focus.
            Act(plugin, "Space", "blur");
            Assert.False(Game.Paused());
            Assert.All(Media(page), m => Assert.Equal(0, m.Volume));
            Assert.Contains(Media(page), m => m.Source != null && m.Source.OriginalString.Contains("another_dimension"));
            double before = ShipX(plugin);
            Act(plugin, "Right 300");
            Assert.True(ShipX(plugin) > before);
            Act(plugin, "focus");
            Assert.All(Media(page), m => Assert.Equal(0.65, m.Volume));
        }

        [Fact]
        public void ErrorReport_AnUnhandledErrorIsMarkedHandledAndReportedToThePage()
        {
            Plugin plugin = Start();
            EventHandler fault = (sender, e) => throw new InvalidOperationException("bad \"frame\"\r\nnext");
            CompositionTarget.Rendering += fault;
            // Each frame raises Rendering, so the handler throws on every frame of the run.
            string output = Capture(() => Run(plugin, 40));
            // Rendering is static, so the handler is removed before it can break later tests.
            CompositionTarget.Rendering -= fault;

            // Guard marks the plug-in failed only when the application's handler leaves the error
            // unhandled.
            Assert.False(plugin.Failed);
            // The report has double quotes turned into single quotes and the line break turned
            // into an escaped \n.
            Assert.Contains("HtmlPage.Window.Eval: throw new Error(\"Unhandled Error in Silverlight Application bad 'frame'\\nnext", output);
        }
    }
}

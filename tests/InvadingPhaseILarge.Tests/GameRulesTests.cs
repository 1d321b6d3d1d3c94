/*
 * Tests the game's rule classes directly, without the plug-in driver. Each test builds a fresh
 * Convoy, PlayerShip, Projectiles, MainGame or MainMenu from the bundled images at a 360 by 480
 * size and calls its methods. It reads and writes private fields through the Session helpers Get
 * and Set. The constructor clears the engine's statics and pins the convoy's dice before anything
 * is built. Drawn output is checked by counting visible images on one shared canvas, and
 * high-score tests also read the saved table back from isolated storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Invadians.Game_Code.InvadiansCode;
using MELTAREX.MELTAREX_Engine;
using Xunit;
using static InvadingPhaseILarge.Tests.Session;

namespace InvadingPhaseILarge.Tests
{
    // The rules the play and high-score jobs rest on: the table, the convoy, the ship, the shots
    // and the levels.
    public class GameRulesTests
    {
        /// <summary>
        /// Every object a test builds draws here, so Shown counts images from all of them. xUnit
        /// makes a new class instance per test, so each test starts with an empty canvas.
        /// </summary>
        private readonly Canvas _layer = new Canvas();

        public GameRulesTests()
        {
            // Reset comes first because it calls Res.Setup, and every helper below loads bitmaps
            // through Res.
            Reset();
            // Sound gets a separate canvas, so anything it adds stays off _layer and out of
            // Shown's counts.
            Game.InitSound(new Canvas());
            // From here the convoy's static random source returns 999 from Next. Tests that need
            // the aliens to act switch it to 0 later.
            FixDice(999);
        }

        private static BitmapImage[] Frames(string path, int count)
        {
            // Formats the path with 1 to count. For example, "Alien{0:D4}.png" with 8 gives
            // Alien0001.png up to Alien0008.png.
            return Enumerable.Range(1, count).Select(n => Res.LoadBitmap(string.Format(path, n))).ToArray();
        }

        private Convoy NewConvoy(short level)
        {
            Convoy convoy = new Convoy(_layer, Frames("InvadiansImages/Final/Alien{0:D4}.png", 8), Frames("InvadiansImages/Final/Alien3{0:D4}.png", 8),
                Frames("InvadiansImages/Final/Alien2{0:D4}.png", 8), Frames("InvadiansImages/Final/Alien4{0:D4}.png", 8),
                Frames("InvadiansImages/playership/PlayerExploding{0}.png", 4), 360, 480);
            // The convoy is handed back already set up for the level, so the speed theory reads
            // exactly what InitLevel leaves.
            convoy.InitLevel(level);
            return convoy;
        }

        private PlayerShip NewShip()
        {
            return new PlayerShip(_layer, Res.LoadBitmap("InvadiansImages/Final/PlayerShip.png"), Frames("InvadiansImages/EditedExplosion2/Frame{0}.png", 10),
                Frames("InvadiansImages/Final/PlayerShip{0:D4}.png", 32), Res.LoadBitmap("InvadiansImages/Final/ExtraLifeCropped.png"), 360, 480);
        }

        private MainGame NewGame()
        {
            MainGame game = new MainGame(_layer, Res.LoadBitmap("InvadiansImages/font/NumbersTransparentComplete.png"), Res.LoadBitmap("InvadiansImages/font/alphabetfonttransparentcomplete.png"), 360, 480);
            // Starting the game here gives the playerShip and convoy fields the values the game
            // tests read.
            game.StartNewGame(1000);
            return game;
        }

        private MainMenu NewMenu()
        {
            // Deleting the saved file makes the menu start from its default table, which the
            // theory below expects to run 1000 down to 100.
            DeleteScores();
            return new MainMenu(_layer, Res.LoadBitmap("InvadiansImages/font/NumbersTransparentComplete.png"), Res.LoadBitmap("InvadiansImages/font/alphabetfonttransparentcomplete.png"), 360, 480);
        }

        private int Shown(string resource)
        {
            // Only direct Image children of _layer count, not images inside nested canvases. A
            // missing source or resource name compares as not equal to true, so it is skipped.
            return _layer.Children.OfType<Image>().Count(i => i.Visibility == Visibility.Visible && (i.Source as BitmapImage)?.ResourceName?.EndsWith(resource) == true);
        }

        /// <summary>
        /// Ties go above the existing score. 550 lands at place 5 and pushes 500 to 200 down,
        /// dropping 100. 500 also lands at place 5, above the old 500, so 500 appears twice. 5000
        /// takes place 0.
        /// </summary>
        [Theory]
        [InlineData(550, "1000 900 800 700 600 550 500 400 300 200", 5)]
        [InlineData(500, "1000 900 800 700 600 500 500 400 300 200", 5)]
        [InlineData(5000, "5000 1000 900 800 700 600 500 400 300 200", 0)]
        public void HiScore_ANewScoreGoesAboveEveryScoreItEqualsAndDropsTheTenth(int score, string table, int place)
        {
            MainMenu menu = NewMenu();
            Assert.True(menu.hiscoreTable_NewHiScore(score));
            Assert.Equal(table, string.Join(" ", Get<int[]>(menu, "Score")));
            // The new row's name starts empty, while the row shifted below it still starts with
            // 'A'.
            Assert.Equal('\0', Get<char[,]>(menu, "Name")[place, 0]);
            Assert.Equal('A', Get<char[,]>(menu, "Name")[place + 1, 0]);
        }

        [Fact]
        public void HiScore_AScoreEqualToTheTenthDoesNotEnter()
        {
            MainMenu menu = NewMenu();
            // 100 only equals the lowest score, so no name entry starts and the lowest stays 100.
            menu.GameHasFinished(100);
            Assert.False(menu.EnteringHiscoreName());
            Assert.Equal(100, menu.hiscoreTable_LowestScore());
        }

        [Fact]
        public void NameEntry_StepsAndWrapsLettersAndEndsPastTheThirdLetter()
        {
            MainMenu menu = NewMenu();
            menu.GameHasFinished(550);
            // Reads the three letters of row 5, where 550 lands, and trims the unused trailing
            // '\0' cells.
            Func<string> name = () => new string(Enumerable.Range(0, 3).Select(i => Get<char[,]>(menu, "Name")[5, i]).ToArray()).TrimEnd('\0');

            // The first Up on an empty letter gives Z. Up, then Down twice, ends on A, so letters
            // wrap between Z and A in both directions.
            menu.UpPressed();
            Assert.Equal("Z", name());
            menu.UpPressed();
            menu.DownPressed();
            menu.DownPressed();
            Assert.Equal("A", name());
            // Right moves to the second letter, where Down gives A. Left comes back, and Up on A
            // wraps to Z, giving "ZA".
            menu.RightPressed();
            menu.DownPressed();
            menu.LeftPressed();
            menu.UpPressed();
            Assert.Equal("ZA", name());

            // A letter key replaces the letter under the cursor and moves on, so Q overwrites Z.
            // The test then expects D in the second place after Key.D5.
            menu.LetterPressed(Key.Q);
            menu.LetterPressed(Key.D5);
            Assert.Equal("QD", name());
            Assert.True(menu.EnteringHiscoreName());
            // The cursor is now on the third letter, so one more Right moves past it and ends
            // entry.
            menu.RightPressed();
            Assert.False(menu.EnteringHiscoreName());
            // The file holds a name line and a score line for each entry in table order. Place 5
            // therefore starts at 5 × 2 = 10 lines in, and the unused third letter is stored as
            // '\0'.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamReader reader = new StreamReader(store.OpenFile("InvPhaseHiScore.txt", FileMode.Open)))
                Assert.Equal(new[] { "QD\0", "550" }, reader.ReadToEnd().Split('\n').Skip(10).Take(2).Select(l => l.TrimEnd('\r')));
        }

        /// <summary>
        /// The horizontal flight speed goes from 18 at level 1 to 14 at level 3 and 6 at level 7.
        /// The march delay stays 80 from level 3 on, and the vertical speed drops to 16 only at
        /// level 8.
        /// </summary>
        [Theory]
        [InlineData(1, 90, 18, 20)]
        [InlineData(3, 80, 14, 20)]
        [InlineData(7, 80, 6, 20)]
        [InlineData(8, 80, 6, 16)]
        public void Convoy_TheLevelSetsTheMarchAndFlightSpeeds(short level, short march, long across, long down)
        {
            Convoy convoy = NewConvoy(level);
            Assert.Equal((march, across, down), (Get<short>(convoy, "ConvoySpeed"), Get<long>(convoy, "AlienSpeedHori"), Get<long>(convoy, "AlienSpeedVert")));
        }

        [Fact]
        public void Convoy_MarchesToTheWallThenSpeedsUpStepsDownAndTurns()
        {
            Convoy convoy = NewConvoy(1);
            // These are the convoy's own arrays. The test reads them after each update and relies
            // on the convoy keeping the same array instances.
            short[] xs = Get<short[]>(convoy, "CurrentXForAlien"), ys = Get<short[]>(convoy, "CurrentYForAlien");
            // After 90 ms alien 2 is at x 75, and one more millisecond takes it to 76.
            convoy.UpdateConvoy(90);
            Assert.Equal(75, xs[2]);
            convoy.UpdateConvoy(1);
            Assert.Equal(76, xs[2]);

            // After 55 more 90 ms steps the direction reads 2. The next step leaves x at 132, sets
            // the direction to 4 and cuts the march delay from 90 to 70.
            for (int step = 0; step < 55; step++)
                convoy.UpdateConvoy(90);
            Assert.Equal((short)2, Get<short>(convoy, "ConvoyDirection"));
            convoy.UpdateConvoy(90);
            Assert.Equal((132, (short)4, (short)70), (xs[2], Get<short>(convoy, "ConvoyDirection"), Get<short>(convoy, "ConvoySpeed")));

            // Sixteen 70 ms steps keep direction 4. The seventeenth moves alien 2 down to y 65
            // without changing x, then sets direction 1, and the step after that moves x back to
            // 131.
            for (int step = 0; step < 16; step++)
                convoy.UpdateConvoy(70);
            Assert.Equal((short)4, Get<short>(convoy, "ConvoyDirection"));
            convoy.UpdateConvoy(70);
            Assert.Equal((132, 65, (short)1), (xs[2], ys[2], Get<short>(convoy, "ConvoyDirection")));
            convoy.UpdateConvoy(70);
            Assert.Equal(131, xs[2]);
        }

        [Fact]
        public void Convoy_OnlyItsLowestRowReachingTheGroundClearsIt()
        {
            Convoy convoy = NewConvoy(1);
            short[] ys = Get<short[]>(convoy, "CurrentYForAlien");
            // Alien 20 at y 470 does not count, and alien 52 needs y 464, since 463 is one short.
            // Once the ground is reached, no aliens remain present.
            ys[20] = 470;
            Assert.False(convoy.ReachedGround());
            ys[52] = 463;
            Assert.False(convoy.ReachedGround());
            ys[52] = 464;
            Assert.True(convoy.ReachedGround());
            Assert.Equal(0, convoy.NumAliensPresent());
        }

        [Fact]
        public void Convoy_AliensScoreDoubleInFlightFireBackAndAShotFlagshipDropsABonus()
        {
            Projectiles shots = new Projectiles(_layer, 360, 480);
            Convoy convoy = NewConvoy(2);
            // With the dice at 999 and 1 ms elapsed, NumAliens(2) reads 1 and no alien shot is
            // drawn yet.
            convoy.AlienDecisions(50, 433, 1, shots);
            Assert.Equal(1, convoy.NumAliens(2));
            Assert.Equal(0, Shown("AlienShot.png"));

            // The two boxes at y 140 to 150 score 60 and 30. The box at y 44 to 52 scores 60 once,
            // and hitting it again returns -1.
            Assert.Equal(60, convoy.DetectCollision(280, 290, 140, 150));
            Assert.Equal(30, convoy.DetectCollision(250, 260, 140, 150));
            Assert.Equal(60, convoy.DetectCollision(100, 110, 44, 52));
            Assert.Equal(-1, convoy.DetectCollision(100, 110, 44, 52));

            // With the dice at 0, one 100 ms decision puts 43 alien shots and one BonusShield1 on
            // screen. A further 300 ms still shows just one bonus.
            FixDice(0);
            convoy.AlienDecisions(50, 433, 100, shots);
            Assert.Equal(43, Shown("AlienShot.png"));
            Assert.Equal(1, Shown("BonusShield1.png"));
            convoy.AlienDecisions(50, 433, 300, shots);
            Assert.Equal(1, Shown("BonusShield1.png"));
        }

        [Fact]
        public void Ship_IsHitOnlyInsideItsThreeBoxes()
        {
            PlayerShip ship = NewShip();
            // Five boxes around the ship all miss, and it stays active. Moving the 394 to 404 box
            // down one pixel to 395 to 405 hits and starts the explosion.
            Assert.False(ship.DetectProjectileCollision(13, 23, 440, 450, 2));
            Assert.False(ship.DetectProjectileCollision(75, 85, 440, 450, 2));
            Assert.False(ship.DetectProjectileCollision(46, 53, 394, 404, 2));
            Assert.False(ship.DetectProjectileCollision(62, 72, 411, 431, 2));
            Assert.False(ship.DetectProjectileCollision(54, 60, 400, 411, 2));
            Assert.True(ship.IsActive());

            Assert.True(ship.DetectProjectileCollision(46, 53, 395, 405, 2));
            Assert.True(ship.IsExploding());
        }

        [Fact]
        public void Ship_EachBonusChangesItsWeaponShieldSpeedOrLives()
        {
            // Each call builds a fresh ship, which starts with 1 life, and asserts that the given
            // kind counts as caught in the 40 to 50 by 440 to 450 box.
            Func<short, PlayerShip> caught = kind =>
            {
                PlayerShip ship = NewShip();
                Assert.True(ship.DetectProjectileCollision(40, 50, 440, 450, kind));
                return ship;
            };
            // Get<object> boxes each field, so fields of different types all print through
            // Convert.ToString.
            Func<PlayerShip, string> state = ship => string.Join(" ", new[] { "WeaponType", "FastFireRate", "ExtraSpeed", "ShieldBonusMilliSecsLeft", "Lives" }.Select(f => Convert.ToString(Get<object>(ship, f))));

            // Kind 9 doubles the fire rate to 2. Kind 10 gives a 5000 ms shield and leaves the
            // ship inactive. Kinds 12 to 15 set weapons 4 to 7, 17 adds speed 60 and 18 adds a
            // life. Kinds 11 and 16 change none of these five fields.
            Assert.Equal("0 2 0 0 1", state(caught(9)));
            Assert.Equal("0 1 0 5000 1", state(caught(10)));
            Assert.False(caught(10).IsActive());
            Assert.Equal("0 1 0 0 1", state(caught(11)));
            Assert.Equal("4 1 0 0 1", state(caught(12)));
            Assert.Equal("5 1 0 0 1", state(caught(13)));
            Assert.Equal("6 1 0 0 1", state(caught(14)));
            Assert.Equal("7 1 0 0 1", state(caught(15)));
            Assert.Equal("0 1 0 0 1", state(caught(16)));
            Assert.Equal("0 1 60 0 1", state(caught(17)));
            Assert.Equal("0 1 0 0 2", state(caught(18)));
        }

        [Fact]
        public void Ship_ShieldLastsItsTimeAndAnExplosionEndsInDestruction()
        {
            PlayerShip ship = NewShip();
            ship.DetectProjectileCollision(40, 50, 440, 450, 10);
            // Under the shield a kind 2 shot misses. The ship turns active after 4999 + 1 = 5000
            // ms.
            Assert.False(ship.DetectProjectileCollision(40, 50, 440, 450, 2));
            ship.UpdatePlayer(4999, 0);
            Assert.False(ship.IsActive());
            ship.UpdatePlayer(1, 0);
            Assert.True(ship.IsActive());

            ship.SetToExplode();
            // 620 ms still shows the explosion, and one more millisecond marks the ship destroyed.
            ship.UpdatePlayer(620, 0);
            Assert.True(ship.IsExploding());
            ship.UpdatePlayer(1, 0);
            Assert.True(ship.IsDestroyed());
        }

        [Fact]
        public void Ship_HasThreeLivesGainsUpToSixAndRespawnsShielded()
        {
            PlayerShip ship = NewShip();
            // Reset gives 3 lives, drawn as 2 icons, one fewer than the lives. Five extra lives
            // stop at 6, drawn as 5 icons.
            ship.Reset();
            ship.DrawScreenInfo();
            Assert.Equal((3, 2), (ship.LivesLeft(), Shown("ExtraLifeCropped.png")));
            for (int n = 0; n < 5; n++)
                ship.ExtraLife();
            ship.DrawScreenInfo();
            Assert.Equal((6, 5), (ship.LivesLeft(), Shown("ExtraLifeCropped.png")));

            // The test waits 2000 ms before steering. 60 ms with Right held moves the ship to x
            // 60, and NextLife leaves 5 lives, x back at 50 and the ship inactive until another
            // 2000 ms pass.
            ship.UpdatePlayer(2000, 0);
            ship.RightButtonPressed(true);
            ship.UpdatePlayer(60, 0);
            Assert.Equal(60, ship.XPos());
            ship.SetToExplode();
            Assert.Equal(5, ship.NextLife());
            Assert.Equal(50, ship.XPos());
            Assert.False(ship.IsActive());
            ship.UpdatePlayer(2000, 0);
            Assert.True(ship.IsActive());
        }

        [Fact]
        public void Shot_SweepsItsPathSoItHitsTheFirstAlienItPassed()
        {
            Convoy convoy = NewConvoy(1);
            Projectiles shots = new Projectiles(_layer, 360, 480);
            // A single 100 ms step scores 30 against the convoy, and the shot is no longer drawn.
            shots.AddProjectile(45, 200, 3, 0, 0);
            shots.UpdateProjectiles(100);
            Assert.Equal(30, shots.CheckForCollisions(NewShip(), convoy));
            Assert.Equal(0, Shown("PlayerShot3.png"));
        }

        [Fact]
        public void Shot_ASplittingShotBecomesThreeOnlyAbove100()
        {
            Projectiles shots = new Projectiles(_layer, 360, 480);
            shots.AddProjectile(100, 350, 3, 7, 0);
            // After 80 × 20 = 1600 ms, one shot still flies from y 350. By 102 × 20 = 2040 ms it
            // has split into three.
            for (int step = 0; step < 80; step++)
                shots.UpdateProjectiles(20);
            Assert.Equal(1, Shown("PlayerShot3.png"));
            for (int step = 0; step < 22; step++)
                shots.UpdateProjectiles(20);
            Assert.Equal(3, Shown("PlayerShot3.png"));
        }

        [Fact]
        public void Shot_LeavesAtTheScreenEdges()
        {
            Projectiles shots = new Projectiles(_layer, 360, 480);
            // After 10 ms the alien shot starting at y 470 is still drawn, while the player shot
            // at y 20 is gone. 50 ms more removes the alien shot.
            shots.AddProjectile(100, 470, 4, 2, 1);
            shots.AddProjectile(100, 20, 3, 0, 0);
            shots.AddProjectile(8, 200, 1, 0, 0);
            shots.UpdateProjectiles(10);
            Assert.Equal((1, 0), (Shown("AlienShot.png"), Shown("PlayerShot3.png")));
            shots.UpdateProjectiles(50);
            Assert.Equal(0, Shown("AlienShot.png"));
        }

        [Fact]
        public void Game_EndsAfterTheLastLife()
        {
            MainGame game = NewGame();
            PlayerShip ship = Get<PlayerShip>(game, "playerShip");
            for (int lives = 3; lives > 0; lives--)
            {
                Assert.False(game.IsTheGameOver());
                ship.SetToExplode();
                // 700 ms is longer than the 621 ms an explosion took above, so each pass loses one
                // life. The game is over only after the third.
                ship.UpdatePlayer(700, 0);
                Assert.Equal(lives == 1, game.IsTheGameOver());
            }
        }

        [Fact]
        public void Game_AClearedConvoyStartsTheNextLevelAndLevelSixGivesALife()
        {
            MainGame game = NewGame();
            PlayerShip ship = Get<PlayerShip>(game, "playerShip");
            Convoy convoy = Get<Convoy>(game, "convoy");
            foreach (int level in new[] { 2, 6 })
            {
                // The level is set one short, so the convoy being cleared is expected to advance
                // it to the level under test, with 46 aliens and the level shown.
                Set(game, "Level", level - 1);
                convoy.DestroyThisLevelsConvoy();
                convoy.UpdateConvoy(500);
                Assert.False(game.IsTheGameOver());
                Assert.Equal((level, 46, true), (Get<int>(game, "Level"), (int)convoy.NumAliensPresent(), Get<bool>(game, "DisplayingLevel")));
            }
            // Starting from 3 lives, only level 6 adds one, giving 4.
            Assert.Equal(4, ship.LivesLeft());
        }

        [Fact]
        public void Game_AConvoyOnTheGroundDestroysTheShip()
        {
            MainGame game = NewGame();
            PlayerShip ship = Get<PlayerShip>(game, "playerShip");
            // The ship is made active first. y 470 is past the 464 that counts as reaching the
            // ground, so one Update sets the ship exploding.
            ship.UpdatePlayer(2000, 0);
            Get<short[]>(Get<Convoy>(game, "convoy"), "CurrentYForAlien")[52] = 470;
            game.Update();
            Assert.True(ship.IsExploding());
        }
    }
}

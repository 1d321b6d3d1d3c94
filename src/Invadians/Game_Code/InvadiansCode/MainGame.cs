/*
 * Runs one Invadians game on a WPF Canvas: the constructor loads every sprite frame and builds the
 * player ship, projectile set, alien convoy, score displays and a hidden "LEVEL n" banner. After
 * StartNewGame, the host calls Update to advance the simulation by the milliseconds elapsed since
 * the previous call, then DrawScreen to refresh visuals, and IsTheGameOver both to detect the end
 * and to advance to the next level once the convoy is empty. Every timestamp is a folded
 * Environment.TickCount reading compared modulo 2^31, so timers survive the counter wrapping. The
 * input methods forward button presses and releases to the player ship.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
    /// <summary>
    /// Owns the shared Canvas layer and the three game-object managers, and holds the score, level
    /// and level-banner timer state that ties them together.
    /// </summary>
    public class MainGame 
    {
        /// <summary>
        /// Ten explosion frames handed to PlayerShip.
        /// </summary>
        private BitmapImage[] imgExploding = new BitmapImage[10];
        /// <summary>
        /// Thirty-two ship frames handed to PlayerShip for its invulnerable animation.
        /// </summary>
        private BitmapImage[] imgInvulnerable = new BitmapImage[32];
        private BitmapImage[] BlueAlien = new BitmapImage[8];
        /// <summary>
        /// Fourteen frames that play 1 to 8 and then back down 7 to 2, so cycling the index with
        /// wraparound gives a smooth ping-pong loop without repeating the end frames; RedAlien is
        /// built the same way.
        /// </summary>
        private BitmapImage[] PurpleAlien = new BitmapImage[14];
        private BitmapImage[] RedAlien = new BitmapImage[14];
        private BitmapImage[] YellowAlien = new BitmapImage[8];
        private BitmapImage[] ExplodingAlien = new BitmapImage[4];
        /// <summary>
        /// Folded tick count of the previous Update, used to measure the elapsed time for the next
        /// one.
        /// </summary>
        private long LastUpdateTime;
        protected Canvas Layer;
        /// <summary>
        /// True while the "LEVEL n" banner is shown; Update clears it 2000 ticks after
        /// DisplayLevelStartTime.
        /// </summary>
        private bool DisplayingLevel = false;
        private long DisplayLevelStartTime = 0;
        private int CurrentHiScore = 0;
        private BitmapImage bmimgBackDrop;
        private Image imgBackDrop;
        private BitmapImage imgShip;
        private BitmapImage imgLife;
        private BitmapImage Number;
        private BitmapImage Font;
        /// <summary>
        /// Five glyph images cut from the Font sheet, spelling L, E, V, E, L.
        /// </summary>
        private Image[] imgLevelLetters;
        private Image imgLevelDigit1;
        private Image imgLevelDigit2;

        /// <summary>
        /// Copied from the constructor arguments and used by AlterLevelDigits to centre the level
        /// banner.
        /// </summary>
        private int ScreenWidth, ScreenHeight;
        private PlayerShip playerShip;
        private Projectiles projectiles;
        private Convoy convoy;
        /// <summary>
        /// Running score for the current game, reset by StartNewGame.
        /// </summary>
        private int PointsWon;
        /// <summary>
        /// Current level, starting at 1; IsTheGameOver increments it each time the convoy is
        /// cleared.
        /// </summary>
        private int Level;
        private NumberDisplay DisplayHiScore;
        private NumberDisplay DisplayCurrentScore;

        /// <summary>
        /// Loads all bitmaps, then builds child objects that all draw on the same layer.
        /// ScreenWidth and ScreenHeight here are the parameters, which shadow the fields until
        /// those are assigned below.
        /// </summary>
        public MainGame(Canvas layer, BitmapImage Numbers, BitmapImage Font, int ScreenWidth, int ScreenHeight)
        {
            Number = Numbers;
            this.Font = Font;

            Layer = layer;
            // Any failed load is caught below, so the game still constructs with no sprites
            // instead of throwing.
            try
            {
            bmimgBackDrop = Res.LoadBitmap("InvadiansImages/spaceBackdropDarkened.png");
            imgShip = Res.LoadBitmap("InvadiansImages/Final/PlayerShip.png");

            imgExploding[0] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame1.png");
            imgExploding[1] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame2.png");
            imgExploding[2] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame3.png");
            imgExploding[3] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame4.png");
            imgExploding[4] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame5.png");
            imgExploding[5] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame6.png");
            imgExploding[6] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame7.png");
            imgExploding[7] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame8.png");
            imgExploding[8] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame9.png");
            imgExploding[9] = Res.LoadBitmap("InvadiansImages/EditedExplosion2/Frame10.png");

            imgInvulnerable[0] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0001.png");
            imgInvulnerable[1] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0002.png");
            imgInvulnerable[2] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0003.png");
            imgInvulnerable[3] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0004.png");
            imgInvulnerable[4] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0005.png");
            imgInvulnerable[5] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0006.png");
            imgInvulnerable[6] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0007.png");
            imgInvulnerable[7] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0008.png");
            imgInvulnerable[8] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0009.png");
            imgInvulnerable[9] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0010.png");
            imgInvulnerable[10] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0011.png");
            imgInvulnerable[11] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0012.png");
            imgInvulnerable[12] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0013.png");
            imgInvulnerable[13] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0014.png");
            imgInvulnerable[14] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0015.png");
            imgInvulnerable[15] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0016.png");
            imgInvulnerable[16] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0017.png");
            imgInvulnerable[17] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0018.png");
            imgInvulnerable[18] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0019.png");
            imgInvulnerable[19] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0020.png");
            imgInvulnerable[20] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0021.png");
            imgInvulnerable[21] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0022.png");
            imgInvulnerable[22] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0023.png");
            imgInvulnerable[23] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0024.png");
            imgInvulnerable[24] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0025.png");
            imgInvulnerable[25] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0026.png");
            imgInvulnerable[26] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0027.png");
            imgInvulnerable[27] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0028.png");
            imgInvulnerable[28] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0029.png");
            imgInvulnerable[29] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0030.png");
            imgInvulnerable[30] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0031.png");
            imgInvulnerable[31] = Res.LoadBitmap("InvadiansImages/Final/PlayerShip0032.png");

            imgLife = Res.LoadBitmap("InvadiansImages/Final/ExtraLifeCropped.png");

            BlueAlien[0] = Res.LoadBitmap("InvadiansImages/Final/Alien40001.png");
            BlueAlien[1] = Res.LoadBitmap("InvadiansImages/Final/Alien40002.png");
            BlueAlien[2] = Res.LoadBitmap("InvadiansImages/Final/Alien40003.png");
            BlueAlien[3] = Res.LoadBitmap("InvadiansImages/Final/Alien40004.png");
            BlueAlien[4] = Res.LoadBitmap("InvadiansImages/Final/Alien40005.png");
            BlueAlien[5] = Res.LoadBitmap("InvadiansImages/Final/Alien40006.png");
            BlueAlien[6] = Res.LoadBitmap("InvadiansImages/Final/Alien40007.png");
            BlueAlien[7] = Res.LoadBitmap("InvadiansImages/Final/Alien40008.png");

            // Purple and red use the same ping-pong ordering; yellow and blue have eight frames
            // played in file order.
            PurpleAlien[0] = Res.LoadBitmap("InvadiansImages/Final/Alien20001.png");
            PurpleAlien[1] = Res.LoadBitmap("InvadiansImages/Final/Alien20002.png");
            PurpleAlien[2] = Res.LoadBitmap("InvadiansImages/Final/Alien20003.png");
            PurpleAlien[3] = Res.LoadBitmap("InvadiansImages/Final/Alien20004.png");
            PurpleAlien[4] = Res.LoadBitmap("InvadiansImages/Final/Alien20005.png");
            PurpleAlien[5] = Res.LoadBitmap("InvadiansImages/Final/Alien20006.png");
            PurpleAlien[6] = Res.LoadBitmap("InvadiansImages/Final/Alien20007.png");
            PurpleAlien[7] = Res.LoadBitmap("InvadiansImages/Final/Alien20008.png");
            PurpleAlien[8] = Res.LoadBitmap("InvadiansImages/Final/Alien20007.png");
            PurpleAlien[9] = Res.LoadBitmap("InvadiansImages/Final/Alien20006.png");
            PurpleAlien[10] = Res.LoadBitmap("InvadiansImages/Final/Alien20005.png");
            PurpleAlien[11] = Res.LoadBitmap("InvadiansImages/Final/Alien20004.png");
            PurpleAlien[12] = Res.LoadBitmap("InvadiansImages/Final/Alien20003.png");
            PurpleAlien[13] = Res.LoadBitmap("InvadiansImages/Final/Alien20002.png");

            RedAlien[0] = Res.LoadBitmap("InvadiansImages/Final/Alien30001.png");
            RedAlien[1] = Res.LoadBitmap("InvadiansImages/Final/Alien30002.png");
            RedAlien[2] = Res.LoadBitmap("InvadiansImages/Final/Alien30003.png");
            RedAlien[3] = Res.LoadBitmap("InvadiansImages/Final/Alien30004.png");
            RedAlien[4] = Res.LoadBitmap("InvadiansImages/Final/Alien30005.png");
            RedAlien[5] = Res.LoadBitmap("InvadiansImages/Final/Alien30006.png");
            RedAlien[6] = Res.LoadBitmap("InvadiansImages/Final/Alien30007.png");
            RedAlien[7] = Res.LoadBitmap("InvadiansImages/Final/Alien30008.png");
            RedAlien[8] = Res.LoadBitmap("InvadiansImages/Final/Alien30007.png");
            RedAlien[9] = Res.LoadBitmap("InvadiansImages/Final/Alien30006.png");
            RedAlien[10] = Res.LoadBitmap("InvadiansImages/Final/Alien30005.png");
            RedAlien[11] = Res.LoadBitmap("InvadiansImages/Final/Alien30004.png");
            RedAlien[12] = Res.LoadBitmap("InvadiansImages/Final/Alien30003.png");
            RedAlien[13] = Res.LoadBitmap("InvadiansImages/Final/Alien30002.png");

            YellowAlien[0] = Res.LoadBitmap("InvadiansImages/Final/Alien0001.png");
            YellowAlien[1] = Res.LoadBitmap("InvadiansImages/Final/Alien0002.png");
            YellowAlien[2] = Res.LoadBitmap("InvadiansImages/Final/Alien0003.png");
            YellowAlien[3] = Res.LoadBitmap("InvadiansImages/Final/Alien0004.png");
            YellowAlien[4] = Res.LoadBitmap("InvadiansImages/Final/Alien0005.png");
            YellowAlien[5] = Res.LoadBitmap("InvadiansImages/Final/Alien0006.png");
            YellowAlien[6] = Res.LoadBitmap("InvadiansImages/Final/Alien0007.png");
            YellowAlien[7] = Res.LoadBitmap("InvadiansImages/Final/Alien0008.png");

            ExplodingAlien[0] = Res.LoadBitmap("InvadiansImages/playership/PlayerExploding1.png");
            ExplodingAlien[1] = Res.LoadBitmap("InvadiansImages/playership/PlayerExploding2.png");
            ExplodingAlien[2] = Res.LoadBitmap("InvadiansImages/playership/PlayerExploding3.png");
            ExplodingAlien[3] = Res.LoadBitmap("InvadiansImages/playership/PlayerExploding4.png");
            }
            catch (Exception)
            {
                // A failed load nulls every sprite array and single sprite, so the children
                // receive null rather than half-filled arrays; the backdrop bitmap keeps whatever
                // value it had reached.
                imgShip = null;
                imgExploding = null;
                imgInvulnerable = null;
                imgLife = null;
                BlueAlien = null;
                PurpleAlien = null;
                RedAlien = null;
                YellowAlien = null;
                ExplodingAlien = null;
            }

            // The backdrop is added first so it sits beneath everything added later, and it stays
            // collapsed until the first DrawScreen.
            imgBackDrop = new Image();
            imgBackDrop.Source = bmimgBackDrop;
            Layer.Children.Add(imgBackDrop);
            Res.SetPos(imgBackDrop, 0, 0);
            imgBackDrop.Visibility = Visibility.Collapsed;

            // The children are given the constructor parameters directly, since the fields are not
            // yet assigned at this point.
            playerShip = new PlayerShip(layer, imgShip, imgExploding, imgInvulnerable, imgLife, ScreenWidth, ScreenHeight);
            projectiles = new Projectiles(layer, ScreenWidth, ScreenHeight);
            convoy = new Convoy(layer, YellowAlien, RedAlien, PurpleAlien, BlueAlien, ExplodingAlien, ScreenWidth, ScreenHeight);
            this.ScreenWidth = ScreenWidth;
            this.ScreenHeight = ScreenHeight;
            // Must run before any AlterLevelDigits call, which repositions and clips the images
            // created here.
            CreateLevelDigits();

            // Both displays start at 0 and use the same offsets and flag that DrawScreen passes to
            // DrawNumber for each score.
            DisplayHiScore = new NumberDisplay(Layer, Number, CurrentHiScore, 0, 0, false);
            DisplayCurrentScore = new NumberDisplay(Layer, Number, PointsWon, ScreenWidth-1, 0, true);
        }

        /// <summary>
        /// Resets all per-game state for level 1 and starts the level banner timer; it must be
        /// called after construction and before the first Update.
        /// </summary>
        public void StartNewGame(int currentHiScore)
        {
            // TickCount goes negative once the machine has been up long enough. Subtracting
            // Int32.MinValue keeps the reading non-negative and counting on modulo 2^31, so a tick
            // of -5 becomes 2147483643. The same folding is used everywhere this class reads the
            // clock, and differences are taken modulo 2^31, so timestamps stay comparable across
            // the wrap.
            int tm1 = System.Environment.TickCount;
            if (tm1 < 0)
                tm1 -= Int32.MinValue;

            Level = 1;
            LastUpdateTime = tm1;
            playerShip.Reset();
            convoy.InitLevel((short)Level);
            DisplayingLevel = true;
            DisplayLevelStartTime = tm1;
            PointsWon = 0;
            CurrentHiScore = currentHiScore;
            // Clears any missiles still in flight from a previous game.
            projectiles.DeleteAllLiveProjectiles();

            AlterLevelDigits(1);
            DisplayHiScore.AlterNumber(currentHiScore);
        }

        /// <summary>
        /// Advances one frame. The order is: move the ship, steer homing missiles toward the
        /// convoy, move projectiles, move the convoy, then let aliens act using the ship's
        /// position. After that it checks ship-alien contact, resolves projectile hits, lets the
        /// ship fire, and times out the banner.
        /// </summary>
        public void Update()
        {
            int PointsScored = 0;

            int tm1 = System.Environment.TickCount;
            if (tm1 < 0)
                tm1 -= Int32.MinValue;

            long tm2 = tm1;
            // Masking with Int32.MaxValue takes the difference modulo 2^31. For example, a
            // previous reading of 2147483640 and a new one of 10 give 10 - 2147483640 =
            // -2147483630, which masks to 18: 7 ticks up to the top value, 1 to wrap to 0 and 10
            // more.
            long tmDelta = (tm2 - LastUpdateTime) & Int32.MaxValue;

            LastUpdateTime = tm2;

            playerShip.UpdatePlayer(tmDelta, tm2);
            projectiles.MoveHomingMissiles(tmDelta, convoy);
            projectiles.UpdateProjectiles(tmDelta);
            convoy.UpdateConvoy(tmDelta);

            // Aliens decide after the convoy has moved, using the ship's current position and
            // time, and may add shots to projectiles.
            convoy.AlienDecisions(playerShip.XPos(), playerShip.YPos(), tm2, projectiles);

            // Reaching the ground explodes the ship only if it is still active, so an exploding or
            // destroyed ship is not triggered again.
            if (convoy.ReachedGround() && playerShip.IsActive())
                playerShip.SetToExplode();

            if (playerShip.IsActive()) // Player is active - and so we check for collisions
            {
                // The ship is tested as three boxes: wings, then fuselage, then nose cone. A
                // negative result means no hit, so only the first part that collides is scored,
                // and at most one ship-alien collision counts per frame.
                PointsScored = convoy.DetectCollision(playerShip.GetWingsLeftX(), playerShip.GetWingsRightX(), playerShip.GetWingsTopY(), playerShip.GetWingsBottomY());
                if (PointsScored < 0)
                    PointsScored = convoy.DetectCollision(playerShip.GetFuselageLeftX(), playerShip.GetFuselageRightX(), playerShip.GetFuselageTopY(), playerShip.GetFuselageBottomY());
                if (PointsScored < 0)
                    PointsScored = convoy.DetectCollision(playerShip.GetNoseConeLeftX(), playerShip.GetNoseConeRightX(), playerShip.GetNoseConeTopY(), playerShip.GetNoseConeBottomY());

                // Zero is a real hit worth no points, which is why the test is >= 0 and not > 0.
                if (PointsScored >= 0) // if we get here an alien has collided with the player object - the alien has been destroyed and points awarded
                {
                    PointsWon += PointsScored;
                    playerShip.SetToExplode();
                }
                
            }

            // Projectile hits are scored whether or not the ship is active.
            PointsWon += projectiles.CheckForCollisions(playerShip, convoy);
            playerShip.Shooting(projectiles);

            if (DisplayingLevel)
            {
                // The same modulo 2^31 difference as the frame delta: the banner shows for 2000
                // ticks, even across a wrap of the counter.
                if (((tm2 - DisplayLevelStartTime) & Int32.MaxValue) >= 2000)
                    DisplayingLevel = false;
            }
            DisplayCurrentScore.AlterNumber(PointsWon);

        }

        /// <summary>
        /// Refreshes every visual element from the current state and always returns true.
        /// </summary>
        public bool DrawScreen()
        {
            // The backdrop first becomes visible here, so nothing shows before the first draw.
            imgBackDrop.Visibility = Visibility.Visible;
            DrawNumber(CurrentHiScore, 0, 0, false);
            DrawNumber(PointsWon, ScreenWidth - 1, 0, true);
            DrawLevel(DisplayingLevel);
            playerShip.Draw();
            playerShip.DrawScreenInfo();

            projectiles.DrawProjectiles();
            convoy.DrawConvoy();
            return true;
        }

        /// <summary>
        /// While the banner is active, it shows all five letters and the units digit, and shows the
        /// tens digit only from level 10 upward; otherwise every banner image is hidden. The choice
        /// is made from the DisplayingLevel field.
        /// </summary>
        private void DrawLevel(bool displayLevel)
        {
            if (DisplayingLevel)
            {
                foreach (Image img in imgLevelLetters)
                {
                    img.Visibility = Visibility.Visible;
                }
                if (Level > 9)
                    imgLevelDigit1.Visibility = Visibility.Visible;
                else
                    imgLevelDigit1.Visibility = Visibility.Collapsed;
                imgLevelDigit2.Visibility = Visibility.Visible;
            }
            else
            {
                foreach (Image img in imgLevelLetters)
                {
                    img.Visibility = Visibility.Collapsed;
                }
                imgLevelDigit1.Visibility = Visibility.Collapsed;
                imgLevelDigit2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each pressed/released pair forwards a true/false button state to the ship.
        /// </summary>
        public void UpPressed()
        {
            playerShip.UpButtonPressed(true);
        }

        public void DownPressed()
        {
            playerShip.DownButtonPressed(true);
        }

        public void LeftPressed()
        {
            playerShip.LeftButtonPressed(true);
        }

        public void RightPressed()
        {
            playerShip.RightButtonPressed(true);
        }

        public void FirePressed()
        {
            playerShip.FireButtonPressed(true, projectiles);
        }

        /// <summary>
        /// Auto-fire has only a press handler, and it hands the ship the projectile set to fire
        /// into.
        /// </summary>
        public void AutoFirePressed()
        {
            playerShip.AutoFireButtonPressed(projectiles);
        }

        public void UpReleased()
        {
            playerShip.UpButtonPressed(false);
        }

        public void DownReleased()
        {
            playerShip.DownButtonPressed(false);
        }

        public void LeftReleased()
        {
            playerShip.LeftButtonPressed(false);
        }

        public void RightReleased()
        {
            playerShip.RightButtonPressed(false);
        }

        public void FireReleased()
        {
            // No projectile set is passed on release, since nothing is fired.
            playerShip.FireButtonPressed(false, null);
        }
        /// <summary>
        /// Intended to be polled each frame, and it has side effects. For a destroyed ship it calls
        /// NextLife, and the game ends when that returns 0 or less. Otherwise an empty convoy moves
        /// play to the next level.
        /// </summary>
        public bool IsTheGameOver()
        {
            bool GameOver = false;

            if (playerShip.IsDestroyed()) // Player is destroyed (i.e. no lives left?)
            {
                if (playerShip.NextLife()<=0)
                {
                    GameOver = true;
                }
            }
            else
            {
                // Advancing waits until the ship has finished exploding, so a collision with the
                // last alien does not skip straight to the next level.
                if ((convoy.NumAliensPresent() <= 0) && (playerShip.IsExploding() == false))
                {
                    // Sets up the next wave, the banner digits and a fresh banner start time taken
                    // from the same folded clock.
                    Level++;
                    convoy.InitLevel((short)Level);
                    DisplayingLevel = true;
                    AlterLevelDigits(Level);

                    int tm1 = System.Environment.TickCount;
                    if (tm1 < 0)
                        tm1 -= Int32.MinValue;

                    DisplayLevelStartTime = tm1;
                    // The bonus life is granted once, on first reaching level 6, because Level
                    // only ever increases within a game.
                    if (Level == 6)
                        playerShip.ExtraLife();
                }
            }

            return GameOver;
        }

        public int GetPointsWon()
        {
            return PointsWon;
        }
        /// <summary>
        /// Works out a text start position for the value and always returns true.
        /// </summary>
        public bool DrawNumber(int Value, int LeftOffset, int TopOffset, bool RightJustify)
        {
            int x;
            int y= LeftOffset;
            String s;
            int sl;

            if (Number != null)
            {
                s = Value.ToString();
                sl = s.Length;

                x = LeftOffset;

                if (RightJustify)
                {
                    // Right justification allows 9 px per character. For example, 1234 at offset
                    // 639 starts at 639 - 36 = 603.
                    x = LeftOffset - (9 * sl);
                }
                y = TopOffset;
            }
            return true;
        }

        private void DrawLetter(int x, int y, char Letter)
        {
        }

        /// <summary>
        /// Shows one glyph from a strip of 35 x 30 cells in A-to-Z order. The clip selects the cell
        /// in the image's own coordinates, and the image is then moved left by the cell's offset so
        /// the glyph appears at x. For example, 'v' becomes 'V' and then 21, giving a clip at x 735
        /// and the image placed at x - 735.
        /// </summary>
        private void SetLetter(Image imgLetter, int x, int y, char Letter)
        {
            Letter = Char.ToUpper(Letter);
            // Char is unsigned, so any character below 'A' wraps to a large value and fails the <
            // 26 test; such characters leave the image's clip and position unchanged.
            Letter = (char)(Letter - 'A');

            if ((Letter >= 0) && (Letter < 26))
            {
                RectangleGeometry rectGeom = new RectangleGeometry();
                rectGeom.Rect = new Rect(Letter * 35, 0, 35, 30);
                imgLetter.Clip = rectGeom;
                Res.SetPos(imgLetter, x - (35 * Letter), y);
            }
        }

        /// <summary>
        /// Creates the banner images once, all collapsed at the origin. The 12 x 13 digit clips set
        /// here are replaced by the 35 x 30 cells that AlterLevelDigits assigns.
        /// </summary>
        private void CreateLevelDigits()
        {
            imgLevelLetters = new Image[5];

            for (int i = 0; i < 5; i++)
            {
                imgLevelLetters[i] = new Image();
                imgLevelLetters[i].Source = Font;
                Layer.Children.Add(imgLevelLetters[i]);
                Res.SetPos(imgLevelLetters[i], 0, 0);
                imgLevelLetters[i].Visibility = Visibility.Collapsed;
            }

            imgLevelDigit1 = new Image();
            imgLevelDigit1.Source = Number;
            Layer.Children.Add(imgLevelDigit1);
            Res.SetPos(imgLevelDigit1, 0, 0);
            imgLevelDigit1.Visibility = Visibility.Collapsed;

            imgLevelDigit2 = new Image();
            imgLevelDigit2.Source = Number;
            Layer.Children.Add(imgLevelDigit2);
            Res.SetPos(imgLevelDigit2, 0, 0);
            imgLevelDigit2.Visibility = Visibility.Collapsed;

            RectangleGeometry rectGeom = new RectangleGeometry();
            rectGeom.Rect = new Rect(0, 0, 12, 13);
            imgLevelDigit1.Clip = rectGeom;

            RectangleGeometry rectGeom2 = new RectangleGeometry();
            rectGeom2.Rect = new Rect(12, 0, 12, 13);
            imgLevelDigit2.Clip = rectGeom2;
        }

        /// <summary>
        /// Lays out "LEVEL n" around the screen centre with the same clip-and-shift method as
        /// SetLetter. The Level parameter shadows the field. Visibility is left for DrawLevel to
        /// set each frame.
        /// </summary>
        private void AlterLevelDigits(int Level)
        {
            // Two-digit levels shift the letters 8 px further left than the one-digit layout (-94
            // instead of -86) to make room for the extra digit.
            if (Level > 9)
            {
                SetLetter(imgLevelLetters[0], ((ScreenWidth / 2) - 94), ScreenHeight / 2, 'L');
                SetLetter(imgLevelLetters[1], ((ScreenWidth / 2) - 71), ScreenHeight / 2, 'E');
                SetLetter(imgLevelLetters[2], ((ScreenWidth / 2) - 46), ScreenHeight / 2, 'V');
                SetLetter(imgLevelLetters[3], ((ScreenWidth / 2) - 23), ScreenHeight / 2, 'E');
                SetLetter(imgLevelLetters[4], ((ScreenWidth / 2)), ScreenHeight / 2, 'L');

                RectangleGeometry rectGeom = new RectangleGeometry();
                // The tens digit cell is chosen by Level / 10; its glyph lands at centre + 45, and
                // the units glyph at centre + 60.
                rectGeom.Rect = new Rect((Level/10) * 35, 0, 35, 30);
                imgLevelDigit1.Clip = rectGeom;
                Res.SetPos(imgLevelDigit1, ((ScreenWidth / 2) + 45) - (((Level / 10) * 35)), ScreenHeight / 2);

                RectangleGeometry rectGeom2 = new RectangleGeometry();
                rectGeom2.Rect = new Rect((Level % 10) * 35, 0, 35, 30);
                imgLevelDigit2.Clip = rectGeom2;
                // Worked example for level 12 on a 640-wide screen: the centre is 320 and the
                // units cell is at 70, so the image sits at 380 - 70 = 310 and the glyph shows at
                // 380.
                Res.SetPos(imgLevelDigit2, ((ScreenWidth / 2) + 45 + 15) - ((Level % 10) * 35), ScreenHeight / 2);
            }
            else
            {
                // For a single-digit level, the only digit shows at centre + 45. For example,
                // level 3 uses cell x 105, placed at 365 - 105 = 260 on a 640-wide screen.
                SetLetter(imgLevelLetters[0], ((ScreenWidth / 2) - 86), ScreenHeight / 2, 'L');
                SetLetter(imgLevelLetters[1], ((ScreenWidth / 2) - 63), ScreenHeight / 2, 'E');
                SetLetter(imgLevelLetters[2], ((ScreenWidth / 2) - 38), ScreenHeight / 2, 'V');
                SetLetter(imgLevelLetters[3], ((ScreenWidth / 2) - 15), ScreenHeight / 2, 'E');
                SetLetter(imgLevelLetters[4], ((ScreenWidth / 2) + 8), ScreenHeight / 2, 'L');

                // The tens digit is hidden here, and DrawLevel also keeps it collapsed for levels
                // below 10.
                imgLevelDigit1.Visibility = Visibility.Collapsed;

                RectangleGeometry rectGeom2 = new RectangleGeometry();
                rectGeom2.Rect = new Rect((Level % 10) * 35, 0, 35, 30);
                imgLevelDigit2.Clip = rectGeom2;
                Res.SetPos(imgLevelDigit2, ((ScreenWidth / 2) + 45) - ((Level % 10) * 35), ScreenHeight / 2);
                DrawNumber(Level, (ScreenWidth / 2) + 22, ScreenHeight / 2, false);
            }

        }
    }
}

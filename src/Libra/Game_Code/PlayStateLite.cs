/*
 * Runs a play screen that hosts a MainGame inside the engine's State framework. Activate starts
 * the music when sound is on, fills layer 0 with a solid background, seeds the frame timer and
 * builds a MainGame on layer 1 that starts from the stored high score. Each Update turns the held
 * state of Left, Right, Space and Enter into one press call and one release call per keystroke,
 * then steps and draws the game, and on game over stores the points and switches to state 0.
 * Escape leaves for state 0 at any time, even while paused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MELTAREX.MELTAREX_Engine;
using Invadians.Game_Code.InvadiansCode;
using System.Windows.Shapes;
using System.Threading;

namespace Libra.Game_Code
{
    public class PlayStateLite : State
    {
        private bool bMousePressed = false;
        /// <summary>
        /// Each flag holds whether its key was down on the previous frame, so MainGame gets a
        /// single press call when the key goes down and a single release call when it comes up, not
        /// one call per frame.
        /// </summary>
        private bool bLeftKeyPressed = false;
        private bool bRightKeyPressed = false;
        private bool bFireKeyPressed = false;
        private bool bEnterKeyPressed = false;
        private bool bLetterKeyPressed = false;

        /// <summary>
        /// Stays null until Activate builds it, and Update skips all game work while it is null.
        /// </summary>
        private Invadians.Game_Code.InvadiansCode.MainGame mainGame = null;

        /////////////////////////////////////////////////////////////////////////
        /// \brief 
        /// Activate callback starting the music, the background and a new game.
        /////////////////////////////////////////////////////////////////////////
        public override void Activate()
        {
            // The music starts only when all sound is on.
            if (Game.SoundStatus == Game.STATUS_SOUND_ON)
                Game.PlayMusic(this, "data/another_dimension_30_loop_A2Loop-1.wma");

            // The calls below use _layers[0] for the background and _layers[1] for the game, so
            // the layer count of 2 given here must cover both.
            InitCamera(null, 2, null);

            CreateBG();
            // Called only to record the current tick in LastTick; the elapsed time it returns is
            // discarded.
            TimeSinceLastFrame();
            // The width and height given here, 360 and 480, match the background rectangle made in
            // CreateBG.
            mainGame = new MainGame(_layers[1], Res.LoadBitmap("InvadiansImages/font/NumbersTransparentComplete.png"), Res.LoadBitmap("InvadiansImages/font/alphabetfonttransparentcomplete.png"), 360, 480);
            mainGame.StartNewGame(Game.HiScore);

        }

        /// <summary>
        /// TickCount from the latest call to TimeSinceLastFrame, folded to a non-negative value.
        /// </summary>
        private int LastTick;

        /////////////////////////////////////////////////////////////////////////
        /// \brief
        /// OnLostFocus callback keeping the game running when focus is lost
        /////////////////////////////////////////////////////////////////////////
        public override void OnLostFocus()
        {
            Game.Pause(false);
        }

        /////////////////////////////////////////////////////////////////////////
        /// \brief 
        /// Runs the game and allows user to close the game to go back to the title screen.
        /////////////////////////////////////////////////////////////////////////
        public override void Update()
        {
            // Check keys
            if (KeyMgr.Down(Key.Escape))
                Game.SwitchState(0);
            else
            {
                // Check pause
                if (Game.Paused())
                    return;

                // Reached only when the game is not paused, so a paused frame also skips
                // base.Update below.
                if (mainGame != null)
                {
                    // Blocks the calling thread for 20 ms on every unpaused frame with a game,
                    // adding that delay to each step.
                    Thread.Sleep(20);

                    if (KeyMgr.Down(Key.Left))
                    {
                        // Pressed
                        if (!bLeftKeyPressed)
                        {
                            mainGame.LeftPressed();
                            bLeftKeyPressed = true;
                        }
                    }
                    else // released
                    {
                        if (bLeftKeyPressed)
                        {
                            mainGame.LeftReleased();
                            bLeftKeyPressed = false;
                        }
                    }

                    if (KeyMgr.Down(Key.Right))
                    {
                        // Pressed
                        if (!bRightKeyPressed)
                        {
                            mainGame.RightPressed();
                            bRightKeyPressed = true;
                        }
                    }
                    else // released
                    {
                        if (bRightKeyPressed)
                        {
                            mainGame.RightReleased();
                            bRightKeyPressed = false;
                        }
                    }

                    if (KeyMgr.Down(Key.Space))
                    {
                        // Pressed
                        if (!bFireKeyPressed)
                        {
                            mainGame.FirePressed();
                            bFireKeyPressed = true;
                        }
                    }
                    else // released
                    {
                        if (bFireKeyPressed)
                        {
                            mainGame.FireReleased();
                            bFireKeyPressed = false;
                        }
                    }

                    // Enter drives the same fire calls as Space but keeps its own flag, so holding
                    // both keys sends FirePressed twice, and each release sends its own
                    // FireReleased.
                    if (KeyMgr.Down(Key.Enter))
                    {
                        // Pressed
                        if (!bEnterKeyPressed)
                        {
                            mainGame.FirePressed();
                            bEnterKeyPressed = true;
                        }
                    }
                    else // released
                    {
                        if (bEnterKeyPressed)
                        {
                            mainGame.FireReleased();
                            bEnterKeyPressed = false;
                        }
                    }

                    // All key changes for this frame reach the game before it is stepped and
                    // drawn.
                    mainGame.Update();
                    mainGame.DrawScreen();

                    // The points are stored in Game.CurrentScore before leaving for state 0.
                    if (mainGame.IsTheGameOver())
                    {
                        Game.CurrentScore = mainGame.GetPointsWon();
                        Game.SwitchState(0);
                    }
                }              
                base.Update();
            }
        }

        private void CreateBG()
        {

            Rectangle bg = new Rectangle();
            bg.Width = 360;
            bg.Height = 480;
            // Alpha 255 makes the fill fully opaque.
            bg.Fill = new SolidColorBrush(Color.FromArgb(255, 142, 197, 255));

            _layers[0].Children.Add(bg);

        }

        private double TimeSinceLastFrame()
        {
            double lastTime;

            int ticks = System.Environment.TickCount;

            // TickCount becomes negative after it wraps, and this folds it back to a non-negative
            // value, modulo 2^31 like the difference below.
            if (ticks < 0)
                ticks -= int.MinValue;


            // Masking with int.MaxValue keeps the difference within 0 to 2^31-1 even after a wrap.
            // With LastTick 1000 and ticks 1500, 500 is returned as 0.5 seconds; with LastTick
            // 2147483000 and a folded ticks of 200, the difference -2147482800 masks to 848,
            // giving 0.848 seconds.
            lastTime = ((ticks - LastTick) & int.MaxValue) / 1000.0f;
            LastTick = ticks;

            return lastTime;
        }
    }


}

/*
 * Runs the title menu as a game state: Activate builds a MainMenu from two font bitmaps at 360 by
 * 480, gives it the last game's score and draws it. Update then runs once per frame, polls KeyMgr
 * for mouse and key state, and passes each new press to the menu. Each input is forwarded only
 * when it goes from up to down, tracked by one flag per input, so a held key fires once. When the
 * menu's mouse or fire handler returns 1, the game switches to state 1.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MELTAREX.MELTAREX_Engine;

using Libra.Game_Code;

using System.Threading;
using Invadians.Game_Code.InvadiansCode;

namespace Libra.Game_Code

{
    public class MenuStateLite : State
    {
        /// <summary>
        /// Each flag records that its input was down on the previous Update, so a press is acted on
        /// once and is re-armed only after release.
        /// </summary>
        private bool bMousePressed = false;

        private bool bLeftKeyPressed = false;
        private bool bRightKeyPressed = false;
        private bool bUpKeyPressed = false;
        private bool bDownKeyPressed = false;
        private bool bFireKeyPressed = false;
        private bool bEnterKeyPressed = false;

        /// <summary>
        /// All letter keys share this one flag: after a letter is taken, no further letter
        /// registers until every letter key is up, even if a different letter is pressed while the
        /// first is held.
        /// </summary>
        private bool bLetterKeyPressed = false;

        
        MainMenu mainMenu;

        /// <summary>
        /// Cleared on the first Activate, so the click-to-begin prompt appears only the first time
        /// the menu is entered.
        /// </summary>
        private bool FirstCallToActivate = true;

        public override void Activate()
        {
            // Re-applies the current mute setting: Muted() returning true leads to Mute(true), and
            // false leads to Mute(false).
            if( Game.Muted() )
                this.OnSoundOn();
            else
                OnSoundOff();

            mainMenu = new MainMenu( this, Res.LoadBitmap(  "InvadiansImages/font/NumbersTransParentComplete.png") , Res.LoadBitmap( "InvadiansImages/font/alphabetfonttransparentcomplete.png")  , 360, 480 );

            // Passes the score from the previous game so the menu can handle it in the high-score
            // table before the first draw; it is handed over once, so a game left with Escape
            // hands over none.
            mainMenu.GameHasFinished( Game.CurrentScore );
            // After this, a later Activate passes 0 unless a game has set a new score in between.
            Game.CurrentScore = 0;
            mainMenu.DrawScreen();


            Game.EnsureFocusIsSet();

            if ( FirstCallToActivate )
            {
                mainMenu.ShowClickToBegin( this );
                FirstCallToActivate = false;
            }

            
        }

        public override void Update()
        {
            // Blocks the calling thread for 20 ms on every frame, which holds menu polling to at
            // most about 50 updates per second.
            Thread.Sleep( 20 );

            // mainMenu is null until the first Activate, so Update does nothing before then.
            if ( mainMenu != null )
            {
                if ( KeyMgr.MouseDown() && !bMousePressed )
                {
                    Game.EnsureFocusIsSet();
                    // Mouse coordinates are truncated to whole pixels before the menu hit-tests
                    // them.
                    if ( mainMenu.MousePressed( (int)KeyMgr.MousePoint().X, (int)KeyMgr.MousePoint().Y ) == 1 )
                        Game.SwitchState( 1 );
                    
                    bMousePressed = true;
                }
                else if ( !KeyMgr.MouseDown() && bMousePressed )
                {
                    bMousePressed = false;
                }

                if ( KeyMgr.Down( Key.Left ) && !bLeftKeyPressed  )
                {
                    mainMenu.LeftPressed();
                    bLeftKeyPressed = true;
                }
                else
                    if ( !KeyMgr.Down( Key.Left ) && bLeftKeyPressed )
                        bLeftKeyPressed = false;

                if ( KeyMgr.Down( Key.Right ) && !bRightKeyPressed )
                {
                    mainMenu.RightPressed();
                    bRightKeyPressed = true;
                }
                else
                    if ( !KeyMgr.Down( Key.Right ) && bRightKeyPressed)
                        bRightKeyPressed = false;

                if ( KeyMgr.Down( Key.Up ) && !bUpKeyPressed )
                {
                    mainMenu.UpPressed();
                    bUpKeyPressed = true;
                }
                else
                    if ( !KeyMgr.Down( Key.Up ) && bUpKeyPressed )
                        bUpKeyPressed = false;

                if ( KeyMgr.Down( Key.Down ) && !bDownKeyPressed )
                {
                    mainMenu.DownPressed();
                    bDownKeyPressed = true;
                }
                else
                    if ( !KeyMgr.Down( Key.Down ) && bDownKeyPressed)
                        bDownKeyPressed = false;

                // Space and Enter both call FirePressed but keep separate flags, so pressing one
                // while the other is held still fires.
                if ( KeyMgr.Down( Key.Space ) && !bFireKeyPressed)
                {
                    if ( mainMenu.FirePressed() == 1 )
                        Game.SwitchState( 1 );

                    bFireKeyPressed = true;

                }
                else
                    if ( !KeyMgr.Down( Key.Space ) && bFireKeyPressed )
                        bFireKeyPressed = false;

                if ( KeyMgr.Down( Key.Enter ) && !bEnterKeyPressed )
                {
                    if ( mainMenu.FirePressed() == 1 )
                        Game.SwitchState( 1 );

                    bEnterKeyPressed = true;
                }
                else
                    if ( !KeyMgr.Down( Key.Enter ) && bEnterKeyPressed )
                        bEnterKeyPressed = false;

                // Letters are read only while the high-score table is taking a name, and only one
                // letter at a time: the first held key from A to Z.
                if ( mainMenu.hiscoreTable_EnteringName() )
                {
                    Key key = KeyMgr.AreAnyLetterKeysPressed();
                    if ( key == Key.None )
                    {
                        bLetterKeyPressed = false;
                    }
                    else
                    {
                        if ( !bLetterKeyPressed )
                        {
                            mainMenu.hiscoreTable_LetterPressed( key );
                            bLetterKeyPressed = true;
                        }
                    }
                }

                // Redrawn every frame after all input has been applied, so this frame's presses
                // are reflected in the same frame.
                mainMenu.DrawScreen();
            }
        }

        private void OnSoundOn()
        {
            Game.Mute( true );
        }
        private void OnSoundOff()
        {
            Game.Mute( false );
        }


    }
}

/*
 * Menu screen. It builds a background and banner once in its constructor, plays background music
 * while active, and ticks a launch clock each frame. While bStarting is true, it counts down
 * disappear_timer and then switches the game to state 1, the play state.
 */
using MELTAREX.MELTAREX_Engine;
using Libra.Game_Code;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Invadians.Game_Code.InvadiansCode;
using System.Windows.Browser;

namespace MELTAREX.MELTAREX_Engine
{
    public class MenuStateLite : State
    {
            /// <summary>
            /// Static, so it is shared by every instance, and each constructor replaces it.
            /// </summary>
            static Launch_Clock clkLaunch;

        public MenuStateLite()
        {
            clkLaunch = new Launch_Clock();
            this.CreateGraphics();
        }
        
    
    
        static private bool bStarting;
        BitmapImage bmpInvadings;
        Rectangle rctInvadings;

        TextDisplay txt1;

        private double disappear_timer = 0.5;

        // Update: This function is called every frame.
        public override void Update()
        {
            // The clock advances only while its _main_timer is positive.
            if (clkLaunch._main_timer > 0.0f)
            {
               

                clkLaunch.Tick(Game.Elapsed);

            }

            if (bStarting == true)
            {

                // Elapsed is capped at 0.033 s, so the 0.5 s countdown takes at least 16 frames
                // (15 × 0.033 = 0.495).
                disappear_timer -= Game.Elapsed;

                if (disappear_timer <= 0.0f)
                {
                   
                    // Presses are dropped before switching, and SwitchState drops them again after
                    // activating the play state.
                    KeyMgr.ClearKeyPresses();
                    Game.SwitchState(1);

                    bStarting = false;

                }

                // While starting, the frame ends here.
                return;
            }
        }

        // Activate: This is called when the state is the current state for the game.
        public override void Activate()
        {
            base.Activate();
          

            Game.StopMusic();
            // The music element is added to this state's canvas, so it lives inside the menu's
            // visual subtree.
            Game.PlayMusic(this, Globals.strSound_Background_music);
        }

        // Deactivate: This is called when the state is no longer the current state for the game.
        public override void Deactivate()
        {
            base.Deactivate();
            EZUI.ClearButtons();
        }

        void CreateGraphics()
        {
        

            // The background texture:
            Rectangle background_TextureMenuState = MELTAREX.MELTAREX_Engine.Res.LoadRectangle(Globals.strbmpBackground_texture, 740, 700);
            // Both pictures use ZIndex 0. The background is added first, and with equal ZIndex
            // later children draw on top, so the banner covers it.
            Canvas.SetZIndex(background_TextureMenuState, 0);
            Res.SetPos(background_TextureMenuState, 0, 0);
        

            this.Children.Add(background_TextureMenuState);

            bmpInvadings = Res.LoadBitmap(Globals.strbmpMenu_State_Banner);

            rctInvadings = new Rectangle();
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = bmpInvadings;
            // With Stretch.None the banner keeps its natural size inside the 222 by 112 rectangle
            // instead of being scaled.
            brush.Stretch = Stretch.None;
            rctInvadings.Width = 222;
            rctInvadings.Height = 112;
            rctInvadings.Fill = brush;
            Canvas.SetZIndex(rctInvadings, 0);
            Res.SetPos(rctInvadings, 260, 340-40);

            this.Children.Add(rctInvadings);
            

     
            




            EZUIParam param = new EZUIParam();

            bStarting = false;


            // An empty string creates no character Images yet; a later AlterText builds them.
            txt1 = new TextDisplay(this, Res.LoadBitmap("alphabet_hud.png"), "", 370, 390-40,false,false);
			    
			    }
    }
}

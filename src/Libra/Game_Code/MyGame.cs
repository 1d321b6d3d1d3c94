/*
 * Concrete game. Its Init points resource loading at the "data" folder of InvadingPhaseILarge,
 * registers the menu as state 0 and play as state 1, and starts on the menu.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using MELTAREX.MELTAREX_Engine;

namespace Libra.Game_Code
{
    public class MyGame : MELTAREX.MELTAREX_Engine.Game
    {
        public MyGame(UserControl mainControl, Canvas mainCanvas, uint gameWidth,
                uint gameHeight, List<string> parameters)
            : base(mainControl, mainCanvas, gameWidth, gameHeight, parameters)
        {
        }

        // Init: set up the resources and the menu and play states, then start with the menu.
        protected override void Init()
        {
            URL = "http://challenge.example/index.php";
            Res.Setup("InvadingPhaseILarge", "data");

            // The order matters, because states are indexed by AddState order and the menu
            // switches to index 1 to begin play.
            AddState(new MenuStateLite());
            AddState(new PlayStateLite());

            SwitchState(0);
        }
    }
}

/*
 * Host control that builds the game after its XAML loads. It hands MyGame this control, the
 * LayerNum9 canvas, a 740 by 700 area and the start-up parameters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MELTAREX.MELTAREX_Engine;
using System.Collections.Generic;

namespace InvadingPhaseILarge
{
    public partial class MainPage : UserControl
    {
        public MainPage(List<string> parameters)
        {
            InitializeComponent();

            // Instantiate your Game, passing all the important parameters to it:
            new Libra.Game_Code.MyGame(this, LayerNum9, 740, 700,
                parameters);
        }
    }
}

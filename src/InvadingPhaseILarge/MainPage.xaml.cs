/*
 * Builds the page's XAML tree, then hands the page, its LayoutRoot, a 360×480 play size and the
 * startup parameters to MyGame.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using Libra.Game_Code;

namespace InvadingPhaseILarge
{
    public partial class MainPage : UserControl
    {
        public MainPage(List<string> parameters)
        {
            InitializeComponent();
            MyGame GameInstance = new MyGame(this, LayoutRoot, 360, 480, parameters);    
        }
    }
}

// The part of App that the build writes from App.xaml.
namespace InvadingPhaseILarge
{
    public partial class App : System.Windows.Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/InvadingPhaseILarge;component/App.xaml", System.UriKind.Relative));
        }
    }
}

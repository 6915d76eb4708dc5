namespace CalsaLia
{
    /// <summary>Shown while Loader.LoadAsync runs; its SplashScreenViewModel reports the steps.</summary>
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}

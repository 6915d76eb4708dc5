namespace ZenreVex.Hud
{
    public partial class HudMenuView
    {
        public HudMenuView()
        {
            // The view's markup elements exist only after this call.
            InitializeComponent();
        }
    }
}

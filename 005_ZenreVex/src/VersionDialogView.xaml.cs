namespace ZenreVex
{
    /// <summary>The main window's update area (PART_UpdateView).</summary>
    public partial class VersionDialogView
    {
        public VersionDialogView()
        {
            InitializeComponent();
        }
    }
}

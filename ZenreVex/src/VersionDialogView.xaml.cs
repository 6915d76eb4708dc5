namespace ZenreVex
{
    /// <summary>The main window's update area (PART_UpdateView): the newer version, MainWindowViewModel.NewVersion.</summary>
    public partial class VersionDialogView
    {
        public VersionDialogView()
        {
            InitializeComponent();
        }
    }
}

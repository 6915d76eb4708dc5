namespace ZenreVex.Common
{
    /// <summary>Shown while ApplicationHelper.ShutDown saves the statistics changed by auto-import.</summary>
    public partial class ShutDownWindow
    {
        public ShutDownWindow()
        {
            InitializeComponent();
        }
    }
}

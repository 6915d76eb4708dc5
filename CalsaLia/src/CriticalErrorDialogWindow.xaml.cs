namespace CalsaLia
{
    /// <summary>The fatal error dialog of App's unhandled-exception handlers; the program shuts down after it.</summary>
    public partial class CriticalErrorDialogWindow
    {
        public CriticalErrorDialogWindow()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research window (RangeResearchViewModel): the reports, the selected one's form,
    /// its build and its result.
    /// </summary>
    public partial class RangeResearchWindow : Window
    {
        private static RangeResearchWindow current;

        public RangeResearchWindow()
        {
            DataContext = new RangeResearchViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// One window at a time: a second call brings the open one to the front.
        /// </summary>
        public static void ShowWindow()
        {
            if (current == null)
            {
                current = new RangeResearchWindow();
                current.Closed += (s, e) => current = null;
                current.Show();
            }

            current.Activate();
        }
    }
}

namespace ZenreVex.Import
{
    /// <summary>The cards animation in the centre of the main window.</summary>
    public partial class ImportAnimatedCardsView
    {
        public ImportAnimatedCardsView()
        {
            InitializeComponent();
        }
    }
}

namespace ZenreVex.Common
{
	public partial class SwitchProfileGametypeDialogView
	{
		/// <summary>
		/// Builds the view from its XAML.
		/// </summary>
		public SwitchProfileGametypeDialogView()
		{
			InitializeComponent();
		}
	}
}

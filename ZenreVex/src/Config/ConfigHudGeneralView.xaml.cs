namespace ZenreVex.Config
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ConfigHudGeneralView.xaml
	/// </summary>
	public partial class ConfigHudGeneralView : UserControl
	{
	}
}

namespace ZenreVex.Config
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ConfigPreflopDiagramView.xaml
	/// </summary>
	public partial class ConfigPreflopDiagramView : UserControl
	{
	}
}

using System.Windows.Controls;

namespace ZenreVex.Common
{
	/// <summary>
	/// Interaction logic for SwitchProfileGametypeDialogView.xaml
	/// </summary>
	public partial class SwitchProfileGametypeDialogView : UserControl
	{
	}
}

using System.Windows.Controls;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Appearance comes from elsewhere. Behaviour is attached in HudMenuLogical.GetRootView.
	/// </summary>
	public partial class HudMenuView : UserControl
	{
	}
}

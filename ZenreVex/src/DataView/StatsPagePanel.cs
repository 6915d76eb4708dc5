using System.Windows.Controls;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The panel of a stat page: each item sits at its own margin (its place in the page), and the
	/// panel takes the size of the items together.
	/// </summary>
	public class StatsPagePanel : Grid
	{
	}
}

namespace ZenreVex.DataView
{
	/// <summary>
	/// Tells a player's badge cells that the badge (data id: the badge id) now applies to him.
	/// </summary>
	public class PlayerBadgeActivatedEventAggregator : PlayerDataEventAggregator<int>
	{
	}
}

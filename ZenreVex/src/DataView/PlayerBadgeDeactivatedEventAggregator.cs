namespace ZenreVex.DataView
{
	/// <summary>
	/// Tells a player's badge cells that the badge (data id: the badge id) no longer applies to him.
	/// </summary>
	public class PlayerBadgeDeactivatedEventAggregator : PlayerDataEventAggregator<int>
	{
	}
}

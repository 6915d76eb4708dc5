using ZenreVex.Database;

namespace ZenreVex.Import.Providers
{
	/// <summary>How many hands the database holds and how many of them are built into statistics.</summary>
	public class HandsCounterDataProvider
	{
		public int HandsCount => DatabaseService.GetHandsCount();

		public int BuiltHandsCount => DatabaseService.GetBuiltHandsCount();
	}
}

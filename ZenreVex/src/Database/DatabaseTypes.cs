using System;

namespace ZenreVex.Database
{
	/// <summary>
	/// Kinds of poker databases: Holdem Manager 1 and 2, PokerTracker 4, and this program's own of
	/// versions 2 and 3.
	/// </summary>
	[Flags]
	public enum DatabaseTypes
	{
		HM1 = 1,
		HM2 = 2,
		PT4 = 4,
		H2N2 = 8,
		H2N3 = 16
	}
}

using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Used when no statistics are at hand: every player counts as a fish.
	/// </summary>
	public class RegHelper_EveryoneFish : IRegHelper
	{
		public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
		{
			return false;
		}

		public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
		{
			return false;
		}
	}
}

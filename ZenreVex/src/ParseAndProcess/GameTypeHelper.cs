using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.ParseAndProcess
{
	public static class GameTypeHelper
	{
		/// <summary>
		/// The first configured game type the hand falls into; null when none.
		/// </summary>
		public static GameTypeOption GetGameTypeOption(Hand hand)
		{
			return ConfigGameTypes.I.GameTypes.FirstOrDefault(x => x.GameType != null && hand.Hits(x.GameType));
		}
	}
}

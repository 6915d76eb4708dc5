using JalriVo;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public static class PlayerSeatInfoLiveExtensions
	{
		public static PlayerInHand ToPlayerInHand(this PlayerSeatInfoLive seat)
		{
			// PocketCards stays null when the seat has none. Blind flags land in the ...First
			// properties, and Stacksize becomes the initial stack.
			return new PlayerInHand(null)
			{
				Nickname = seat.Nickname,
				SeatNmb = seat.SeatNmb,
				InitialStacksize = seat.Stacksize,
				IsDealer = seat.IsDealer,
				IsHero = seat.IsHero,
				PostedSmallBlindFirst = seat.PostedSmallBlind,
				PostedBigBlindFirst = seat.PostedBigBlind,
				PostedSmallBlindOutOfQueue = seat.PostedSmallBlindOutOfQueue,
				PostedBigBlindOutOfQueue = seat.PostedBigBlindOutOfQueue,
				PostedStraddle = seat.PostedStraddle,
				PocketCards = seat.PocketCards?.TryParsePocketCards()
			};
		}
	}
}

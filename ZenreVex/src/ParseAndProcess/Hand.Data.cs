/*
 * Holds one hand. The parse-result constructor copies the stated facts into the initial fields and
 * builds a PlayerInHand for each parsed player and an ActionInHand for each parsed action, grouped
 * by street in the parse order. The computed fields are read here but not set here. Queries look
 * up players, streets and board cards. FindPlayer returns null when nothing matches, while the
 * Get* lookups throw InvalidOperationException with the game number in the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// The state of a hand. What the hand history or the live capture tells is set when the hand is
	/// built; Process computes the rest and may be run again after the hand is changed.
	/// </summary>
	public partial class Hand
	{
		/// <summary>
		/// Static, so shared by every Hand instance.
		/// </summary>
		private static ParseHelper jrz;
		private static IRegHelper jsa;

		public Hand()
		{
		}

		/// <summary>
		/// The players and street lists come out in the parse result's order. Nothing here checks
		/// them against each other, so a nickname in an action may have no matching player until a
		/// lookup throws.
		/// </summary>
		public Hand(HandParseResult parseResult, bool isDynamic = false, bool isPartial = false)
		{
			Room = parseResult.Room;
			GameNumber = parseResult.GameNumber;
			DatePlayed = parseResult.DatePlayed;
			TableName = parseResult.TableName;
			// When the text does not state the table size, it is estimated from the parse result
			// instead.
			TableSize = parseResult.TableSize ?? EstimateTableSize(parseResult);
			Currency = parseResult.Currency;
			IsOmaha = parseResult.IsOmaha;
			IsLimit = parseResult.IsLimit;
			IsPotLimit = parseResult.IsPotLimit;
			IsZoom = parseResult.IsZoom;
			IsTourney = parseResult.IsTourney;
			SBAmount = parseResult.SBAmount;
			BBAmount = parseResult.BBAmount;
			Ante = parseResult.Ante;
			Straddle = parseResult.Straddle;
			ButtonSeatNmb = parseResult.ButtonSeatNmb;
			Heroname = parseResult.Heroname;
			Board = parseResult.Board;
			Rake = parseResult.Rake;
			HasShowDown = parseResult.HasShowDown;
			HH = parseResult.HH;
			IsDynamic = isDynamic;
			// Either flag makes the hand partial: the caller's, or the parser's finding that the
			// text stops before the hand ends.
			IsPartial = isPartial || parseResult.IsPartial;

			if (IsTourney)
			{
				// Built only for tournaments, so TournamentInfo stays null in cash hands. A
				// missing buy-in or fee counts as 0, and a missing tournament currency falls back
				// to the hand's currency.
				TournamentInfo = new HandTournamentInfo
				{
					TournamentId = parseResult.TournamentId,
					BuyIn = parseResult.TournamentBuyIn ?? 0,
					Rake = parseResult.TournamentRake ?? 0,
					Currency = parseResult.TournamentCurrency ?? Currency
				};
			}

			// PocketCards stays null when the parsed player has no card text. The nested
			// TournamentInfo initializer has no "new", so it sets members on the object the
			// PlayerInHand already holds; a player with no finishing place gets 0.
			Players = parseResult.PlayersParseData.Select(x => new PlayerInHand(this)
			{
				Nickname = x.Nickname,
				SeatNmb = x.SeatNmb,
				InitialStacksize = x.Stacksize,
				IsSittingOut = x.IsSittingOut,
				IsHero = x.IsHero,
				PocketCards = x.Cards?.TryParsePocketCards(),
				PostedSmallBlindFirst = x.PostedSmallBlindFirst,
				PostedBigBlindFirst = x.PostedBigBlindFirst,
				PostedSmallBlindOutOfQueue = x.PostedSmallBlindOutOfQueue,
				PostedBigBlindOutOfQueue = x.PostedBigBlindOutOfQueue,
				PostedStraddle = x.PostedStraddle,
				ReturnedBet = x.ReturnedBet,
				PotWonAtSd = x.AmountWon,
				TournamentInfo = {Place = x.FinishedPlace ?? 0, Prize = x.Prize, Bounty = x.Bounty}
			}).ToList();

			// A raise stores RaiseTo rather than Amount, so its Amount is the street total. For
			// example, a raise to 6 over a bet of 2 stores 6, while a call or bet stores the chips
			// it puts in.
			StreetDatas = parseResult.StreetsParseData.Select(x => new StreetData
			{
				Street = x.Street,
				Actions = x.Actions.Select(a => new ActionInHand
				{
					Nickname = a.Nickname,
					Type = a.Type,
					Street = a.Street,
					Amount = a.Type == ActionTypes.Raise ? a.RaiseTo : a.Amount,
					IsAllin = a.IsAllin
				}).ToList()
			}).ToList();
		}

		#region Initial state

		[Initial] public Rooms Room;
		[Initial] public long GameNumber;
		[Initial] public DateTime DatePlayed;
		[Initial] public string TableName;
		[Initial] public int TableSize;
		[Initial] public Currencies Currency;
		[Initial] public double SBAmount;
		[Initial] public double BBAmount;
		/// <summary>Ante per player; 0 without antes.</summary>
		[Initial] public double Ante;
		/// <summary>0 without a straddle.</summary>
		[Initial] public double Straddle;
		[Initial] public bool IsTourney;
		[Initial] public bool IsOmaha;
		[Initial] public bool IsLimit;
		[Initial] public bool IsPotLimit;
		[Initial] public bool IsCap;
		[Initial] public bool IsZoom;
		[Initial] public int ButtonSeatNmb;
		[Initial] public string Heroname;
		[Initial] public bool HasHero;
		[Initial] public List<PlayerInHand> Players = new List<PlayerInHand>();

		public HandTournamentInfo TournamentInfo;
		public List<StreetData> StreetDatas = new List<StreetData>();
		/// <summary>Board cards as back-to-back two-char cards ("AhKd2c"); null preflop.</summary>
		public string Board;
		public RunItTwiceBoard RunItTwiceBoard;
		public double Rake;
		public StringBuilder HH;

		#endregion

		#region Where the hand comes from

		public int IdInDatabase;
		public bool IsDynamic;
		/// <summary>The hand is not over yet, or was cut.</summary>
		public bool IsPartial;
		public bool IsLive;
		public bool IsLiveUnverified;
		public bool IsInInitialState;
		public bool IsStartupDynamicHand;
		public bool IsAnonimousTable;
		public IntPtr TableHwnd;
		public SideSoftware SideSoftware;
		public DynamicMessagesSequence DynamicMessage;
		public GameTypeOption GameTypeOption;

		#endregion

		#region Computed

		public bool HasStraddle => Straddle > 0;
		public bool HasAnte => Ante > 0;
		/// <summary>
		/// Ante over the big blind: an ante of 0.5 with a 2 BB gives 0.25. With BBAmount 0 the
		/// double division yields infinity or NaN rather than throwing.
		/// </summary>
		public double AnteInBb => Ante / BBAmount;
		public bool IsTexasHoldem => !IsOmaha;
		public PokerGames PokerGame => IsOmaha ? PokerGames.Omaha : PokerGames.TexasHoldem;
		public bool ContainsRunItTwice => RunItTwiceBoard != null;
		public string HHString => HH?.ToString();
		/// <summary>
		/// Null when no game-type option is set.
		/// </summary>
		public GameType GameType => GameTypeOption?.GameType;

		/// <summary>The pot before the first action: antes, blinds and straddle (the divisor of
		/// amounts "in M").</summary>
		public double M;
		/// <summary>Players dealt in.</summary>
		public int ActivePlayersCount;
		/// <summary>Players dealt in who have not folded.</summary>
		public int PlayersLeftCount;
		public int EstimatedActivePlayersCountInNextHand;
		/// <summary>Sum of the initial stacks of the players dealt in, in big blinds.</summary>
		public double Chipsum;
		/// <summary>Everything put in the pot, the returned bets excepted.</summary>
		public double FinalPotSize;
		public bool HasShowDown;
		public bool SomebodyDidVip;
		public Streets LastStreet = Streets.Preflop;
		public Streets? LastStreetWithAction;
		public ActionInHand LastAction;

		public PlayerInHand HeroPlayer;
		/// <summary>The hero by his nickname (from the hand or set by the caller).</summary>
		public PlayerInHand HeroPlayerByConfig;
		public PlayerInHand HeroPlayerSitOuted;
		public PlayerInHand PlayerOnStraddle;
		/// <summary>The first player to act preflop.</summary>
		public PlayerInHand FirstPlayerToAct;
		/// <summary>Nickname to "is a regular", by the IRegHelper passed to Process.</summary>
		public Dictionary<string, bool> DicNickname_IsReg = new Dictionary<string, bool>();

		#endregion

		#region Queries

		public PlayerInHand FindPlayer(string nickname)
		{
			return Players.FirstOrDefault(x => x.Nickname == nickname);
		}

		public PlayerInHand GetPlayer(string nickname)
		{
			// Throws when the name lookup returns null, so callers that can accept a missing
			// player should use FindPlayer instead.
			return getPlayer(nickname) ?? throw new InvalidOperationException($"Player \"{nickname}\" not found in hand #{GameNumber}");
		}

		public PlayerInHand GetPlayer(int seatNmb)
		{
			// Returns the first player in list order who sits in that seat.
			return Players.FirstOrDefault(x => x.SeatNmb == seatNmb) ?? throw new InvalidOperationException($"Seat #{seatNmb} not found in hand #{GameNumber}");
		}

		public PlayerInHand GetHero()
		{
			return Players.FirstOrDefault(findHero) ?? throw new InvalidOperationException($"Hero not found in hand #{GameNumber}");
		}

		public PlayerInHand GetDealer()
		{
			// Tries the player matched by searchButton first, and only then the first player whose
			// IsDealer flag is set.
			return Players.FirstOrDefault(searchButton) ?? Players.FirstOrDefault(x => x.IsDealer)
				?? throw new InvalidOperationException($"Dealer not found in hand #{GameNumber}");
		}

		public PlayerInHand GetSmallBlindPlayer()
		{
			// The player flagged as posting the small blind first wins. Otherwise the lookup falls
			// back to the computed Position, so without that flag it finds someone only once
			// positions have been set.
			return Players.FirstOrDefault(x => x.PostedSmallBlindFirst) ?? Players.FirstOrDefault(x => x.Position == Positions.SB)
				?? throw new InvalidOperationException($"Small blind not found in hand #{GameNumber}");
		}

		public PlayerInHand GetBigBlindPlayer()
		{
			return Players.FirstOrDefault(x => x.PostedBigBlindFirst) ?? Players.FirstOrDefault(x => x.Position == Positions.BB)
				?? throw new InvalidOperationException($"Big blind not found in hand #{GameNumber}");
		}

		public PlayerInHand GetStraddlePlayer()
		{
			return Players.FirstOrDefault(x => x.PostedStraddle) ?? throw new InvalidOperationException($"Straddle poster not found in hand #{GameNumber}");
		}

		public IEnumerable<ActionInHand> GetAllActions()
		{
			// Actions come street by street in StreetDatas order, then in each street's own action
			// order.
			return StreetDatas.SelectMany(x => x.Actions);
		}

		public StreetData GetStreetData(Streets street)
		{
			return StreetDatas.FirstOrDefault(x => x.Street == street)
				?? throw new InvalidOperationException($"Hand #{GameNumber} has no {street}");
		}

		/// <summary>The board cards dealt on the street: three on the flop, one on the turn and river.</summary>
		public List<Card> GetCardsOnStreet(Streets street)
		{
			// A null Board gives an empty list, so every street then returns no cards.
			var cards = Board?.GetCards() ?? new List<Card>();
			switch (street)
			{
				case Streets.Flop:
					return cards.Take(3).ToList();
				case Streets.Turn:
				case Streets.River:
					// The single card is picked by the street's numeric value minus one; a Board
					// too short for that index yields an empty list.
					return cards.Skip((int)street - 1).Take(1).ToList();
				default:
					return new List<Card>();
			}
		}

		public bool IsLastActionHerosFold()
		{
			// False when there is no last action or no configured hero; true only when the last
			// action is a fold by the hero's nickname.
			return LastAction != null && LastAction.Type == ActionTypes.Fold && HeroPlayerByConfig != null
				&& LastAction.Nickname == HeroPlayerByConfig.Nickname;
		}

		#endregion
	}
}

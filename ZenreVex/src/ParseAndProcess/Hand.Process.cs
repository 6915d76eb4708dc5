using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
		/// <summary>
		/// Tolerance for comparing chip amounts held as doubles.
		/// </summary>
		private const double Eps = 1e-6;
		/// <summary>
		/// Number of run-outs sampled when three or more board cards are still to come.
		/// </summary>
		private const int AllinRunoutSamples = 1000;

		/// <summary>
		/// Set when this code filled ReturnedBet or PotWonAtSd, so a rerun clears only what it
		/// produced itself and keeps parsed values.
		/// </summary>
		private bool returnedBetsComputed;
		private bool potsWonComputed;

		/// <summary>
		/// Computes everything derived from the seats, the posts and the actions: positions, stacks,
		/// pots and amounts of each action, investments and results, preflop flags, the hero, the
		/// estimates for the next hand. A complete hand from a hand history is verified too. Throws
		/// HandProcessingException on a hand it can't process. Can be run again after the hand is
		/// changed.
		/// </summary>
		public Hand Process(IRegHelper regHelper)
		{
			if (Players == null || Players.Count == 0)
				throw new HandProcessingException($"Hand #{GameNumber} has no players");
			if (BBAmount <= 0)
				throw new HandProcessingException($"Hand #{GameNumber} has no big blind");
			// Nicknames key the replay data and DicNickname_IsReg, and repeats would break both
			// lookups.
			if (Players.Select(x => x.Nickname).Distinct().Count() != Players.Count)
				throw new HandProcessingException($"Nicknames repeat in hand #{GameNumber}");

			// A player marked as sitting out who acts (folds in a tournament) is dealt in.
			var actors = new HashSet<string>(StreetDatas?.SelectMany(x => x.Actions).Select(x => x.Nickname) ?? new string[0]);
			var active = Players.Where(x => !x.IsSittingOut || actors.Contains(x.Nickname)).ToList();
			ActivePlayersCount = active.Count;
			// These limits apply to players dealt in, not to players seated.
			if (ActivePlayersCount < 2 || ActivePlayersCount > 10)
				throw new HandProcessingException($"Hand #{GameNumber} is dealt to {ActivePlayersCount} players");

			StreetDatas = StreetDatas ?? new List<StreetData>();
			// Sorted and written back into the same list instance. Preflop always comes first, so
			// the replay starts with the posts.
			var streets = StreetDatas.OrderBy(x => x.Street).ToList();
			StreetDatas.Clear();
			StreetDatas.AddRange(streets);
			if (StreetDatas.Count == 0 || StreetDatas[0].Street != Streets.Preflop)
				StreetDatas.Insert(0, new StreetData {Street = Streets.Preflop});

			foreach (var player in Players)
			{
				ResetComputedValues(player);
				FillPlayerBlinds(player);
				if (player.PostedStraddle)
					player.BlindPosted = Math.Min(Straddle, player.InitialStacksize - player.DeadMoneyPosted);
			}

			FillHero();
			FillPositions(active);
			PlayerOnStraddle = active.FirstOrDefault(x => x.PostedStraddle);
			GameTypeOption = GameTypeHelper.GetGameTypeOption(this) ?? GameTypeOption.Unrecognized;
			DicNickname_IsReg = Players.ToDictionary(x => x.Nickname, x => regHelper != null && regHelper.IsReg(x.Nickname, Room, GameTypeOption));

			// Street data for run-out streets must exist before the replay, and the results need
			// the replay's investments.
			FillBoard();
			// Only active players get replay data, so an action by anyone else throws.
			var data = active.ToDictionary(x => x.Nickname, x => new CurrentActionData {Player = x, Stack = x.InitialStacksize});
			ReplayActions(active, data);
			FillResults(active);
			FillAllinEv(active);
			FillAmountsWonFromHero(active);
			FillStacks(active);
			FillEstimatesForNextHand(active);

			// Partial and dynamic hands are not final, so they are not verified.
			if (!IsPartial && !IsDynamic)
				VerifyHandHelper.VerifyFinalState(this);

			return this;
		}

		private void ResetComputedValues(PlayerInHand p)
		{
			p.Hand = this;
			if (returnedBetsComputed)
				p.ReturnedBet = 0;
			if (potsWonComputed)
				p.PotWonAtSd = 0;
			p.IsFolded = p.IsWinner = p.WentToSd = p.DidVpip = p.IsFirstToActInHand = false;
			p.OpenRaisedPreflop = p.Did3betPreflop = p.CalledOpenRaisePreflop = p.Called3betPreflop = p.WasHuOnFlop = false;
			p.AllinStreet = null;
			p.EffStackOnFirstAction = p.EffStackAmongVpipedOnFirstAction = p.WinAllInChance = null;
			p.AllInEvDiff = p.AmountWonFromHero = p.InvestmentInHand = p.AmountWonInHand = 0;
			p.EstimatedPositionInNextHand = Positions.None;
			p.EstimatedInitialStackInNextHand = p.EstimatedEffInitialStackInNextHand = 0;
		}

		/// <summary>
		/// The hero is the player named Heroname, else the player flagged as hero.
		/// </summary>
		private void FillHero()
		{
			// A null Heroname matches no one. HeroPlayerByConfig ends up as the hero however he
			// was found.
			HeroPlayerByConfig = Heroname == null ? null : Players.FirstOrDefault(CheckIsHeroFinder);
			HeroPlayer = HeroPlayerByConfig ?? Players.FirstOrDefault(x => x.IsHero);
			if (HeroPlayer != null)
			{
				Heroname = HeroPlayer.Nickname;
				HeroPlayerByConfig = HeroPlayer;
			}

			foreach (var player in Players)
				player.IsHero = player == HeroPlayer;
			HasHero = HeroPlayer != null;
		}

		/// <summary>
		/// Positions from the button's seat (ButtonSeatNmb, else the player marked as dealer). With
		/// no button known the positions the players already have are kept. When the small blind is
		/// missing, the first seat after the button is the big blind.
		/// </summary>
		private void FillPositions(List<PlayerInHand> active)
		{
			var dealer = Players.FirstOrDefault(isButtonPlayer) ?? Players.FirstOrDefault(x => x.IsDealer);
			if (dealer == null)
			{
				// Without a button, the parser must already have set the positions.
				if (active.Any(x => x.Position == Positions.None || x.Position == Positions.UndefinedPos))
					throw new HandProcessingException($"The button of hand #{GameNumber} is unknown");
				return;
			}

			ButtonSeatNmb = dealer.SeatNmb;
			foreach (var player in Players)
				player.IsDealer = isButtonPlayer(player);

			var positions = PositionsHelper.GetPositions(active.Select(x => x.SeatNmb).ToList(), ButtonSeatNmb, HasStraddle, TableSize);
			foreach (var player in Players)
				player.Position = positions.TryGetValue(player.SeatNmb, out var position) ? position : Positions.None;

			var first = active.FirstOrDefault(x => x.Position == Positions.SB);
			// Applies to 3 to 9 players, when the SB seat posted a big blind and nobody posted a
			// small one.
			if (active.Count > 2 && active.Count < 10 && first != null && first.PostedBigBlindFirst && !active.Any(x => x.PostedSmallBlindFirst))
			{
				// An empty seat stands for the missing small blind: seats are doubled so that one
				// fits between the button and the big blind.
				var seats = active.Select(x => x.SeatNmb * 2).ToList();
				// An odd number right after the doubled button can't clash with any doubled real
				// seat. Seats 1 (button), 3 and 5 become 2, 6 and 10, plus 3.
				seats.Add(ButtonSeatNmb * 2 + 1);
				positions = PositionsHelper.GetPositions(seats, ButtonSeatNmb * 2, HasStraddle, TableSize * 2);
				foreach (var player in active)
					player.Position = positions[player.SeatNmb * 2];
			}
		}

		private void FillBoard()
		{
			if (Board == null && StreetDatas.Any(x => x.StreetBoardCards != null))
				Board = string.Concat(StreetDatas.Where(x => x.StreetBoardCards != null).SelectMany(x => x.StreetBoardCards).Select(x => x.Abbreviation));

			var cards = Board?.GetCards() ?? new List<Card>();
			if (!IsPartial)
			{
				// Streets dealt without actions (after an all-in) get their street data too.
				foreach (var street in new[] {Streets.Flop, Streets.Turn, Streets.River})
				{
					// (int)street is used as the number of board cards the street needs.
					if (cards.Count >= (int)street && StreetDatas.All(x => x.Street != street))
						StreetDatas.Add(new StreetData {Street = street});
				}
			}

			foreach (var streetData in StreetDatas)
			{
				// Capped by the cards known, so a partial board gives fewer BoardCards.
				var count = streetData.Street == Streets.Preflop ? 0 : Math.Min((int)streetData.Street, cards.Count);
				streetData.BoardCards = cards.Take(count).ToList();
				streetData.BoardStreetCard = streetData.Street >= Streets.Turn && count == (int)streetData.Street ? cards[count - 1] : null;
				// The flop takes all its cards; turn and river take only the last one.
				if (streetData.StreetBoardCards == null && count > 0 && count == (int)streetData.Street)
					streetData.StreetBoardCards = streetData.Street == Streets.Flop ? cards.Take(count).ToList() : cards.Skip(count - 1).Take(1).ToList();
			}

			LastStreet = StreetDatas.Max(x => x.Street);
		}

		/// <summary>
		/// Replays the posts and actions street by street and fills what each action faced and did.
		/// </summary>
		private void ReplayActions(List<PlayerInHand> active, Dictionary<string, CurrentActionData> data)
		{
			foreach (var d in data.Values)
			{
				// Dead money counts as invested, but only the blind counts as the street bet, so
				// dead money doesn't lower the amount to call.
				d.Invested = d.Player.DeadMoneyPosted + d.Player.BlindPosted;
				d.Stack -= d.Invested;
				d.StreetBet = d.Player.BlindPosted;
			}

			var pot = data.Values.Sum(x => x.Invested);
			// With nothing posted yet, M comes from the nominal blinds and antes.
			M = pot > Eps ? pot : SBAmount + BBAmount + Straddle + Ante * ActivePlayersCount;

			var preflopOrder = active.OrderBy(x => x.Position, new PositionsPreflopComparer()).ToList();
			var postflopOrder = active.OrderBy(x => x.Position, new PositionsPostflopComparer(ActivePlayersCount)).ToList();
			FillEffStacksAmongNextPlayers(preflopOrder);

			var acted = new HashSet<CurrentActionData>();
			var vpipers = new HashSet<CurrentActionData>();
			var preflopRaises = 0;
			var wasLimped = false;
			var wasOpenRaised = false;
			var returnedBets = new Dictionary<PlayerInHand, double>();

			// -1 starts the search at the first player in preflop order.
			FirstPlayerToAct = FindNextToAct(preflopOrder, -1, data, acted, data.Values.Max(x => x.StreetBet));
			foreach (var player in active)
				player.IsFirstToActInHand = player == FirstPlayerToAct;

			for (int s = 0; s < StreetDatas.Count; s++)
			{
				var streetData = StreetDatas[s];
				var isPreflop = streetData.Street == Streets.Preflop;
				var order = isPreflop ? preflopOrder : postflopOrder;
				if (!isPreflop)
				{
					foreach (var d in data.Values)
						d.StreetBet = 0;
				}

				acted.Clear();
				var maxBet = data.Values.Max(x => x.StreetBet);
				// The minimum raise starts again at one big blind on each street.
				var minRaise = BBAmount;
				ActionInHand previousNonFold = null;

				streetData.InitialPot = pot;
				streetData.InitialPotInBB = pot / BBAmount;
				streetData.ActivePlayersCount = data.Values.Count(x => x.CanAct);
				streetData.PlayersInAllinCount = data.Values.Count(x => !x.IsFolded && x.IsAllin);
				if (streetData.Street == Streets.Flop)
				{
					var playersOnFlop = data.Values.Where(x => !x.IsFolded).ToList();
					foreach (var d in playersOnFlop)
						d.Player.WasHuOnFlop = playersOnFlop.Count == 2;
				}

				foreach (var action in streetData.Actions)
				{
					// A null nickname is looked up as an empty one.
					if (!data.TryGetValue(action.Nickname ?? "", out var d))
						throw new InvalidHandDataException($"Action {action} of a player not dealt in", this);

					var player = d.Player;
					var others = data.Values.Where(x => x != d && !x.IsFolded).ToList();
					// Capped by the stack: facing 10 with 2 in and 5 behind, toCall is 5.
					var toCall = Math.Max(0, Math.Min(maxBet - d.StreetBet, d.Stack));
					// The most any opponent still in can match. With stack 50 and 10 in, against
					// 30 behind and 20 in, eff is min(50, 50 - 10) = 40.
					var eff = others.Count == 0 ? d.Stack : Math.Max(0, Math.Min(d.Stack, others.Max(x => x.Stack + x.StreetBet) - d.StreetBet));
					var cap = d.Invested + d.Stack;

					action.Street = streetData.Street;
					action.Position = player.Position;
					action.PreviousNonFoldAction = previousNonFold;
					action.VillainsLeftInHand = others.Select(x => x.Player.Nickname).ToList();
					action.PotBeforeAction = pot;
					// Others count only up to what this player can put in: with cap 100, an
					// opponent's 150 counts as 100.
					action.EffPotBeforeAction = data.Values.Sum(x => x == d ? x.Invested : Math.Min(x.Invested, cap));
					action.AmountToCall = toCall;
					action.EffStacksize = eff;
					action.EffStacksizeInBB = eff / BBAmount;
					action.EffStacksizeInM = eff / M;
					action.IsRaisePossible = d.Stack > toCall + Eps && others.Any(x => x.CanAct);
					// Preflop and flop are the small-bet streets in limit games.
					FillPossibleAmounts(action, d, maxBet, minRaise, pot, isPreflop || streetData.Street == Streets.Flop);

					double invested;
					switch (action.Type)
					{
						case ActionTypes.Call:
						case ActionTypes.Bet:
						case ActionTypes.Post:
							invested = action.Amount;
							break;
						case ActionTypes.Raise:
							// A raise amount is the raise-to total: raising to 30 with 10 already
							// in puts in 20.
							invested = action.Amount - d.StreetBet;
							break;
						default:
							invested = 0;
							break;
					}

					// Overshooting the stack by up to 1e-4 is taken as rounding and clamped on the
					// next line.
					if (invested < -Eps || invested > d.Stack + 1e-4)
						throw new InvalidHandDataException($"Action {action} puts in {invested} with {d.Stack} behind", this);
					invested = Math.Min(Math.Max(invested, 0), d.Stack);

					var previousPrevAmount = previousNonFold != null && previousNonFold.Amount > 0 ? previousNonFold.Amount : 0;
					action.AmountInvestedByAction = invested;
					// Capped by what the opponents can match; a raise compares its total with
					// StreetBet + eff.
					action.AmountEff = Math.Max(0, action.Type == ActionTypes.Raise ? Math.Min(action.Amount, d.StreetBet + eff) : Math.Min(action.Amount, eff));
					action.AmountEffInBB = action.AmountEff / BBAmount;
					action.AmountEffInM = action.AmountEff / M;
					action.AmountToPot = action.EffPotBeforeAction > Eps ? action.AmountEff / action.EffPotBeforeAction : 0;
					action.AmountToPrevAction = previousPrevAmount > 0 ? action.AmountEff / previousPrevAmount : 0;
					action.EffStacksizeToPrevAction = previousPrevAmount > 0 ? eff / previousPrevAmount : 0;

					if (player.EffStackOnFirstAction == null)
					{
						player.EffStackOnFirstAction = eff;
						var vpiped = vpipers.Where(x => x != d && !x.IsFolded).ToList();
						if (vpiped.Count > 0)
							player.EffStackAmongVpipedOnFirstAction = Math.Max(0, Math.Min(d.Stack, vpiped.Max(x => x.Stack + x.StreetBet) - d.StreetBet));
					}

					// State changes come after the action's fields are filled, so those fields
					// describe the spot before the action.
					d.Stack -= invested;
					d.StreetBet += invested;
					d.Invested += invested;
					pot += invested;

					action.IsAllin = action.IsAllin || invested > 0 && d.Stack < Eps;
					// Almost all-in means putting in at least 90% of the effective stack.
					action.IsAlmostAllin = action.IsAllin || invested > 0 && invested >= 0.9 * eff;
					if (action.IsAllin && player.AllinStreet == null)
						player.AllinStreet = streetData.Street;

					var isVoluntary = action.Type == ActionTypes.Call || action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise;
					if (isPreflop && isVoluntary)
					{
						player.DidVpip = true;
						vpipers.Add(d);
						if (action.Type == ActionTypes.Call)
						{
							// A call with no raise yet is a limp.
							if (preflopRaises == 0)
								wasLimped = true;
							player.CalledOpenRaisePreflop |= preflopRaises == 1 && wasOpenRaised;
							player.Called3betPreflop |= preflopRaises == 2;
						}
						else
						{
							// A first raise after a limp is not an open raise. Any raise facing
							// exactly one raise is a 3-bet.
							if (preflopRaises == 0 && !wasLimped)
							{
								wasOpenRaised = true;
								player.OpenRaisedPreflop = true;
							}

							player.Did3betPreflop |= preflopRaises == 1;
							preflopRaises++;
						}
					}

					if (action.Type == ActionTypes.Fold)
					{
						d.IsFolded = true;
						player.IsFolded = true;
					}
					else
					{
						previousNonFold = action;
					}

					if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
					{
						// Only a full raise resets the minimum. Facing 10 with minRaise 10,
						// raising to 25 sets it to 15, while an all-in to 15 keeps 10.
						if (d.StreetBet - maxBet >= minRaise - Eps)
							minRaise = d.StreetBet - maxBet;
					}

					maxBet = Math.Max(maxBet, d.StreetBet);
					// Posts don't count as acting, so blind posters still get their turn.
					if (action.Type != ActionTypes.Post)
						acted.Add(d);

					// When nobody is left to act on this street, the next player is the first who
					// can act on the next street, provided two can and this isn't the river.
					action.NextPlayerToAct = FindNextToAct(order, order.IndexOf(player), data, acted, maxBet)
						?? (streetData.Street < Streets.River && data.Values.Count(x => x.CanAct) >= 2
							? postflopOrder.FirstOrDefault(x => data[x.Nickname].CanAct)
							: null);
				}

				// A bet nobody could match is given back when the street is over.
				if (!IsPartial || s < StreetDatas.Count - 1)
				{
					// There are at least two entries, since two active players are required above.
					// Top bets of 50 and 20 return 30. The last street of a partial hand may not
					// be over, so it is skipped.
					var bets = data.Values.OrderByDescending(x => x.StreetBet).ToList();
					if (bets[0].StreetBet - bets[1].StreetBet > Eps)
						returnedBets[bets[0].Player] = (returnedBets.TryGetValue(bets[0].Player, out var r) ? r : 0) + bets[0].StreetBet - bets[1].StreetBet;
				}
			}

			// Returned bets from the history are kept; computed ones are written only when none
			// were given.
			if (active.All(x => x.ReturnedBet < Eps) && returnedBets.Count > 0)
			{
				foreach (var pair in returnedBets)
					pair.Key.ReturnedBet = pair.Value;
				returnedBetsComputed = true;
			}

			foreach (var d in data.Values)
			{
				d.Invested -= d.Player.ReturnedBet;
				d.Player.InvestmentInHand = d.Invested;
			}

			LastAction = GetAllActions().LastOrDefault();
			LastStreetWithAction = LastAction?.Street;
			IsInInitialState = LastAction == null;
			PlayersLeftCount = data.Values.Count(x => !x.IsFolded);
			SomebodyDidVip = active.Any(x => x.DidVpip);
		}

		/// <summary>
		/// The first player after the one at fromIndex (-1: from the first) who still has to act:
		/// able to act and either not acted on the street yet or facing a bet.
		/// </summary>
		private static PlayerInHand FindNextToAct(List<PlayerInHand> order, int fromIndex, Dictionary<string, CurrentActionData> data,
			HashSet<CurrentActionData> acted, double maxBet)
		{
			for (int i = 1; i <= order.Count; i++)
			{
				// The double modulo keeps the index non-negative; the player at fromIndex is
				// checked last.
				var player = order[((fromIndex + i) % order.Count + order.Count) % order.Count];
				var d = data[player.Nickname];
				// A player who acted but is below the highest bet must act again.
				if (d.CanAct && (!acted.Contains(d) || d.StreetBet < maxBet - Eps))
					return player;
			}

			return null;
		}

		private void FillPossibleAmounts(ActionInHand action, CurrentActionData d, double maxBet, double minRaise, double pot, bool isSmallBetStreet)
		{
			var eff = action.EffStacksize;
			var minBet = Math.Min(BBAmount, eff);
			var maxBetAmount = IsPotLimit ? Math.Min(eff, pot) : eff;
			var maxRaiseTo = d.StreetBet + eff;
			var minRaiseTo = Math.Min(maxBet + minRaise, maxRaiseTo);
			if (IsPotLimit)
				maxRaiseTo = Math.Min(maxRaiseTo, maxBet + pot + action.AmountToCall);
			if (IsLimit)
			{
				// Limit bets are one big blind on small-bet streets and two otherwise.
				var betUnit = isSmallBetStreet ? BBAmount : 2 * BBAmount;
				minBet = maxBetAmount = Math.Min(betUnit, eff);
				minRaiseTo = maxRaiseTo = Math.Min(maxBet + betUnit, d.StreetBet + eff);
			}

			// Math.Max keeps the range from inverting when a pot-limit pot is below the minimum
			// bet.
			action.PossibleBetAmountRange = new Range(minBet, Math.Max(minBet, maxBetAmount));
			action.PossibleRaiseAmountRange = new Range(Math.Min(minRaiseTo, maxRaiseTo), maxRaiseTo);
		}

		private void FillEffStacksAmongNextPlayers(List<PlayerInHand> preflopOrder)
		{
			for (int i = 0; i < preflopOrder.Count; i++)
			{
				var player = preflopOrder[i];
				var next = preflopOrder.Skip(i + 1).ToList();
				// The last player in preflop order has no one after him and gets 0.
				var eff = next.Count == 0 ? 0 : Math.Min(player.InitialStacksize, next.Max(x => x.InitialStacksize));
				player.EffStackAmongNextPlayersInBB = eff / BBAmount;
				player.EffStackAmongNextPlayersInM = eff / M;
			}
		}

		/// <summary>
		/// Pot, rake and each player's collect and result. Without known collects a complete hand
		/// gives the pot to the last player left, or to the best hands at a showdown where all
		/// cards are known.
		/// </summary>
		private void FillResults(List<PlayerInHand> active)
		{
			FinalPotSize = active.Sum(x => x.InvestmentInHand);
			var left = active.Where(x => !x.IsFolded).ToList();

			// Runs only when no collect was given; otherwise the parsed amounts stand.
			if (!IsPartial && active.All(x => x.PotWonAtSd < Eps))
			{
				var board = Board?.GetCards() ?? new List<Card>();
				if (left.Count == 1)
				{
					left[0].PotWonAtSd = FinalPotSize - Rake;
					potsWonComputed = true;
				}
				else if (board.Count == 5 && left.All(x => x.IsCardsKnown))
				{
					var shares = GetExpectedCollects(active, board, new List<Card>());
					foreach (var player in left)
						player.PotWonAtSd = shares[player] * (FinalPotSize - Rake) / FinalPotSize;
					potsWonComputed = true;
				}
			}

			var collected = active.Sum(x => x.PotWonAtSd);
			if (!IsPartial && Rake < Eps && collected > Eps)
				Rake = Math.Max(0, Math.Round(FinalPotSize - collected, 6));

			HasShowDown = HasShowDown || !IsPartial && left.Count >= 2;
			foreach (var player in active)
			{
				player.AmountWonInHand = player.PotWonAtSd - player.InvestmentInHand;
				player.IsWinner = player.PotWonAtSd > Eps;
				player.WentToSd = HasShowDown && !player.IsFolded;
			}
		}

		/// <summary>
		/// After an all-in with the board still to come and all cards of the players left known:
		/// each one's chance to win the main pot and his expected collect less the actual one.
		/// </summary>
		private void FillAllinEv(List<PlayerInHand> active)
		{
			var left = active.Where(x => !x.IsFolded).ToList();
			if (IsPartial || LastAction == null || left.Count < 2 || !left.All(x => x.IsCardsKnown) || FinalPotSize < Eps)
				return;

			var street = LastStreetWithAction.Value;
			// At most one player left may still have chips; otherwise nothing is computed.
			var stillToAct = left.Count(x => x.InitialStacksize - x.InvestmentInHand > Eps);
			if (street == Streets.River || stillToAct > 1 || left.All(x => x.AllinStreet == null))
				return;

			// The board as it stood on the street of the last action.
			var board = (Board?.GetCards() ?? new List<Card>()).Take(street == Streets.Preflop ? 0 : (int)street).ToList();
			var collects = GetExpectedCollects(active, board, new List<Card>(), left);
			var afterRake = (FinalPotSize - Rake) / FinalPotSize;
			foreach (var player in left)
				player.AllInEvDiff = collects[player] * afterRake - player.PotWonAtSd;
		}

		/// <summary>
		/// The expected collect (rake not taken) of the players left, over the run-outs of the
		/// board: every one for two cards or less to come, a fixed sample otherwise. The pot is cut
		/// into layers by the investments; each layer goes to the best hands among the players left
		/// who paid into it. winChances, when given, get each player's share of the main pot.
		/// </summary>
		private Dictionary<PlayerInHand, double> GetExpectedCollects(List<PlayerInHand> active, List<Card> board, List<Card> dead,
			List<PlayerInHand> winChances = null)
		{
			var left = active.Where(x => !x.IsFolded).ToList();
			var known = board.Concat(dead).Concat(active.Where(x => x.IsCardsKnown).SelectMany(x => x.ListCards)).ToList();
			var deck = (from rank in CardExtentions.Ranks from suit in "shdc" select new Card(rank.ToString() + suit))
				.Where(x => !known.Contains(x)).ToList();
			var need = 5 - board.Count;

			var runouts = new List<List<Card>>();
			if (need == 0)
				runouts.Add(new List<Card>());
			else if (need == 1)
				runouts.AddRange(deck.Select(x => new List<Card> {x}));
			else if (need == 2)
			{
				for (int i = 0; i < deck.Count; i++)
				for (int j = i + 1; j < deck.Count; j++)
					runouts.Add(new List<Card> {deck[i], deck[j]});
			}
			else
			{
				// Seeded by the hand number, so a rerun gives the same sample.
				var random = new Random((int)(GameNumber % int.MaxValue));
				for (int n = 0; n < AllinRunoutSamples; n++)
					runouts.Add(deck.OrderBy(x => random.Next()).Take(need).ToList());
			}

			var levels = active.Select(x => x.InvestmentInHand).Where(x => x > Eps).Distinct().OrderBy(x => x).ToList();
			var result = left.ToDictionary(x => x, x => 0.0);
			var mainPotShares = left.ToDictionary(x => x, x => 0.0);
			foreach (var runout in runouts)
			{
				var fullBoard = board.Concat(runout).ToList();
				var hands = left.ToDictionary(x => x, x => IsOmaha
					? PokerHandEvaluator.EvaluateOmaha(x.ListCards, fullBoard)
					: PokerHandEvaluator.Evaluate(x.ListCards.Concat(fullBoard).ToList()));

				var previous = 0.0;
				foreach (var level in levels)
				{
					// The money each investor put in between the previous level and this one:
					// investments of 20, 50 and 50 give layers of 60 and 60.
					var layer = active.Sum(x => Math.Max(0, Math.Min(x.InvestmentInHand, level) - previous));
					var contenders = left.Where(x => x.InvestmentInHand >= level - Eps).ToList();
					// If only folded players paid this far, the layer goes to all players left.
					if (contenders.Count == 0)
						contenders = left;
					var best = contenders.Max(x => hands[x]);
					var winners = contenders.Where(x => hands[x].CompareTo(best) == 0).ToList();
					foreach (var winner in winners)
					{
						result[winner] += layer / winners.Count / runouts.Count;
						// Only the first layer counts as the main pot.
						if (previous < Eps)
							mainPotShares[winner] += 1.0 / winners.Count / runouts.Count;
					}

					previous = level;
				}
			}

			if (winChances != null)
			{
				foreach (var player in winChances)
					player.WinAllInChance = mainPotShares[player];
			}

			return result;
		}

		/// <summary>
		/// Each loss is shared among the winners in proportion to their wins; what passed between
		/// a player and the hero is his result against the hero.
		/// </summary>
		private void FillAmountsWonFromHero(List<PlayerInHand> active)
		{
			var hero = HeroPlayer;
			if (hero == null || hero.IsSittingOut)
				return;

			var totalWon = active.Where(x => x.AmountWonInHand > 0).Sum(x => x.AmountWonInHand);
			if (totalWon < Eps)
				return;

			foreach (var player in active.Where(x => x != hero))
			{
				// Hero loses 30, A wins 20 and B wins 10: A took 20 from the hero and B took 10.
				// When the hero is the sole winner of 40, a loser of 25 gets -25.
				if (hero.AmountWonInHand < 0 && player.AmountWonInHand > 0)
					player.AmountWonFromHero = -hero.AmountWonInHand * player.AmountWonInHand / totalWon;
				else if (hero.AmountWonInHand > 0 && player.AmountWonInHand < 0)
					player.AmountWonFromHero = player.AmountWonInHand * hero.AmountWonInHand / totalWon;
			}
		}

		private void FillStacks(List<PlayerInHand> active)
		{
			Chipsum = active.Sum(x => x.InitialStacksize) / BBAmount;
			foreach (var player in active)
			{
				// At least two players are active, so Max always has someone to pick.
				var eff = Math.Min(player.InitialStacksize, active.Where(x => x != player).Max(x => x.InitialStacksize));
				player.InitialStacksizeInBB = player.InitialStacksize / BBAmount;
				player.InitialStacksizeInM = player.InitialStacksize / M;
				player.EffInitialStacksizeInBB = eff / BBAmount;
				player.EffInitialStacksizeInM = eff / M;
			}

			if (IsTourney)
			{
				TournamentInfo = TournamentInfo ?? new HandTournamentInfo {Currency = Currency};
				foreach (var player in active)
					player.TournamentInfo.LeftTournament = player.TournamentInfo.Place > 0 || !IsPartial && player.InitialStacksize + player.AmountWonInHand < Eps;
			}
		}

		/// <summary>
		/// Stacks after this hand, and positions with the button moved on to the next player who
		/// still has chips.
		/// </summary>
		private void FillEstimatesForNextHand(List<PlayerInHand> active)
		{
			foreach (var player in active)
				player.EstimatedInitialStackInNextHand = player.InitialStacksize + player.AmountWonInHand;

			var remaining = active.Where(x => x.EstimatedInitialStackInNextHand > Eps).ToList();
			EstimatedActivePlayersCountInNextHand = remaining.Count;
			foreach (var player in remaining)
			{
				var others = remaining.Where(x => x != player).ToList();
				player.EstimatedEffInitialStackInNextHand = others.Count == 0 ? 0
					: Math.Min(player.EstimatedInitialStackInNextHand, others.Max(x => x.EstimatedInitialStackInNextHand));
			}

			if (remaining.Count < 2)
				return;

			// Seats above TableSize still wrap correctly.
			var size = Math.Max(TableSize, remaining.Max(x => x.SeatNmb));
			// Picks the first seat clockwise after the button: with size 6, button 6 and seats 2
			// and 4, seat 2 is chosen.
			var nextButton = remaining.OrderBy(x => ((x.SeatNmb - ButtonSeatNmb - 1) % size + size) % size).First().SeatNmb;
			var positions = PositionsHelper.GetPositions(remaining.Select(x => x.SeatNmb).ToList(), nextButton, HasStraddle, TableSize);
			foreach (var player in remaining)
				player.EstimatedPositionInNextHand = positions[player.SeatNmb];
		}
	}
}

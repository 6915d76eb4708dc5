/*
 * Tracks the state of a live poker hand by reading successive hand frames, working out which
 * deals, player actions, shown cards and payouts happened between them, and applying those steps
 * to the player, street, board and pot sub-states. HandleHandFrame is the entry point. It
 * reconciles the players and positions, records the frame, then repeatedly calls ExtractLiveAction
 * and sends each result to HandleDeal, HandleAction, HandleShowedCards or HandleSummary until
 * nothing more can be inferred. ExtractLiveAction chooses, in priority order, a deal, a showdown
 * or the next player's action. For an action it estimates the legal choices and narrows them
 * against the frame. FromHand and ToHandUnprocessed convert between a Hand record and this live
 * state, and CompareOrThrow checks two states against each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Live
{
	public class HandStateLive
	{
		public HandInfo                       Info;
		public PlayersStatesSetLive           PlayersStatesSet;
		public PotStateLive                   PotState;
		public BoardStateLive                 BoardState;
		/// <summary>
		/// Set at construction and afterwards changed only by HandleDeal, so it lags the frame's
		/// street until the deal has been inferred.
		/// </summary>
		public Streets                        Street;
		/// <summary>
		/// Stays null until HandleHandFrame first finds the pot state ready to build, then starts
		/// with a single entry for the current street.
		/// </summary>
		public StreetStatesSet                StreetStatesSet;
		public HandStateFramesSet             FramesSet;
		/// <summary>
		/// Combined with |= in HandleHandFrame, so once true it stays true.
		/// </summary>
		public bool                           IsHandCompleted;
		/// <summary>
		/// Optional; every Handle* method checks it for null before logging.
		/// </summary>
		public Gurock.SmartInspect.Session    Log;

		/// <summary>
		/// Holds one inferred step: the code here fills either DealLive alone, ActionLive alone, or
		/// showed cards and/or a summary together.
		/// </summary>
		public class ExtractLiveActionResult
		{
			public	PossibleHandActionsSet      PossibleActionsSet;
			public	JalriVo.ActionLive    ActionLive;
			public	DealLive                    DealLive;
			public	List<ShowedCardsLive>       ShowedCardsLive;
			public	SummaryLive                 SummaryLive;
		}

		/// <summary>
		/// On preflop a check is allowed only to the straddler when there is a straddle, otherwise
		/// only to a player who posted the big blind (in turn or out of queue), and only while no
		/// bet exceeds the largest blind. For example, with a max blind of 2 and a raise to 6, this
		/// is false. On later streets it is the same as IsBetPossible.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsCheckPossible(PlayerInfo player)
		{
			switch (Street)
			{
			case Streets.Preflop:
				if(Info.HasStraddle && player.PostedStraddle == false)
					return false;
				if (Info.HasStraddle == false && player.PostedBigBlind == false && player.PostedBigBlindOutOfQueue == false)
					return false;

				return PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsLessOrEqual(Info.MaxBlindAmount, 1e-05));

			default:
				return IsBetPossible;
			}
		}

		/// <summary>
		/// Never true preflop, because blinds count as bets there; on later streets it is true
		/// while every player's bet is zero within 1e-05.
		/// </summary>
		public bool IsBetPossible => Street != Streets.Preflop && 
		                             PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsAlmostZero(1e-05));

		/// <summary>
		/// PotState and StreetStatesSet are left null here; HandleHandFrame creates them once the
		/// blinds, positions and antes show in the frames.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HandStateLive FromInitialHandFrame(HandFrame handFrame, Session log = null) => new HandStateLive
		{
			Info            = handFrame.HandInfo.Clone(),
			PlayersStatesSet= PlayersStatesSetLive.FromInitialHandFrame(handFrame),
			FramesSet       = new HandStateFramesSet { Frames = new List<HandStateFrame>() },
			BoardState      = new BoardStateLive(),
			Street          = handFrame.StreetFrame.Street,
			Log             = log
		};

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleHandFrame(HandFrame handFrame)
		{
			if(handFrame == null)
				throw new ArgumentNullException("handFrame");

			// Players missing from the new frame are dropped before the positions are refilled, so
			// the seat order is computed without them.
			if (IsHandCompletedPrematurelly(handFrame))
				PlayersStatesSet.RemoveLeftPlayers(handFrame);

			PlayersStatesSet.FillPositions(handFrame.Dealer?.Player.SeatNmb, 
												handFrame.HandInfo.HasStraddle, 
												handFrame.HandInfo.TableSize);

			FramesSet.HandleReceivedFrame(handFrame);

			// The frame stays recorded, but no state is built and no step is inferred until the
			// blinds, positions and any antes are reflected.
			if (IsPotStateReadyToBuild() == false)
				return;

			if (StreetStatesSet == null)
				StreetStatesSet = new StreetStatesSet { StreetActionsSets = new List<StreetState> { new StreetState { Street = Street } } };

			if (PotState == null)
				PotState = PotStateLive.FromHandFrame(handFrame);

			// Each applied step changes the street or the next player, so the next extraction
			// looks further ahead. Up to 20 steps are applied per frame, and a 21st non-null
			// extraction throws.
			for (var nextActionnabilityAttempt = 1; ; nextActionnabilityAttempt++)
			{
				var ea = ExtractLiveAction(handFrame);

				if (ea == null)
					break;

				if (nextActionnabilityAttempt > 20)
					throw new InvalidHandLiveDataException("ExtractedActions between frames limit reached");

				// Steps are applied in a fixed order: deal, action, shown cards, summary.
				if (ea.DealLive != null)
				{
					HandleDeal(ea.DealLive);
				}

				if (ea.ActionLive != null)
				{
					HandleAction(ea.ActionLive);
				}

				if (ea.ShowedCardsLive?.Count > 0)
				{
					ea.ShowedCardsLive.ForEach(showedCards =>
					{
						HandleShowedCards(showedCards);
					});
				}

				if (ea.SummaryLive != null)
				{
					HandleSummary(ea.SummaryLive);
				}

				if (ea.PossibleActionsSet != null)
				{
					FramesSet.CurrentFrame.ExtractedPossibleActions = ea.PossibleActionsSet;

					break;
				}

				// Summary data is read straight from the frame, so stopping here keeps it from
				// being applied more than once per frame.
				if ((ea.ShowedCardsLive?.Count > 0) || ea.SummaryLive != null)
					break;
			}

			IsHandCompleted |= handFrame.IsCompleted;
		}

		/// <summary>
		/// True when any tracked player's nickname no longer appears in the frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsHandCompletedPrematurelly(HandFrame a) => PlayersStatesSet.EnumeratePlayerStates.Any(x => a.FindPlayerFrame(x.PlayerInfo.Nickname) == null);

		/// <summary>
		/// With an ante, every stack must have dropped by at least the ante, floored at zero. For
		/// example, with an initial stack of 100 and an ante of 1, the stack must be ≤ 99 (within
		/// 1e-05); a player starting with 0.5 must show about 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsPotStateReadyToBuild() => PlayersStatesSet.IsBlindsAndPositionsFilled() && 
											(Info.HasAnte == false || PlayersStatesSet.EnumeratePlayerStates.All(x => x.Stacksize.IsLessOrEqual(Math.Max(0, x.PlayerInfo.InitialStacksize - Info.Ante), 1e-05)));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtractLiveActionResult ExtractLiveAction(HandFrame handFrame)
		{
			// GetDealLive returns null while the frame has not reached the next street, which ends
			// the loop until a later frame arrives.
			if (IsNeedDeal())
			{
				if (GetDealLive(handFrame) != null)
					return new ExtractLiveActionResult { DealLive = GetDealLive(handFrame)};

				return null;
			}

			// Returns null when the frame shows neither newly revealed cards nor any payouts.
			if (IsNeedShowDown())
			{
				var extractLiveActionResult = default(ExtractLiveActionResult);
				List<ShowedCardsLive> showedCards = GetShowedCards(handFrame).ToList();
				if (showedCards.Count > 0)
				{
					extractLiveActionResult = new ExtractLiveActionResult { ShowedCardsLive = showedCards};
				}

				var summaryLive			= GetSummaryLive(handFrame);
				if (summaryLive != null && summaryLive.SummaryPlayerInfos.Count != 0)
				{
					if (extractLiveActionResult == null)
						extractLiveActionResult = new ExtractLiveActionResult();
					extractLiveActionResult.SummaryLive = summaryLive;
				}

				return extractLiveActionResult;
			}

			var acted = PlayersStatesSet.FindNextPlayerStateToAct();

			if (acted == null)
				return null;

			// An action is inferred when the frame shows a change for the acting player. It is
			// also inferred when every player after him shows a change, which covers cases such as
			// a check that leaves his own frame unchanged.
			if (IsActedAppropriately(acted.SeatNmb, handFrame) == false && IsPlayersAfterActedAppropriately(acted.PlayerInfo, handFrame) == false)
				return null;

			// The estimate from state alone is narrowed against the frame. If it is still
			// ambiguous, a strict narrowing is tried, and failing that the hand data is rejected.
			var possibleActionsSet = CalculatePossibleActionsSetEstimated(acted);
			possibleActionsSet.Shrink(acted, handFrame, Street, this);

			if (possibleActionsSet.IsDefined == false)
			{
				possibleActionsSet.ShrinkStrict(acted, handFrame, Street, this);

				if (possibleActionsSet.IsDefined == false)
					throw new InvalidHandLiveDataException("Failed to shrink possible actions set");
			}

			var playerFrame = handFrame.GetPlayerFrame(acted.PlayerInfo.Nickname);
			var action      = possibleActionsSet.GetDefinedAction();

			var lastActionType = playerFrame.LastAction.ActionType;
			var actionType     = action.Type.Value.ToActionTypes();

			// A last action that was only guessed from earlier state is replaced by one built from
			// the action type chosen here.
			if (lastActionType != actionType && playerFrame.LastAction.IsGuessedFromPreviousKnownState)
			{
				playerFrame.LastAction = new LiveActionType(actionType, true);
			}

			return new ExtractLiveActionResult
			{
				ActionLive = action
			};
		}

		/// <summary>
		/// AmountToRange is the player's total street bet after the action, and AmountOnRange is
		/// the amount added. For example, facing 6 with 2 already in, a stack of 50 and a big blind
		/// of 2: call 4 (to 6), raise to between 8 and 52 in no-limit, adding 6 to 50. In pot-limit
		/// the top of the raise is min(52, 6 + TotalPot).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		PossibleHandActionsSet CalculatePossibleActionsSetEstimated(PlayerStateLive a)
		{
			var possibleHandActionsSet = new PossibleHandActionsSet();

			if (IsCheckPossible(a.PlayerInfo))
				possibleHandActionsSet.AddPossibleAction(new PossibleHandAction {Type = ActionTypes.Check, AmountToRange = Range.FromPoint(a.BetAmount), AmountOnRange = Range.FromPoint(0), PlayerInfo = a.PlayerInfo});
			possibleHandActionsSet.AddPossibleAction(new PossibleHandAction {Type = ActionTypes.Fold, AmountToRange = Range.FromPoint(a.BetAmount), AmountOnRange = Range.FromPoint(0), PlayerInfo = a.PlayerInfo});

			if (IsBetPossible)
			{
				possibleHandActionsSet.AddPossibleAction(new PossibleHandAction { Type = ActionTypes.Bet, AmountToRange = new Range(Math.Min(a.Stacksize, Info.MinBet), a.Stacksize), AmountOnRange = new Range(Math.Min(a.Stacksize, Info.MinBet), a.Stacksize), PlayerInfo = a.PlayerInfo });
			}
			else
			{
				// LINQ Max throws on an empty sequence, so at least one other player state must
				// exist.
				var maxBetAmongAll       = PlayersStatesSet.PlayerStatesExcept(a).Max(x => x.BetAmount);

				var callAmount = Math.Min(a.Stacksize, maxBetAmongAll - a.BetAmount);

				// No call is offered when the player already matches the top bet, for example a
				// big blind facing only limps.
				if (callAmount.IsAlmostZero(1e-05) == false)
				{
					possibleHandActionsSet.AddPossibleAction(new PossibleHandAction
					{
						Type = ActionTypes.Call,
						AmountOnRange = Range.FromPoint(callAmount),
						AmountToRange = Range.FromPoint(callAmount + a.BetAmount),
						PlayerInfo = a.PlayerInfo
					});
				}

				// A call that takes the whole stack leaves no raise option.
				if (callAmount >= a.Stacksize)
					return possibleHandActionsSet;

				var raiseFromMinAmount = Math.Min(a.Stacksize + a.BetAmount, maxBetAmongAll + Info.BBAmount);
				var raiseToMaxAmount = Info.IsPotLimit
					? Math.Min(a.Stacksize + a.BetAmount, maxBetAmongAll + PotState.TotalPot)
					: (a.Stacksize + a.BetAmount);

				possibleHandActionsSet.AddPossibleAction(new PossibleHandAction
				{
					Type = ActionTypes.Raise,
					AmountToRange = new Range(raiseFromMinAmount, raiseToMaxAmount),
					AmountOnRange = new Range(raiseFromMinAmount - a.BetAmount, raiseToMaxAmount - a.BetAmount),
					PlayerInfo = a.PlayerInfo
				});
			}

			return possibleHandActionsSet;
		}

		/// <summary>
		/// Returns true on any sign that this seat moved on: the street changed, the stack differs
		/// by more than 1e-6, or the last action overall or on the street is unknown or differs
		/// from the stored one. It returns false only when all of these match.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsActedAppropriately(int seatNmb, HandFrame handFrame)
		{
			var passedPlayer = PlayersStatesSet.GetPlayerState(seatNmb);
			var nextPlayerFrame = handFrame.GetPlayerFrame(seatNmb);

			if (Street != handFrame.StreetFrame.Street)
				return true;

			if (passedPlayer.Stacksize.IsAlmostEqual(nextPlayerFrame.Stacksize, 0.000001) == false)
				return true;

			if (nextPlayerFrame.LastAction.IsKnown == false)
				return true;

			if (passedPlayer.LastAction != nextPlayerFrame.LastAction.ActionType)
				return true;

			if (nextPlayerFrame.LastActionOnStreet.IsKnown == false)
				return true;

			return passedPlayer.LastActionOnStreet != nextPlayerFrame.LastActionOnStreet.ActionType;
		}

		/// <summary>
		/// When no players act after the given one, All over the empty sequence returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsPlayersAfterActedAppropriately(PlayerInfo player, HandFrame nextHandFrame)
			=> PlayersStatesSet.EnumeratePlayersToActAfter(player).All(x => IsActedAppropriately(x.SeatNmb, nextHandFrame));

		/// <summary>
		/// True when the frame contains a nickname that no tracked player state has.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAnyPlayerJoined(HandFrame nextFrame) 
			=> nextFrame.PlayerFrames.Any(x => PlayersStatesSet.EnumeratePlayerStates.Any(y => y.PlayerInfo.Nickname == x.Player.Nickname) == false);

		/// <summary>
		/// A deal is needed below the river once action is capped and at least two players have not
		/// folded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsNeedDeal()
			=> Street != Streets.River && PlayersStatesSet.IsActionCapped() && PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => x.IsFolded == false);

		/// <summary>
		/// A showdown is reached on the river once action is capped, or on any street when fewer
		/// than two players remain unfolded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsNeedShowDown() 
			=> (Street == Streets.River && PlayersStatesSet.IsActionCapped()) 
				|| PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => x.IsFolded == false) == false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		DealLive GetDealLive(HandFrame a)
		{
			var nextStreet = Street.NextStreet();

			if (nextStreet == null)
				throw new InvalidOperationException("Can't extract next deal when the current street is river");

			// The frame has not yet reached the next street, so there is no deal to report.
			if (a.StreetFrame.Street < nextStreet.Value)
				return null;

			// The board is the first 2 × (numeric value of the next street) characters of the
			// frame's board string; a null board stays null.
			return new DealLive
			{
				Street = nextStreet.Value.ToStreet(),
				Board = a.StreetFrame.Board?.Substring(0, (int)nextStreet.Value * 2)
			};
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerable<ShowedCardsLive> GetShowedCards(HandFrame handFrame)
		{
			// Only players whose pocket cards are still unknown are checked, so cards already
			// applied are not yielded again.
			foreach(var playerState in PlayersStatesSet.EnumeratePlayerStates.Where(x => x.PocketCards == null))
			{
				var playerFrame = handFrame.GetPlayerFrame(playerState.SeatNmb);

				if (playerFrame.PocketCards == null)
					continue;

				yield return new ShowedCardsLive
				{
					PoketCards = playerFrame.PocketCards.AbbreviationAhJs,
					SeatNmb = playerFrame.Player.SeatNmb
				};
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		SummaryLive GetSummaryLive(HandFrame a)
		{
			var summaryPlayerInfos = GetSummaryPlayerInfos(a).ToList();

			return summaryPlayerInfos.Count > 0
				? new SummaryLive
				{
					SummaryPlayerInfos = summaryPlayerInfos,
				}
				: null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerable<SummaryPlayerInfoLive> GetSummaryPlayerInfos(HandFrame a)
		{
			// Only players the frame shows winning a pot or getting a bet returned are included.
			foreach (var playerFrame in a.PlayerFrames.Where(x => x.PotWon > 0 || x.ReturnedBet > 0))
			{
				var playerState = PlayersStatesSet.GetPlayerState(playerFrame.Player.SeatNmb);

				yield return new SummaryPlayerInfoLive
				{
					SeatNmb = playerState.SeatNmb,
					PotWon = playerFrame.PotWon,
					ReturnedBet = playerFrame.ReturnedBet,
					AmountWon = playerFrame.Stacksize - playerState.PlayerInfo.InitialStacksize
				};
			}
		}

		// just rule-based methods to do frequently used things with live state

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleDeal(DealLive a)
		{
			if (Log != null)
				Log.LogMessage($"DEAL {a.Street} [{a.Board}] ({Info.GameNumber})");
			// Street must be updated first, because PlayersStatesSet.HandleDeal receives the new
			// value.
			Street = a.Street.ToStreets();
			BoardState.HandleDeal(a);
			StreetStatesSet.HandleDeal(a);
			PlayersStatesSet.HandleDeal(Street);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleSummary(SummaryLive a)
		{
			if (Log != null)
				Log.LogMessage($"SUMMARY {a} ({Info.GameNumber})");

			// The frame's payout figures are copied onto each listed seat's player state.
			foreach (var summaryPlayerInfoLive in a.SummaryPlayerInfos)
			{
				var playerState = PlayersStatesSet.GetPlayerState(summaryPlayerInfoLive.SeatNmb);

				playerState.PotWon = summaryPlayerInfoLive.PotWon;
				playerState.ReturnedBet = summaryPlayerInfoLive.ReturnedBet;
				playerState.AmountWon = summaryPlayerInfoLive.AmountWon;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleShowedCards (ShowedCardsLive a)
		{
			if (Log != null)
				Log.LogMessage($"SHOWEDCARDS {a} ({Info.GameNumber})");
			var playerState = PlayersStatesSet.GetPlayerState(a.SeatNmb);
			// The parsed result is stored as returned, even when parsing fails.
			playerState.PocketCards = a.PoketCards.TryParsePocketCards();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleAction(JalriVo.ActionLive a)
		{
			if (Log != null)
				Log.LogMessage($"ACTION {a} ({Info.GameNumber})");

			// The player info is looked up by seat, so the seat must already be tracked.
			var actionLive = ActionLive.FromActionLive(a, PlayersStatesSet.GetPlayerState(a.SeatNmb).PlayerInfo);
			
			StreetStatesSet.HandleAction(actionLive);
			PlayersStatesSet.HandleAction(actionLive);

			// This runs after PlayersStatesSet.HandleAction, so PotInCenter includes the action
			// just applied.
			PotState.HandlePotInCenterChanged(PlayersStatesSet.PotInCenter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HandStateLive FromHand(Hand hand)
		{
			// A hand that is not partial starts as completed.
			var handStateLive = new HandStateLive
			{
				Info = HandInfo.FromHand(hand),
				Street = hand.LastStreet,
				BoardState = new BoardStateLive { Board = hand.Board != null ? new Board(hand.Board) : null },
				IsHandCompleted = hand.IsPartial == false
			};
			

			var pfSet = PlayerFramesSet.FromHand(hand);

			handStateLive.PlayersStatesSet = new PlayersStatesSetLive { ActivePlayersCount = hand.ActivePlayersCount }
					.SetPlayerStates(pfSet.PlayerFrames.Select(PlayerStateLive.FromPlayerFrame).ToList(), hand.LastStreet);

			handStateLive.PlayersStatesSet.LastActedPlayer = hand.LastAction != null 
				? handStateLive.PlayersStatesSet.GetPlayerState(hand.LastAction.Nickname).PlayerInfo 
				: null;

			// Last() requires at least one street entry. The last actor counts for the current
			// street only if that street has actions.
			handStateLive.PlayersStatesSet.LastActedPlayerOnStreet = hand.StreetDatas.Last().Actions.Count > 0
				? handStateLive.PlayersStatesSet.LastActedPlayer
				: null;

			handStateLive.StreetStatesSet = StreetStatesSet.FromHand(hand, handStateLive);

			var potBeforeSummary = 0d;

			// Without any action the pot is hand.M. Otherwise it is the pot before the last action
			// plus the amount it added. For example, 10 + 5 gives 15, and with outstanding bets of
			// 5 and 5, PotInCenter is 5.
			potBeforeSummary = hand.LastAction == null ? hand.M : (hand.LastAction.PotBeforeAction + hand.LastAction.AmountInvestedByAction);

			handStateLive.PotState = new PotStateLive
			{
				TotalPot = potBeforeSummary,
				PotInCenter = potBeforeSummary - handStateLive.PlayersStatesSet.EnumeratePlayerStates.Sum(x => x.BetAmount)
			};

			return handStateLive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Hand ToHandUnprocessed()
		{
			var hand = Info.ToHand();

			hand.Players = PlayersStatesSet.EnumeratePlayerStates.Select(x => x.ToPlayerInHand()).ToList();
			hand.IsPartial = IsHandCompleted == false;
			hand.IsLive = true;
			hand.IsDynamic = true;
			// With no street state yet, the hand gets an empty street list instead of null.
			hand.StreetDatas = StreetStatesSet?.StreetActionsSets?.Select(x => x.ToStreetData(BoardState)).ToList() ?? new List<StreetData>();
			hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;

			// The one-element array lets a null hero be skipped; otherwise the hero fields are
			// taken from the matching player in the built hand.
			foreach (var possibleHeroPlayer in new[] {PlayersStatesSet.Hero})
			{
				if (possibleHeroPlayer == null)
					continue;

				hand.HasHero = true;
				hand.Heroname = possibleHeroPlayer.Nickname;
				hand.HeroPlayer = hand.FindPlayer(possibleHeroPlayer.Nickname);
			}

			return hand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CompareOrThrow(HandStateLive other)
		{
			// Checks run in a fixed order and stop at the first mismatch, whose message names the
			// part that differed.
			if (Info.Equals(other.Info) == false)
				throw new InvalidHandLiveDataException("Comparing two states has failed: HandInfo");

			PlayersStatesSet.CompareOrThrow(other.PlayersStatesSet);

			BoardState.CompareOrThrow(other.BoardState);

			StreetStatesSet.CompareOrThrow(other.StreetStatesSet);

			if (Street != other.Street)
				throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(Street)}");

			if (IsHandCompleted != other.IsHandCompleted)
				throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(IsHandCompleted)}");
		}
	}
}

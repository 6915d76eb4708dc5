using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
		static Hand()
		{
			jrz = new ParseHelper();
			jsa = Workflow.Get<IRegHelper>();
		}

		/// <summary>
		/// Removes last action and all that goes after it. Empty streets are removed.
		/// Don't forget to process it if you want to see a proper measures.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveActionUntil(ActionInHand lastAction, bool includingLast = false)
		{
			var isFound = false;
			var lastStreet = Streets.Preflop;

			foreach (var street in StreetDatas)
			{
				// The list is copied so that removing actions inside the loop does not break
				// enumeration.
				foreach (var action in street.Actions.ToList())
				{
					// Every action after lastAction is removed, on any street; lastAction itself
					// goes only when includingLast is set. The removed amounts are taken off
					// FinalPotSize so the pot matches what is left.
					if (isFound || (action == lastAction && includingLast))
					{
						street.Actions.Remove(action);
						FinalPotSize -= action.AmountInvestedByAction;
					}

					if (action != lastAction)
					{
						continue;
					}

					isFound = true;
					lastStreet = street.Street;
				}
			}

			// LastAction is taken again from the actions that remain, because with includingLast
			// the passed action is gone. If nothing is left it becomes null.
			lastAction = GetAllActions().LastOrDefault();

			LastAction = lastAction;
			LastStreetWithAction = lastAction?.Street;
			LastStreet = lastStreet;

			// Street data past the street of the found action is dropped. On the river nothing can
			// follow, so the call is skipped. If lastAction is not found, lastStreet stays Preflop
			// and every later street is removed.
			if (lastStreet != Streets.River)
			{
				RemoveAllStreetDatasUntil(lastStreet);
			}

			// Board holds two characters per card, so the length is (int)LastStreet * 2; if the
			// street enum counts flop as 3, for example, the flop keeps 6 characters. Preflop
			// clears the board.
			Board = LastStreet == Streets.Preflop ? null : Board?.Substring(0, (int)LastStreet * 2);
			IsPartial = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAllStreetDatasUntil(Streets lastStreet)
		{
			// The list is copied because StreetDatas is changed inside the loop. LastAction ends
			// as the last action of the latest kept street that has actions, and keeps its old
			// value if none has any.
			foreach (var streetData in StreetDatas.ToList())
			{
				if (streetData.Street > lastStreet)
				{
					StreetDatas.Remove(streetData);
					continue;
				}

				if (streetData.Actions.Count > 0)
				{
					LastAction = streetData.Actions.Last();
				}
			}

			LastStreet = lastStreet;
			LastStreetWithAction = LastAction?.Street;
			IsPartial = true;
		}

		/// <summary>
		/// !! Здесь только грубое удаление всех данных. Street-object-е тоже удаляются.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAllStreetDatas()
		{
			// Only the street data is reset here. Players, board and pot are left as they are, so
			// the hand is marked initial and partial.
			StreetDatas.Clear();
			LastStreet = Streets.Preflop;
			LastStreetWithAction = null;
			IsInInitialState = true;
			IsPartial = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetTotalBetInHand(PlayerInHand player)
		{
			// A small blind posted out of turn is left out of the player's total bet, the same way
			// ReturnSB and CalcAnteAmount treat it.
			return player.InvestmentInHand - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInitialState(Session ses)
		{
			ses.LogObjectByAttrtibutes("hand[Initial]", this, typeof(InitialAttribute));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Hits(GameType GameType)
		{
			return GameType.Hits(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveSitoutedPlayers()
		{
			// Sitting-out players are removed from Players. A sitting-out hero is kept in
			// HeroPlayerSitOuted so it can still be looked up.
			Players.RemoveAll(a =>
			{
				if (!a.IsSittingOut)
				{
					return false;
				}
				if (a.IsHero)
				{
					HeroPlayerSitOuted = a;
				}
				return true;
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetNearestStackStrategyStacksize(double stacksize)
		{
			// Maps a stack to a strategy depth in big blinds, with the BB taken from this hand.
			// With BB 2, a stack of 160 or more gives 200, a stack from 90 up to 160 gives 100,
			// and anything smaller gives 80.
			if (stacksize >= BBAmount * 80)
				return 100 * BBAmount;
			else if (stacksize >= BBAmount * 45)
				return 50 * BBAmount;
			else
				return 40 * BBAmount;
		}

		#region init

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Hand InitTableHwnd()
		{
			// The table window is looked up once and only while the handle is still zero.
			if (TableHwnd == IntPtr.Zero)
			{
				TableHwnd = Workflow.Get<IFindTable>().FindTable(this);
			}

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsTheSame(Hand other)
		{
			if (other == null)
			{
				return false;
			}

			// Two hands are the same when both the game number and the room match, because game
			// numbers alone can repeat between rooms.
			if (other.GameNumber == GameNumber && Room == other.Room)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region Exceptionless

		/// <summary>
		/// Creates a new instance of Hand class and fills it with parsed data.
		/// </summary>
		/// <param name="hh">Hand string</param> 
		/// <returns>Hand instance or <code>null</code>, if hand parsing problems.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromPartyPokerDynamicHhOrCatch(string hh, IRegHelper iRegHelper, IntPtr hWnd)
		{
			// A null parse result means the text could not be parsed, and null is returned without
			// logging.
			HandParseResult parseResult = ParseHelper.ParsePartyPokerDynamicOrCatch(hh);

			if (parseResult == null)
			{
				return null;
			}

			Hand hand = null;
			try {
				// A HandProcessingException is an expected rejection and gives null quietly. Any
				// other exception is logged once as a warning and also gives null.
				hand = new Hand(parseResult, true, false).Process(iRegHelper);
			} catch (HandProcessingException) {
				return null;
			} catch (Exception ex) {
				LogSessions.Main.LogExceptionUnique("in Hand.FromPartyPokerDynamicHhOrCatch", ex,
					default(string), Level.Warning);
				return null;
			}

			return hand;
		}

		/// <summary>
		/// Creates a new instance of Hand class and fills it with parsed data.
		/// </summary>
		/// <param name="hh">Hand string</param>
		/// <param name="strokes">Optional. Pass it if you already have it</param>
		/// <param name="iRegHelper">Optional. If not passed, default helper will be used</param>
		/// <returns>Hand instance or <code>null</code>, if hand parsing problems.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandHistory(string hh, IList<string> strokes = null, IRegHelper iRegHelper = null,
			Rooms? room = null, bool isDynamic = false)
		{
			return FromHandHistory(new StringBuilder(hh), strokes, iRegHelper, room, isDynamic);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandHistoryOrThrow(string hh, IList<string> strokes = null, IRegHelper iRegHelper = null,
			Rooms? room = default, bool isDynamic = false)
		{
			// This version does not catch anything, so parse and processing errors reach the
			// caller.
			return
				new Hand(jrz.Parse(hh, strokes, room), isDynamic).Process(iRegHelper ?? jsa);
		}
		/// <summary>
		/// Creates a new instance of Hand class and fills it with parsed data.
		/// </summary>
		/// <param name="hh">Hand string</param>
		/// <param name="strokes">Optional. Pass it if you already have it</param>
		/// <param name="iRegHelper">Optional. If not passed, default helper will be used</param>
		/// <returns>Hand instance or <code>null</code>, if hand parsing problems.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandHistoryOrThrow(StringBuilder hh, IList<string> strokes = null,
			IRegHelper iRegHelper = null, Rooms? room = null, bool isDynamic = false)
		{
			return new Hand(jrz.Parse(hh, strokes, room), isDynamic).Process(iRegHelper ?? jsa);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandHistoryUnprocessed(StringBuilder hh, IList<string> strokes = null,
			bool isPartial = false, Rooms? room = default)
		{
			// The hand is built but Process is not run. Strokes are computed from the text when
			// none are passed.
			return new Hand(jrz.Parse(hh, strokes ?? hh.GetStrokes(), room), false, isPartial);
		}

		/// <summary>
		/// Creates a new instance of Hand class and fills it with parsed data.
		/// </summary>
		/// <param name="hh">Hand string</param>
		/// <param name="strokes">Optional. Pass it if you already have it</param>
		/// <param name="iRegHelper">Optional. If not passed, default helper will be used</param>
		/// <returns>Hand instance or <code>null</code>, if hand parsing problems.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandHistory(StringBuilder hh, IList<string> strokes = null, IRegHelper iRegHelper = null,
			Rooms? room = default, bool isDynamic = false, bool isPartial = false)
		{
			try
			{
				return
					new Hand(jrz.Parse(hh, strokes, room), isDynamic, isPartial).Process(iRegHelper ??
																																				jsa);
			}
			catch (HandProcessingException)
			{
				return null;
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in Hand.FromHandHistory", ex,
					default(string), Level.Warning);
				return null;
			}
		}

		/// <summary>
		/// Creates a new instance of Hand class and fills it with parsed data.
		/// </summary>
		/// <param name="handDatabaseId">Database ID of the hand</param>
		/// <param name="room">Room the hand was played in</param>
		/// <param name="hh">Hand string</param>
		/// <param name="iRegHelper">Optional. If not passed, default helper will be used</param>
		/// <returns>Hand instance or <code>null</code>, if hand parsing problems.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromDatabaseHh(int handDatabaseId, Rooms room, string hh,
																			IRegHelper iRegHelper = null, List<string> hhStrokes = null)
		{
			try
			{
				return
					new Hand(
							jrz.Parse(new StringBuilder(hh.RemoveBOM()), hhStrokes ?? hh.RemoveBOM().GetStrokes(), room))
						{IdInDatabase = handDatabaseId,}.Process(iRegHelper ?? jsa);
			}
			catch (HandProcessingException)
			{
				return null;
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in Hand.FromDatabaseHh", ex,
					default(string), Level.Warning);
				return null;
			}
		}

		#endregion

		#region UnsafeConstructors

		/// <summary>
		/// Cannot fail.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromStartHandLive(StartHandLive startHand)
		{
			if (startHand == null)
			{
				throw new ArgumentNullException(nameof(startHand));
			}

			// A hand built from the start of a live hand is dynamic and partial and has no actions
			// yet. Without a dealer, ButtonSeatNmb is 0.
			var hand = new Hand
			{
				IsDynamic = true,
				IsPartial = true,
				IsLive = true,
				Room = (Rooms)startHand.RoomId,
				DatePlayed = startHand.Date,
				GameNumber = startHand.GameNumber,
				SBAmount = startHand.SBAmount,
				BBAmount = startHand.BBAmount,
				Ante = startHand.Ante,
				Straddle = startHand.Straddle,
				Currency = startHand.Currency.ToCurrencies(),
				TableSize = startHand.TableSize,
				TableName = startHand.TableName,
				Heroname = startHand.Hero?.Nickname,
				IsTourney = startHand.IsTourney,
				IsOmaha = startHand.IsOmaha,
				IsLimit = startHand.IsLimit,
				IsZoom = startHand.IsZoom,
				IsCap = startHand.IsCap,
				IsPotLimit = startHand.IsPotLimit,
				ButtonSeatNmb = startHand.FindDealer()?.SeatNmb ?? 0,
				HasHero = startHand.HasHero,
				Players = startHand.Seats.Select(a => a.ToPlayerInHand()).ToList()
			};
			// A hand whose game type cannot be matched is marked Unrecognized instead of null.
			hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;

			if (startHand.HasHero)
			{
				hand.Heroname = startHand.Hero.Nickname;
				// HeroPlayer is null when no seat carries the hero's nickname.
				hand.HeroPlayer = hand.Players.FirstOrDefault(a => a.Nickname == hand.Heroname);
			}

			return hand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hand FromHandStateLive(HandStateLive handStateLive)
		{
			var hand = handStateLive.ToHandUnprocessed();
			hand.Process(jsa);

			return hand;
		}

		#endregion

		#region helper functions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int EstimateTableSize(HandParseResult parseResult)
		{
			// Only Winning Poker Network hands get a size from the seats; every other room is
			// treated as ten-handed. The highest seat number is rounded up to 2, 6, 9 or 10, so a
			// highest seat of 7 gives 9.
			if (parseResult.Room != Rooms.WinningPokerNetwork)
			{
				return 10;
			}

			// Max throws when the player list is empty.
			var maxSeatNumber = parseResult.PlayersParseData.Max(e => e.SeatNmb);

			if (maxSeatNumber == 2)
			{
				return 2;
			}
			if (maxSeatNumber <= 6)
			{
				return 6;
			}
			if (maxSeatNumber <= 9)
			{
				return 9;
			}
			return 10;
		}

		#endregion

	    private bool CheckIsHeroFinder(PlayerInHand pih)
	    {
	        return pih.Nickname == Heroname;
	    }

		#region Computed values

		private bool CalcIsSmallBlind(PlayerInHand p)
		{
			if (p.PostedBigBlindFirst || p.PostedSmallBlindFirst || p.PostedStraddle)
			{
				return false;
			}

			// A bet or call by the player in the first street's actions means the player is not
			// counted as the small blind.
			if (StreetDatas.First().Actions.Any(a => a.Nickname == p.Nickname && (a.TypeOfAction == ActionTypes.Bet || a.TypeOfAction == ActionTypes.Call)))
			{
				return false;
			}

			return true;
		}

		private bool isButtonPlayer(PlayerInHand p)
		{
			return p.SeatNmb == ButtonSeatNmb;
		}

		private void FillPlayerBlinds(PlayerInHand a)
		{
			a.FillBlinds(SBAmount, BBAmount, Ante);
		}

		private bool IsFound(string nickname)
		{
			// The indexer throws when the nickname is not a key in the dictionary.
			return DicNickname_IsReg[nickname];
		}

		private bool HeroSitOrBtn(KeyValuePair<string, CurrentActionData> m)
		{
			return m.Value.Player.Nickname == HeroPlayerByConfig.Nickname;
		}

		private double CalcTotalBetInHand(PlayerInHand p)
		{
			return GetTotalBetInHand(p);
		}

		private double ReturnSB(PlayerInHand p)
		{
			return p.PostedSmallBlindOutOfQueue ? SBAmount : 0;
		}

		private Streets? getLastStreetWith(string s)
		{
			return FindPlayer(s).AllinStreet;
		}

		private bool searchButton(PlayerInHand p)
		{
			return p.SeatNmb == ButtonSeatNmb;
		}

		private PlayerInHand getPlayer(string name)
		{
			return FindPlayer(name);
		}

		private bool setHeroPlayer(PlayerInHand playerInHand)
		{
			return playerInHand.Nickname == Heroname;
		}

		private bool findHero(PlayerInHand playerInHand)
		{
			return playerInHand.Nickname == Heroname;
		}

		private double CalcAnteAmount(PlayerInHand p)
		{
			return Ante + (p.PostedSmallBlindOutOfQueue ? SBAmount : 0);
		}

		#endregion
	}
}

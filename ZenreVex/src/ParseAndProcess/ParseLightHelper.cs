using System;
using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// The parse that the manual import stores: the hand is read by ParseHelper and reduced to its
	/// room, game number, date, text and each dealt-in player's preflop base-stat flags.
	/// </summary>
	public static class ParseLightHelper
	{
		private static readonly ParseHelper Parser = new ParseHelper();

		/// <summary>
		/// A result holding the HandParsingException (Error) when the text can't be parsed or the hand is
		/// cut off before its end, for the import to report; null on an unexpected error (logged).
		/// </summary>
		public static HandLightParseResult ParseLightOrCatch(string hh, Rooms? room)
		{
			return ParseOrNull(hh, null, room);
		}

		/// <summary>As ParseLightOrCatch(hh, room); the room is read from the text.</summary>
		public static HandLightParseResult ParseLightOrCatch(string hh, IList<string> strokes = null)
		{
			return ParseOrNull(hh, strokes, null);
		}

		private static HandLightParseResult ParseOrNull(string hh, IList<string> strokes, Rooms? room)
		{
			try
			{
				var parsed = Parser.Parse(hh, strokes, room);
				if (parsed.IsPartial)
					throw new HandParsingException("The hand history is cut off", hh);
				return ParseLight(parsed);
			}
			catch (HandParsingException e)
			{
				// Not thrown: in the import's parallel query a throw would stop the rest of the file.
				return new HandLightParseResult { Error = e };
			}
			catch (Exception e)
			{
				LogSessions.Import.LogExceptionUnique("in ParseLightHelper.ParseLightOrCatch", e, null, Level.Warning);
				return null;
			}
		}

		public static HandLightParseResult ParseLight(HandParseResult parsed)
		{
			var result = new HandLightParseResult
			{
				Room = parsed.Room,
				GameNumber = parsed.GameNumber,
				DatePlayed = parsed.DatePlayed,
				HH = parsed.HH
			};
			var preflop = parsed.StreetsParseData.First(x => x.Street == Streets.Preflop).Actions;
			var raisesBefore = new Dictionary<string, int>();
			int raises = 0;
			foreach (var action in preflop)
			{
				if (!raisesBefore.ContainsKey(action.Nickname))
					raisesBefore[action.Nickname] = raises;
				if (action.Type == ActionTypes.Raise || action.Type == ActionTypes.Bet)
					raises++;
			}

			foreach (var player in parsed.PlayersParseData.Where(x => !x.IsSittingOut))
			{
				var actions = preflop.Where(x => x.Nickname == player.Nickname).ToList();
				var first = actions.FirstOrDefault();
				bool unraised = first != null && raisesBefore[player.Nickname] == 0;
				// In an unraised pot the big blind (the straddler, if any) has nothing to call.
				bool nothingToCall = parsed.HasStraddle ? player.PostedStraddle
					: player.PostedBigBlindFirst || player.PostedBigBlindOutOfQueue || player.PostedStraddle;
				result.PlayersParseData.Add(new PlayerLightParseData
				{
					Nickname = player.Nickname,
					DidVpip = actions.Any(x => x.Type == ActionTypes.Call || x.Type == ActionTypes.Bet || x.Type == ActionTypes.Raise),
					DidPfr = actions.Any(x => x.Type == ActionTypes.Bet || x.Type == ActionTypes.Raise),
					HadVpipOpp = first != null,
					DidLimp = unraised && first.Type == ActionTypes.Call,
					HadLimpOpp = unraised && !nothingToCall
				});
			}

			return result;
		}
	}
}

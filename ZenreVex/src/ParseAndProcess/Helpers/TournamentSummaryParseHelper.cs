/*
 * Reads PokerStars tournament summary text into a TournamentSummaryParseData. IsTournamentSummary
 * checks a file name, Parse reads the text, and ParseOrCatch wraps Parse so that any failure gives
 * null. Parse checks the header line, then handles each later line by its prefix as the buy-in,
 * the start date or a player entry.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>
	/// PokerStars tournament summaries: files named "TS20211226 T3300000001 No Limit Hold'em ...txt",
	/// holding the tournament id, the buy-in parts, the start date and one line per player
	/// ("  2: Hero (Canada), $5.35 (30%)").
	/// </summary>
	public static class TournamentSummaryParseHelper
	{
		private static readonly Regex FileNameRegex = new Regex(@"^TS\d{8} T\d+ ");
		/// <summary>
		/// Group 1 is the place, group 2 the name without any parenthesized country, and group 3
		/// the prize text; "2: Hero (Canada), $5.35 (30%)" gives "2", "Hero" and "$5.35".
		/// </summary>
		private static readonly Regex PlayerRegex = new Regex(@"^(\d+): (.+?)(?: \([^()]*\))?,(?: ([^(]*?))?(?: \([\d.]+%\))?$");

		public static bool IsTournamentSummary(string fileName)
		{
			return FileNameRegex.IsMatch(fileName);
		}

		/// <summary>Null when the text is not a summary that can be read (unexpected errors are logged).</summary>
		public static TournamentSummaryParseData ParseOrCatch(string text)
		{
			try
			{
				return Parse(text);
			}
			catch (HandParsingException)
			{
				// A text that is not a summary gives null without logging.
				return null;
			}
			catch (Exception e)
			{
				LogSessions.Import.LogExceptionUnique("in TournamentSummaryParseHelper.ParseOrCatch", e, null, Level.Warning);
				return null;
			}
		}

		public static TournamentSummaryParseData Parse(string text)
		{
			// Lines are trimmed and blank ones dropped, so the header check and the player pattern
			// see no leading spaces.
			var lines = text.RemoveBOM().GetStrokes().Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
			if (lines.Count == 0 || !lines[0].StartsWith("PokerStars Tournament #", StringComparison.Ordinal))
				throw new HandParsingException("Not a PokerStars tournament summary", text);

			var result = new TournamentSummaryParseData
			{
				Room = Rooms.PokerStars,
				TournamentId = new StringReader(lines[0]).ReadLong().Value,
				Currency = Currencies.PlayMoney
			};
			foreach (var line in lines.Skip(1))
			{
				if (line.StartsWith("Buy-In: ", StringComparison.Ordinal))
				{
					// "Buy-In: $1.98/$0.22 USD"; a bounty tournament has three parts.
					result.BuyInWithRake = line.Substring(8).Split('/').Sum(x => new StringReader(x).ReadDouble());
					// Play money is kept when ReadCurrency finds no currency in the line.
					result.Currency = ParseHelper.ReadCurrency(line) ?? Currencies.PlayMoney;
				}
				else if (line.StartsWith("Tournament started ", StringComparison.Ordinal))
				{
					var date = line.Substring(19).Split(' ');
					// Only the first two words, the date and the time, are parsed; later words are
					// ignored.
					result.StartDate = DateTime.ParseExact(date[0] + " " + date[1], "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture);
				}
				else
				{
					var match = PlayerRegex.Match(line);
					// Lines that match no prefix and not the player pattern are skipped.
					if (!match.Success)
						continue;
					// A player who is "still playing" gets place 0, and prize text without digits
					// counts as 0.
					var prize = match.Groups[3].Value;
					// A nickname seen twice keeps the data from its last line.
					result.PlayersData[match.Groups[2].Value] = new PlayerTournamentSummaryParseData
					{
						Place = prize == "still playing" ? 0 : int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
						Prize = prize.Any(char.IsDigit) ? new StringReader(prize).ReadDouble() : 0
					};
				}
			}

			return result;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Common;
using ZenreVex.ParseAndProcess.Fluent;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Reads PokerStars hand histories, the WPN-style text that Live/WPN*HhConverter write, the
	/// PartyPoker text that the PartyCaption side software sends and iPoker XML games (the session's
	/// &lt;general&gt; followed by one &lt;game&gt;, as HandsFromFilesProvider cuts them). Any other text, or a text that
	/// breaks off where a line is required, throws HandParsingException.
	/// </summary>
	public class ParseHelper
	{
		private static readonly Regex CardRegex = new Regex("(10|[2-9TJQKA])([cdhs])");
		private static readonly Regex BracketsRegex = new Regex(@"\[[^\]]*\]");
		private static readonly Regex WpnSummaryRegex =
			new Regex(@"Bets: (-?[\d.,]+)\. Collects: (-?[\d.,]+)\. Wins: (-?[\d.,]+)");
		private readonly IPlayerSeatReader seatReader = new PlayerSeatReader();

		public HandParseResult Parse(string hh, IList<string> strokes, Rooms? room)
		{
			return Parse(new StringBuilder(hh), strokes, room);
		}

		public HandParseResult Parse(StringBuilder hh, IList<string> strokes, Rooms? room)
		{
			strokes = strokes ?? hh.GetStrokes();
			// Blank lines are dropped, so lines[1] and lines[2] in the parsers count non-blank
			// lines only.
			var lines = strokes.Select(x => x.RemoveBOM().Trim()).Where(x => x.Length > 0).ToList();
			// A leading "#Game No" line is dropped so that the format check below sees the "*****
			// Hand History" line.
			if (lines.Count > 0 && lines[0].StartsWith("#Game No", StringComparison.Ordinal))
				lines.RemoveAt(0);
			// Empty input gives "", which falls through to "Unknown hand history format".
			var first = lines.FirstOrDefault() ?? "";

			var result = new HandParseResult { HH = hh, Strokes = strokes };
			try
			{
				if (first.StartsWith("<", StringComparison.Ordinal))
					ParseIPoker(hh.ToString(), new Builder(result));
				else if (first.StartsWith("PokerStars ", StringComparison.Ordinal))
					ParsePokerStars(lines, new Builder(result));
				else if (first.StartsWith("Game started at: ", StringComparison.Ordinal))
					ParseWpn(lines, new Builder(result));
				else if (first.StartsWith("***** Hand History", StringComparison.OrdinalIgnoreCase))
					ParsePartyPoker(lines, new Builder(result));
				else
					throw new HandParsingException("Unknown hand history format", hh.ToString());

				// Thrown inside the try so it reaches the caller unchanged through the rethrow
				// below.
				if (result.PlayersParseData.Count == 0)
					throw new HandParsingException("No players in the hand history", hh.ToString());
			}
			catch (HandParsingException)
			{
				// Keeps the parser's own message instead of wrapping it as "Malformed".
				throw;
			}
			catch (Exception e)
			{
				// Index, format and null errors from text that breaks off all surface as
				// HandParsingException carrying the text.
				throw new HandParsingException("Malformed hand history: " + e.Message, hh.ToString());
			}

			// Precedence: the caller's room first, then the room the table name says it was
			// converted from, else the one the parser set.
			result.Room = room ?? PlanetConverterHelper.ReadRoomConvertedFrom(result.TableName) ?? result.Room;
			return result;
		}

		/// <summary>
		/// The text of a PartyPoker hand in progress, as DynamicHandHelperPartyCaption passes it;
		/// null when it can't be parsed.
		/// </summary>
		public static HandParseResult ParsePartyPokerDynamicOrCatch(string hh)
		{
			try
			{
				var result = new ParseHelper().Parse(hh, null, null);
				// Any hand that parses but isn't PartyPoker also yields null.
				return result.Room == Rooms.PartyPoker ? result : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#region PokerStars

		private void ParsePokerStars(List<string> lines, Builder b)
		{
			var r = b.R;
			string header = lines[0];
			r.Room = Rooms.PokerStars;
			r.IsZoom = header.StartsWith("PokerStars Zoom ", StringComparison.Ordinal);
			r.GameNumber = new StringReader(header).SkipAfter("#").ReadLong().Value;
			// Last " - " because the description itself can contain " - Level IV".
			int dateSeparator = header.LastIndexOf(" - ", StringComparison.Ordinal);
			string[] date = header.Substring(dateSeparator + 3).Split(' ');
			// Only the first date and time after the separator are read; the zone suffix is
			// ignored and no conversion is made.
			r.DatePlayed = DateTime.ParseExact(date[0] + " " + date[1], "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture);

			// "Hold'em No Limit ($0.25/$0.50 USD)" or "Tournament #1, $1.98+$0.22 USD Hold'em No Limit - Level IV (50/100)"
			string description = header.Substring(0, dateSeparator);
			// Drops the "PokerStars Hand #n: " part; the first ": " ends it.
			description = description.Substring(description.IndexOf(": ", StringComparison.Ordinal) + 2).Trim();
			// ReadGame must run before SetBlinds, because SetBlinds depends on the IsLimit it
			// sets.
			int gameIndex = ReadGame(r, description);
			// Blinds are in the last parentheses, after any "Level IV".
			int blindsStart = description.LastIndexOf('(') + 1;
			string blinds = description.Substring(blindsStart, description.IndexOf(')', blindsStart) - blindsStart);
			var blindsReader = new StringReader(blinds);
			SetBlinds(r, blindsReader.ReadDouble(), blindsReader.ReadDouble());
			if (description.StartsWith("Tournament #", StringComparison.Ordinal))
			{
				r.IsTourney = true;
				var reader = new StringReader(description);
				r.TournamentId = reader.ReadLong().Value;
				// Text between the tournament id and the game name, such as ", $1.98+$0.22 USD ".
				string buyIn = description.Substring(reader.Position, gameIndex - reader.Position);
				r.TournamentCurrency = ReadCurrency(buyIn);
				// A part without digits counts 0, so a freeroll gives buy-in 0.
				var parts = buyIn.Split('+').Select(x => x.Any(char.IsDigit) ? new StringReader(x).ReadDouble() : 0).ToList();
				// Every part but the last is buy-in and the last is rake: "$1.98+$0.22" gives 1.98
				// and 0.22.
				r.TournamentBuyIn = parts.Count > 1 ? parts.Take(parts.Count - 1).Sum() : parts[0];
				r.TournamentRake = parts.Count > 1 ? parts.Last() : 0;
				// Tournament amounts are chips whatever the buy-in currency.
				r.Currency = Currencies.Chips;
			}
			else
			{
				r.Currency = ReadCurrency(blinds) ?? Currencies.PlayMoney;
			}

			// Table 'Aludra III' 6-max Seat #2 is the button
			string table = lines[1];
			int nameEnd = table.LastIndexOf('\'');
			// 7 is the length of "Table '". The name ends at the last quote, so it may contain
			// apostrophes.
			r.TableName = table.Substring(7, nameEnd - 7);
			var tableReader = new StringReader(table).SkipTo(nameEnd);
			// Without "-max" TableSize keeps its default.
			if (table.Contains("-max"))
				r.TableSize = tableReader.ReadInt();
			r.ButtonSeatNmb = tableReader.SkipAfter("Seat #").ReadInt().Value;

			int i = 2;
			// The seat block ends at the first line not starting with "Seat ". Later summary
			// "Seat" lines are handled below.
			for (; i < lines.Count && lines[i].StartsWith("Seat ", StringComparison.Ordinal); i++)
			{
				string line = lines[i];
				int outOfHand = line.IndexOf(") out of hand", StringComparison.Ordinal);
				bool sittingOut = outOfHand >= 0 || line.EndsWith(" is sitting out", StringComparison.Ordinal);
				// The suffix is cut so the seat reader sees only "Seat n: name (stack)".
				if (outOfHand >= 0)
					line = line.Substring(0, outOfHand + 1);
				else if (sittingOut)
					line = line.Substring(0, line.Length - " is sitting out".Length);
				var player = seatReader.ReadPlayerOnSeat(new StringReader(line), true);
				player.IsSittingOut = sittingOut;
				r.PlayersParseData.Add(player);
			}

			bool summary = false;
			for (; i < lines.Count; i++)
			{
				string line = lines[i];
				if (line.StartsWith("*** ", StringComparison.Ordinal))
				{
					if (line.StartsWith("*** SHOW DOWN", StringComparison.Ordinal))
						r.HasShowDown = true;
					else if (line.StartsWith("*** SUMMARY", StringComparison.Ordinal))
						summary = true;
					else
						ReadStreetHeader(line, b);
					// Other headers go to ReadStreetHeader, which ignores those that aren't
					// streets.
					continue;
				}

				if (summary)
				{
					if (line.StartsWith("Total pot ", StringComparison.Ordinal))
					{
						r.TotalPot = new StringReader(line).ReadDouble();
						int rake = line.IndexOf("Rake ", StringComparison.Ordinal);
						if (rake >= 0)
							r.Rake = new StringReader(line).SkipTo(rake).ReadDouble();
					}
					else if (line.StartsWith("Seat ", StringComparison.Ordinal) && (line.Contains(" showed [") || line.Contains(" mucked [")))
					{
						// The seat number starts the line. First throws when no player has that
						// seat.
						var player = r.PlayersParseData.First(x => x.SeatNmb == new StringReader(line).ReadInt());
						player.Cards = ReadCards(line);
						player.ShowedCards = true;
						r.HasShowDown = true;
					}
					continue;
				}

				if (line.StartsWith("Dealt to ", StringComparison.Ordinal))
				{
					int cards = line.LastIndexOf(" [", StringComparison.Ordinal);
					// A "Dealt to" line without cards is skipped. Each one with cards marks its
					// player as hero.
					if (cards < 0)
						continue;
					// 9 is the length of "Dealt to ". The name ends at the last " [".
					var hero = r.FindPlayer(line.Substring(9, cards - 9));
					hero.IsHero = true;
					hero.Cards = ReadCards(line.Substring(cards));
					r.Heroname = hero.Nickname;
					continue;
				}

				if (line.StartsWith("Uncalled bet (", StringComparison.Ordinal))
				{
					var reader = new StringReader(line);
					double amount = reader.ReadDouble();
					// 14 is the length of ") returned to ". Several returns to one player add up.
					r.FindPlayer(line.Substring(line.IndexOf(") returned to ", StringComparison.Ordinal) + 14)).ReturnedBet += amount;
					continue;
				}

				// Order matters. "name: " is tried before " collected " and the bare " " so that
				// action lines aren't taken as tournament lines.
				var actionReader = b.MatchPlayer(line, 0, ": ");
				if (actionReader != null)
				{
					ReadPokerStarsAction(b, actionReader);
					continue;
				}

				var collectReader = b.MatchPlayer(line, 0, " collected ");
				if (collectReader != null)
				{
					collectReader.Player.AmountWon += collectReader.Reader.ReadDouble();
					continue;
				}

				var lineReader = b.MatchPlayer(line, 0, " ");
				if (lineReader != null)
					ReadPokerStarsTournamentLine(lineReader);
				// Anything else (chat, joins, leaves, disconnects) is not part of the hand.
			}

			// A hand without a SUMMARY section is partial.
			r.IsPartial = !summary;
		}

		private static void ReadPokerStarsTournamentLine(ActionStrokeReader lineReader)
		{
			var reader = lineReader.Reader;
			var player = lineReader.Player;
			string rest = reader.Stroke.Substring(reader.Position);
			if (rest.StartsWith("finished the tournament in ", StringComparison.Ordinal))
			{
				// "finished the tournament in 3rd place and received $1.20."
				player.FinishedPlace = reader.ReadInt();
				if (rest.Contains(" received "))
					player.Prize = reader.SkipAfter(" received ").ReadDouble();
			}
			else if (rest.StartsWith("wins the tournament", StringComparison.Ordinal))
			{
				player.FinishedPlace = 1;
				if (rest.Contains(" receives "))
					player.Prize = reader.SkipAfter(" receives ").ReadDouble();
			}
			// "wins $1.25 for eliminating X and their own bounty increases...", "wins the $0.50 bounty for eliminating X"
			else if (rest.StartsWith("wins ", StringComparison.Ordinal) && rest.Contains(" eliminat"))
				player.Bounty += reader.ReadDouble();
		}

		private static void ReadPokerStarsAction(Builder b, ActionStrokeReader actionReader)
		{
			var reader = actionReader.Reader;
			var player = actionReader.Player;
			string rest = reader.Stroke.Substring(reader.Position);
			bool isAllin = rest.EndsWith(" and is all-in", StringComparison.Ordinal);

			// The five types below return. Every other type falls through to the post and show
			// checks that follow.
			switch (actionReader.ReadActionType().Action.Type)
			{
				case ActionTypes.Fold:
				case ActionTypes.Check:
					b.Act(player, actionReader.Action.Type, 0, null, isAllin);
					return;
				case ActionTypes.Call:
				case ActionTypes.Bet:
					b.Act(player, actionReader.Action.Type, reader.ReadDouble(), null, isAllin);
					return;
				case ActionTypes.Raise:
					// "raises $1 to $1.50": what follows "to" is the street total.
					b.Act(player, ActionTypes.Raise, 0, reader.SkipAfter(" to ").ReadDouble(), isAllin);
					return;
			}

			if (rest.StartsWith("posts the ante ", StringComparison.Ordinal) || rest.StartsWith("posts ante ", StringComparison.Ordinal))
				b.PostAnte(player, reader.ReadDouble());
			else if (rest.StartsWith("posts small & big blinds ", StringComparison.Ordinal))
				b.PostSmallAndBigBlinds(player, reader.ReadDouble());
			else if (rest.StartsWith("posts small blind ", StringComparison.Ordinal))
				b.PostSmallBlind(player, reader.ReadDouble());
			else if (rest.StartsWith("posts big blind ", StringComparison.Ordinal))
				b.PostBigBlind(player, reader.ReadDouble());
			else if (rest.StartsWith("posts straddle ", StringComparison.Ordinal))
				b.PostStraddle(player, reader.ReadDouble());
			else if (rest.StartsWith("shows [", StringComparison.Ordinal))
			{
				player.Cards = ReadCards(rest);
				player.ShowedCards = true;
			}
		}

		#endregion

		#region WPN text of Live/WPNHandToHhConverter and WPNLiveHhConverter

		private void ParseWpn(List<string> lines, Builder b)
		{
			var r = b.R;
			r.Room = Rooms.WinningPokerNetwork;
			r.Currency = Currencies.Dollar;
			// The rest of the first line is the date and a 24-hour time, read without zone
			// conversion.
			r.DatePlayed = DateTime.ParseExact(lines[0].Substring("Game started at: ".Length), "yyyy/MM/dd HH:mm:ss",
				CultureInfo.InvariantCulture);

			// Game ID: 123 0.25/0.5 Table name (Hold'em) 6-max, or "Tournament 77 (Hold'em) 6-max" at tournament table 77
			string header = lines[1];
			var reader = new StringReader(header).Skip("Game ID: ".Length);
			r.GameNumber = reader.ReadLong().Value;
			string[] blinds = reader.ReadWord().Split('/');
			SetBlinds(r, WpnAmount(blinds[0]), WpnAmount(blinds[1]));
			// The game sits in the last " (", so the table name may contain parentheses. The +1
			// skips the space after the stakes.
			int gameStart = header.LastIndexOf(" (", StringComparison.Ordinal);
			r.TableName = header.Substring(reader.Position + 1, gameStart - reader.Position - 1);
			if (r.TableName.StartsWith(Live.WPNLiveHhConverter.TourneyTableNamePrefix, StringComparison.Ordinal))
			{
				r.IsTourney = true;
				r.Currency = Currencies.Chips;
				r.TableName = r.TableName.Substring(Live.WPNLiveHhConverter.TourneyTableNamePrefix.Length);
				// 0 when the rest of the name has no number.
				r.TournamentId = new StringReader(r.TableName).ReadLong() ?? 0;
			}
			// The search starts at the game's parentheses, so a table name containing "(Omaha)"
			// doesn't count.
			r.IsOmaha = header.IndexOf("(Omaha)", gameStart, StringComparison.Ordinal) >= 0;
			// The last word is "6-max", which gives 6.
			r.TableSize = reader.SkipTo(header.LastIndexOf(' ')).ReadInt();
			r.ButtonSeatNmb = new StringReader(lines[2]).ReadInt().Value;

			int i = 3;
			for (; i < lines.Count && lines[i].StartsWith("Seat ", StringComparison.Ordinal); i++)
				r.PlayersParseData.Add(seatReader.ReadPlayerOnSeat(new StringReader(lines[i]), true));

			bool summary = false;
			for (; i < lines.Count; i++)
			{
				string line = lines[i];
				if (line.StartsWith("*** ", StringComparison.Ordinal))
				{
					ReadStreetHeader(line, b);
					continue;
				}

				if (line.StartsWith("------ Summary", StringComparison.Ordinal))
				{
					summary = true;
					continue;
				}

				if (line.StartsWith("Uncalled bet (", StringComparison.Ordinal))
				{
					r.FindPlayer(line.Substring(line.IndexOf(") returned to ", StringComparison.Ordinal) + 14)).ReturnedBet +=
						WpnAmount(BetweenParentheses(line));
					continue;
				}

				if (line.StartsWith("Pot: ", StringComparison.Ordinal))
				{
					// "Pot: X. Rake Y" gives total X and rake Y. WpnAmount drops the dot that ends
					// the sentence.
					r.TotalPot = WpnAmount(line.Substring(5, line.IndexOf(". Rake", StringComparison.Ordinal) - 5));
					r.Rake = WpnAmount(line.Substring(line.IndexOf(". Rake ", StringComparison.Ordinal) + 7));
					continue;
				}

				bool isHeroLine = line.StartsWith("*Player ", StringComparison.Ordinal);
				// Hero lines carry a leading '*', so the nickname starts one character later.
				var actionReader = b.MatchPlayer(line, isHeroLine ? 8 : 7, " ");
				// Reads as (neither "Player " nor "*Player ") or no seated player matched. Such
				// lines are skipped.
				if (!line.StartsWith("Player ", StringComparison.Ordinal) && !isHeroLine || actionReader == null)
					continue;
				var player = actionReader.Player;
				string rest = line.Substring(actionReader.Reader.Position);

				if (summary)
				{
					if (isHeroLine)
						SetHero(r, player);
					if (rest.StartsWith("shows: ", StringComparison.Ordinal))
					{
						player.Cards = ReadCards(rest);
						// The hero's own cards are not counted as shown.
						if (!player.IsHero)
						{
							player.ShowedCards = true;
							r.HasShowDown = true;
						}
					}
					var match = WpnSummaryRegex.Match(rest);
					if (match.Success)
					{
						double collects = WpnAmount(match.Groups[2].Value);
						// A positive Collects wins outright. Otherwise Wins plus Bets, never below
						// 0: Bets -1, Collects 0, Wins 1.5 gives 0.5.
						player.AmountWon = collects > 0
							? collects
							: Math.Max(0, WpnAmount(match.Groups[3].Value) + WpnAmount(match.Groups[1].Value));
					}
					continue;
				}

				if (rest.StartsWith("ante (", StringComparison.Ordinal))
					b.PostAnte(player, WpnAmount(BetweenParentheses(rest)));
				else if (rest.StartsWith("has small blind (", StringComparison.Ordinal))
					b.PostSmallBlind(player, WpnAmount(BetweenParentheses(rest)));
				else if (rest.StartsWith("has big blind (", StringComparison.Ordinal))
					b.PostBigBlind(player, WpnAmount(BetweenParentheses(rest)));
				else if (rest.StartsWith("straddle (", StringComparison.Ordinal))
					b.PostStraddle(player, WpnAmount(BetweenParentheses(rest)));
				else if (rest.StartsWith("received card: ", StringComparison.Ordinal))
				{
					SetHero(r, player);
					// Each card comes on its own line. Appending to null yields just the card.
					player.Cards += ReadCards(rest);
				}
				else
				{
					var type = actionReader.ReadActionType().Action.Type;
					// The amount of every action, raises included, is what the action puts in.
					if (type != ActionTypes.Unknown)
						b.Act(player, type, rest.Contains("(") ? WpnAmount(BetweenParentheses(rest)) : 0, null, false);
				}
			}

			r.IsPartial = !summary;
		}

		private static void SetHero(HandParseResult r, PlayerParsedData player)
		{
			player.IsHero = true;
			r.Heroname = player.Nickname;
		}

		private static string BetweenParentheses(string text)
		{
			int start = text.IndexOf('(') + 1;
			return text.Substring(start, text.IndexOf(')', start) - start);
		}

		/// <summary>Some amounts are written with the current culture, so a comma is a decimal point.</summary>
		private static double WpnAmount(string text)
		{
			return double.Parse(text.Trim().TrimEnd('.').Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		#endregion

		#region PartyPoker

		private void ParsePartyPoker(List<string> lines, Builder b)
		{
			var r = b.R;
			r.Room = Rooms.PartyPoker;
			r.GameNumber = new StringReader(lines[0]).ReadLong().Value;

			// "$0.50/$1 USD NL Texas Hold'em - Sunday, August 26, 07:37:05 EDT 2018"
			// "NL Texas Hold'em Trny:123 Level:3  Blinds-Antes(25/50 -5) - Friday, February 12, 17:47:30 CET 2016"
			string header = lines[1];
			int dateSeparator = header.LastIndexOf(" - ", StringComparison.Ordinal);
			// Splitting on spaces and commas gives weekday, month, day, time, zone and year. The
			// year is taken as the last token, so the zone is skipped.
			string[] date = header.Substring(dateSeparator + 3).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			r.DatePlayed = DateTime.ParseExact($"{date[1]} {date[2]} {date.Last()} {date[3]}", "MMMM d yyyy H:mm:ss",
				CultureInfo.InvariantCulture);
			string description = header.Substring(0, dateSeparator);
			int gameIndex = ReadGame(r, description);
			// Runs after ReadGame and overwrites its limit flags from the "FL "/"PL "
			// abbreviations. It must also run before SetBlinds, which reads IsLimit.
			r.IsLimit = description.Contains("FL ");
			r.IsPotLimit = description.Contains("PL ");
			int tourney = description.IndexOf("Trny:", StringComparison.Ordinal);
			if (tourney >= 0)
			{
				r.IsTourney = true;
				r.Currency = Currencies.Chips;
				r.TournamentId = new StringReader(description).SkipTo(tourney).ReadLong().Value;
				r.TournamentCurrency = ReadCurrency(description.Substring(0, gameIndex));
				var blinds = new StringReader(description).SkipAfter("Blinds");
				SetBlinds(r, blinds.ReadDouble(), blinds.ReadDouble());
				if (description.IndexOf(" -", blinds.Position, StringComparison.Ordinal) >= 0)
					r.Ante = blinds.SkipAfter(" -").ReadDouble();
			}
			else
			{
				var blinds = new StringReader(description);
				SetBlinds(r, blinds.ReadDouble(), blinds.ReadDouble());
				r.Currency = ReadCurrency(description.Substring(0, gameIndex)) ?? Currencies.PlayMoney;
			}

			string table = lines[2];
			int tableEnd = table.LastIndexOf(" (", StringComparison.Ordinal);
			// 6 is the length of "Table ". With no " (" after the name, the rest of the line is
			// the name.
			r.TableName = table.Substring(6, (tableEnd > 6 ? tableEnd : table.Length) - 6).Trim();

			for (int i = 3; i < lines.Count; i++)
			{
				string line = lines[i];
				if (line.StartsWith("Seat ", StringComparison.Ordinal))
				{
					// The button line also starts with "Seat ", so it is tested before the seat
					// reader.
					if (line.EndsWith(" is the button", StringComparison.Ordinal))
						r.ButtonSeatNmb = new StringReader(line).ReadInt().Value;
					else
						r.PlayersParseData.Add(seatReader.ReadPlayerOnSeat(new StringReader(line), true));
					continue;
				}

				if (line.StartsWith("Total number of players", StringComparison.Ordinal))
				{
					// The number after "/" is the table size.
					r.TableSize = new StringReader(line).SkipAfter("/").ReadInt();
					continue;
				}

				if (line.StartsWith("** Dealing ", StringComparison.Ordinal))
				{
					string cards = ReadCards(line);
					if (line.StartsWith("** Dealing Flop", StringComparison.Ordinal))
						b.NewStreet(Streets.Flop, cards);
					else if (line.StartsWith("** Dealing Turn", StringComparison.Ordinal))
						b.NewStreet(Streets.Turn, r.Board + cards);
					else if (line.StartsWith("** Dealing River", StringComparison.Ordinal))
						b.NewStreet(Streets.River, r.Board + cards);
					continue;
				}

				if (line.StartsWith("Dealt to ", StringComparison.Ordinal))
				{
					int cards = line.LastIndexOf(" [", StringComparison.Ordinal);
					// Trimmed because spaces may precede the "[".
					var hero = r.FindPlayer(line.Substring(9, cards - 9).Trim());
					hero.Cards = ReadCards(line.Substring(cards));
					SetHero(r, hero);
					continue;
				}

				var actionReader = b.MatchPlayer(line, 0, " ");
				if (actionReader == null)
					continue;
				var player = actionReader.Player;
				var reader = actionReader.Reader;
				string rest = line.Substring(reader.Position);

				// Order matters: "posts big blind + dead" must be tested before "posts big blind",
				// or it would post as a plain big blind.
				if (rest.StartsWith("posts ante", StringComparison.Ordinal))
					b.PostAnte(player, reader.ReadDouble());
				else if (rest.StartsWith("posts small blind", StringComparison.Ordinal))
					b.PostSmallBlind(player, reader.ReadDouble());
				else if (rest.StartsWith("posts big blind + dead", StringComparison.Ordinal))
					b.PostSmallAndBigBlinds(player, reader.ReadDouble());
				else if (rest.StartsWith("posts big blind", StringComparison.Ordinal))
					b.PostBigBlind(player, reader.ReadDouble());
				else if (rest.StartsWith("is all-In", StringComparison.OrdinalIgnoreCase))
					b.ActAllin(player, reader.ReadDouble());
				else if (rest.StartsWith("shows [", StringComparison.Ordinal))
				{
					player.Cards = ReadCards(rest);
					player.ShowedCards = true;
					r.HasShowDown = true;
				}
				else if (rest.StartsWith("wins ", StringComparison.Ordinal))
					player.AmountWon += reader.ReadDouble();
				else
				{
					var type = actionReader.ReadActionType().Action.Type;
					// PartyPoker writes what each action puts in, raises included.
					if (type != ActionTypes.Unknown)
						b.Act(player, type, rest.Contains("[") ? reader.ReadDouble() : 0, null, false);
				}
			}

			// With no summary marker, a hand where nobody won anything is treated as partial.
			r.IsPartial = !r.PlayersParseData.Any(x => x.AmountWon > 0);
		}

		#endregion

		#region iPoker XML

		private static readonly string[] IPokerDateFormats =
			{ "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "MM/dd/yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss", "dd/MM/yyyy HH:mm:ss" };

		/// <summary>
		/// The session's &lt;general&gt; gives the game, stakes, currency and the hero; the &lt;game&gt; gives
		/// the players (win = what each collected), then rounds 0 (blinds, antes), 1 (preflop), 2-4 with
		/// their board cards. Each action's sum is what it puts in; cards are suit first ("HA", "S10").
		/// </summary>
		private static void ParseIPoker(string hh, Builder b)
		{
			var r = b.R;
			// Everything before <general> is dropped and the rest is wrapped in one <session>
			// root. With no <general>, Substring(-1) throws and the hand is reported as malformed.
			var xml = hh.Substring(hh.IndexOf("<general>", StringComparison.Ordinal));
			var root = XElement.Parse("<session>" + xml + "</session>");
			var general = root.Element("general");
			var game = root.Element("game");
			r.Room = Rooms.IPoker;
			r.GameNumber = long.Parse((string)game.Attribute("gamecode"), CultureInfo.InvariantCulture);
			// The game's own startdate wins over the session's.
			r.DatePlayed = DateTime.ParseExact((string)game.Element("general")?.Element("startdate") ?? (string)general.Element("startdate"),
				IPokerDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
			r.TableName = (string)general.Element("tablename");
			r.TableSize = (int?)general.Element("tablesize");
			// Renames the game so ReadGame recognises it. An unsupported game throws there.
			ReadGame(r, ((string)general.Element("gametype")).Replace("Holdem", "Hold'em").Replace("Hi-Lo", "Hi/Lo"));
			// The padding lets " PL " and " L " match at either end. These flags run after
			// ReadGame and override the ones it set.
			string gameType = " " + general.Element("gametype").Value + " ";
			r.IsPotLimit = gameType.Contains(" PL ");
			r.IsLimit = gameType.Contains(" L ") || gameType.Contains(" FL ");
			r.SBAmount = IPokerAmount((string)general.Element("smallblind"));
			r.BBAmount = IPokerAmount((string)general.Element("bigblind"));
			var currency = ReadCurrency((string)general.Element("currency") ?? "");
			var tournament = (string)general.Element("tournamentcode");
			if (tournament != null)
			{
				r.IsTourney = true;
				r.TournamentId = long.Parse(tournament, CultureInfo.InvariantCulture);
				r.TournamentCurrency = currency;
				// Every "+" part is summed, so "1+0.10" gives 1.1. With no buyin element the
				// buy-in stays null.
				r.TournamentBuyIn = ((string)general.Element("buyin"))?.Split('+').Sum(IPokerAmount);
				r.Currency = Currencies.Chips;
			}
			else
				r.Currency = (string)general.Element("mode") == "play" ? Currencies.PlayMoney : currency ?? Currencies.PlayMoney;
			string hero = (string)general.Element("nickname");

			foreach (var seat in game.Element("general").Element("players").Elements("player"))
			{
				var player = new PlayerParsedData
				{
					SeatNmb = (int)seat.Attribute("seat"),
					Nickname = (string)seat.Attribute("name"),
					Stacksize = IPokerAmount((string)seat.Attribute("chips")),
					AmountWon = IPokerAmount((string)seat.Attribute("win") ?? "0"),
					IsHero = (string)seat.Attribute("name") == hero,
				};
				if ((string)seat.Attribute("dealer") == "1")
					r.ButtonSeatNmb = player.SeatNmb;
				if (player.IsHero)
					r.Heroname = hero;
				r.PlayersParseData.Add(player);
			}

			foreach (var round in game.Elements("round"))
			{
				int no = (int)round.Attribute("no");
				foreach (var cards in round.Elements("cards"))
				{
					string read = ReadIPokerCards(cards.Value);
					if ((string)cards.Attribute("type") == "Pocket")
					{
						var player = r.FindPlayer((string)cards.Attribute("player"));
						if (read == null || player == null)
							continue;
						player.Cards = read;
						// The hero's own pocket cards are not counted as shown and don't make a
						// showdown.
						player.ShowedCards = !player.IsHero;
						r.HasShowDown |= player.ShowedCards;
					}
					else if (no >= 2)
						b.NewStreet(no == 2 ? Streets.Flop : no == 3 ? Streets.Turn : Streets.River, r.Board + read);
				}

				foreach (var action in round.Elements("action"))
				{
					// Thrown as HandParsingException, so Parse passes it through with this
					// message.
					var player = r.FindPlayer((string)action.Attribute("player"))
						?? throw new HandParsingException("Action of an unknown player", hh);
					double sum = IPokerAmount((string)action.Attribute("sum") ?? "0");
					// A missing type attribute throws on the cast. Types not listed are skipped.
					switch ((int)action.Attribute("type"))
					{
						case 0: b.Act(player, ActionTypes.Fold, 0, null, false); break;
						case 1: b.PostSmallBlind(player, sum); break;
						case 2: b.PostBigBlind(player, sum); break;
						case 3: b.Act(player, ActionTypes.Call, sum, null, false); break;
						case 4: b.Act(player, ActionTypes.Check, 0, null, false); break;
						case 5: b.Act(player, ActionTypes.Bet, sum, null, false); break;
						case 7: b.ActAllin(player, sum); break;
						case 15: b.PostAnte(player, sum); break;
						case 23: b.Act(player, ActionTypes.Raise, sum, null, false); break;
					}
				}
			}
		}

		/// <summary>"$1,234.50", "€0,25", "1 500": a comma is a decimal point only when there is no dot.</summary>
		private static double IPokerAmount(string text)
		{
			// "$1,234.50" keeps "1,234.50", which has a dot, so the commas go and it reads 1234.5.
			// "€0,25" has no dot and reads 0.25. "1 500" reads 1500. Text with no digits reads 0.
			var digits = new string(text.Where(c => char.IsDigit(c) || c == '.' || c == ',' || c == '-').ToArray());
			digits = digits.Contains('.') ? digits.Replace(",", "") : digits.Replace(',', '.');
			return digits.Length == 0 ? 0 : double.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>"HA S10 C7" gives "AhTs7c"; null when the cards are hidden ("X X").</summary>
		private static string ReadIPokerCards(string text)
		{
			var cards = new StringBuilder();
			foreach (var card in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// One hidden card makes the whole set unknown.
				if (card.Length < 2 || card[0] == 'X')
					return null;
				// Suit comes first in iPoker, rank first here: "S10" becomes "Ts".
				cards.Append(card.Substring(1) == "10" ? "T" : card.Substring(1)).Append(char.ToLowerInvariant(card[0]));
			}
			return cards.Length == 0 ? null : cards.ToString();
		}

		#endregion

		#region Common

		/// <summary>
		/// Sets the game from a description such as "Hold'em No Limit" or "PL Omaha"; returns where the
		/// game name starts. Throws for games other than hold'em and (4-card, high) Omaha.
		/// </summary>
		private static int ReadGame(HandParseResult r, string description)
		{
			int holdem = description.IndexOf("Hold'em", StringComparison.Ordinal);
			int omaha = description.IndexOf("Omaha", StringComparison.Ordinal);
			// Hold'em passes. Otherwise only Omaha that is neither Hi/Lo nor 5 Card.
			if (holdem < 0 && (omaha < 0 || description.Contains("Hi/Lo") || description.Contains("5 Card")))
				throw new HandParsingException("Unsupported game: " + description, r.HH.ToString());

			// Omaha only when "Hold'em" is absent, because the check above already threw for
			// unsupported Omaha.
			r.IsOmaha = holdem < 0;
			r.IsPotLimit = description.Contains("Pot Limit");
			// A bare "Limit", not "No Limit" and not "Pot Limit".
			r.IsLimit = description.Contains("Limit") && !r.IsPotLimit && !description.Contains("No Limit");
			// The array order matters: "Texas " must be stripped before "NL ", so "NL Texas
			// Hold'em" moves back over both.
			int gameIndex = r.IsOmaha ? omaha : holdem;
			// "Texas Hold'em" and "NL Texas Hold'em": the game name starts with the limit.
			foreach (var prefix in new[] { "Texas ", "NL ", "PL ", "FL " })
				if (gameIndex >= prefix.Length && string.CompareOrdinal(description, gameIndex - prefix.Length, prefix, 0, prefix.Length) == 0)
					gameIndex -= prefix.Length;
			// Callers cut the buy-in or currency text at this index, so it must point before any
			// limit prefix.
			return gameIndex;
		}

		/// <summary>For limit games the stakes in the header are the small and the big bet.</summary>
		private static void SetBlinds(HandParseResult r, double small, double big)
		{
			if (r.IsLimit)
			{
				var blinds = LimitHoldemBlindsHelper.GetBlinds(big, small);
				r.SBAmount = blinds.SbAmount;
				r.BBAmount = blinds.BbAmount;
				return;
			}

			r.SBAmount = small;
			r.BBAmount = big;
		}

		internal static Currencies? ReadCurrency(string text)
		{
			// The first match wins, so a text with both "$" and "EUR" is dollars.
			if (text.Contains("USD") || text.Contains("$"))
				return Currencies.Dollar;
			if (text.Contains("EUR") || text.Contains("€"))
				return Currencies.Euro;
			if (text.Contains("GBP") || text.Contains("£"))
				return Currencies.Pound;
			if (text.Contains("CNY") || text.Contains("¥"))
				return Currencies.Yuan;
			if (text.Contains("INR") || text.Contains("₹"))
				return Currencies.IndianRupee;
			return null;
		}

		/// <summary>
		/// Starts the street that a "*** FLOP/TURN/RIVER ***" line deals; any other line is left alone.
		/// </summary>
		private static void ReadStreetHeader(string line, Builder b)
		{
			Streets street;
			if (line.StartsWith("*** FLOP", StringComparison.Ordinal))
				street = Streets.Flop;
			else if (line.StartsWith("*** TURN", StringComparison.Ordinal))
				street = Streets.Turn;
			else if (line.StartsWith("*** RIVER", StringComparison.Ordinal))
				street = Streets.River;
			else
				return;
			b.NewStreet(street, ReadCards(line));
		}

		/// <summary>
		/// The cards in the square brackets of the text, as back-to-back two-char cards: "[7c 8d 2s] [Jh]"
		/// gives "7c8d2sJh". Text outside brackets ("high card Ace") is not read.
		/// </summary>
		private static string ReadCards(string text)
		{
			var cards = new StringBuilder();
			// Cards are read only inside brackets, and "10" becomes "T".
			foreach (Match brackets in BracketsRegex.Matches(text))
			foreach (Match match in CardRegex.Matches(brackets.Value))
				cards.Append(match.Groups[1].Value == "10" ? "T" : match.Groups[1].Value).Append(match.Groups[2].Value);
			return cards.Length == 0 ? null : cards.ToString();
		}

		/// <summary>
		/// Collects the posts and the actions of one hand, keeping per street what each player has in
		/// front of him, so each action's Amount is what it puts in.
		/// </summary>
		private class Builder
		{
			public readonly HandParseResult R;
			private readonly Dictionary<PlayerParsedData, double> streetInvested = new Dictionary<PlayerParsedData, double>();
			private readonly Dictionary<PlayerParsedData, double> handInvested = new Dictionary<PlayerParsedData, double>();
			private StreetParsedData street;
			private double maxBet;
			private bool smallBlindPosted, bigBlindPosted;

			public Builder(HandParseResult r)
			{
				R = r;
				// Preflop always exists first, so blinds and antes land on it.
				NewStreet(Streets.Preflop, null);
			}

			public void NewStreet(Streets streetName, string board)
			{
				street = new StreetParsedData { Street = streetName, BoardCards = board };
				R.StreetsParseData.Add(street);
				if (board != null)
					R.Board = board;
				// Per-street totals restart, while hand totals carry on.
				streetInvested.Clear();
				maxBet = 0;
			}

			/// <summary>
			/// The player whose nickname starts the line at start and is followed by separator, the
			/// longest such nickname if several fit; reader stands after the separator. Null if none.
			/// </summary>
			public ActionStrokeReader MatchPlayer(string line, int start, string separator)
			{
				var player = R.PlayersParseData
					.Where(p => line.Length >= start + p.Nickname.Length + separator.Length
						&& string.CompareOrdinal(line, start, p.Nickname, 0, p.Nickname.Length) == 0
						&& string.CompareOrdinal(line, start + p.Nickname.Length, separator, 0, separator.Length) == 0)
					.OrderByDescending(p => p.Nickname.Length)
					.FirstOrDefault();
				return player == null
					? null
					: new ActionStrokeReader(new StringReader(line).Skip(start + player.Nickname.Length + separator.Length), player);
			}

			public void PostAnte(PlayerParsedData player, double amount)
			{
				player.PostedAnte += amount;
				// The hand's ante is the largest one posted.
				R.Ante = Math.Max(R.Ante, amount);
				// Antes are dead. They count toward the hand but not toward the street bet.
				Put(player, amount);
			}

			/// <summary>The first small blind is the hand's; a later one is posted out of turn and is dead.</summary>
			public void PostSmallBlind(PlayerParsedData player, double amount)
			{
				if (smallBlindPosted)
				{
					player.PostedSmallBlindOutOfQueue = true;
					// A second small blind is dead and doesn't raise the street bet.
					Put(player, amount);
					return;
				}

				smallBlindPosted = player.PostedSmallBlindFirst = true;
				PutLive(player, amount);
			}

			public void PostBigBlind(PlayerParsedData player, double amount)
			{
				if (bigBlindPosted)
					player.PostedBigBlindOutOfQueue = true;
				else
					bigBlindPosted = player.PostedBigBlindFirst = true;
				// Every big blind is live, even one posted out of turn.
				PutLive(player, amount);
			}

			/// <summary>Both blinds out of turn: the big blind is live, the rest is dead.</summary>
			public void PostSmallAndBigBlinds(PlayerParsedData player, double amount)
			{
				player.PostedSmallBlindOutOfQueue = player.PostedBigBlindOutOfQueue = true;
				// Out of turn, at most one big blind is live and the rest is dead: with a 0.50 big
				// blind, posting 0.75 puts 0.50 live and 0.25 dead. A post below the big blind is
				// all live.
				double live = Math.Min(amount, R.BBAmount);
				PutLive(player, live);
				Put(player, amount - live);
			}

			public void PostStraddle(PlayerParsedData player, double amount)
			{
				player.PostedStraddle = true;
				// The last straddle posted is the one kept.
				R.Straddle = amount;
				PutLive(player, amount);
			}

			/// <summary>
			/// amount: what the action puts in; raiseTo, when given, is the street total instead and
			/// amount is then derived from it.
			/// </summary>
			public void Act(PlayerParsedData player, ActionTypes type, double amount, double? raiseTo, bool isAllin)
			{
				double invested = Invested(player);
				if (raiseTo.HasValue)
					amount = raiseTo.Value - invested;
				var action = new ActionParsedData
				{
					Nickname = player.Nickname,
					Type = type,
					Street = street.Street,
					Amount = amount,
				};
				// This must run before the all-in test below, so the hand total includes this
				// action.
				PutLive(player, amount);
				if (type == ActionTypes.Raise)
					action.RaiseTo = invested + amount;
				// A text that doesn't say "all-in" still puts the whole stack in.
				action.IsAllin = isAllin || (amount > 0 && player.Stacksize - handInvested[player] < 1e-6);
				street.Actions.Add(action);
			}

			/// <summary>An all-in whose type the text doesn't give: above the bet it's a raise (a bet if none), else a call.</summary>
			public void ActAllin(PlayerParsedData player, double amount)
			{
				// Within 1e-6 of the street's top bet counts as a call.
				var type = Invested(player) + amount <= maxBet + 1e-6
					? ActionTypes.Call
					: maxBet > 0 ? ActionTypes.Raise : ActionTypes.Bet;
				Act(player, type, amount, null, true);
			}

			private double Invested(PlayerParsedData player)
			{
				return streetInvested.TryGetValue(player, out var invested) ? invested : 0;
			}

			private void PutLive(PlayerParsedData player, double amount)
			{
				streetInvested[player] = Invested(player) + amount;
				maxBet = Math.Max(maxBet, streetInvested[player]);
				Put(player, amount);
			}

			/// <summary>A player listed as sitting out who posts or acts was dealt in (PokerStars tournaments).</summary>
			private void Put(PlayerParsedData player, double amount)
			{
				// Any post or action clears IsSittingOut.
				player.IsSittingOut = false;
				handInvested[player] = (handInvested.TryGetValue(player, out var invested) ? invested : 0) + amount;
			}
		}

		#endregion
	}
}

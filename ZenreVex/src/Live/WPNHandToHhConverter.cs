/*
 * Renders one parsed Hand as plain-text hand history by appending lines to a single StringBuilder
 * in a fixed order: game header, button and seats, antes, blinds and straddle, dealt cards, then
 * one block per street with its actions. Unless the hand is partial, it then writes returned bets,
 * a summary with pot, board and one result line per player, and an end line. Money values are
 * formatted culture-independently, and both timestamps come from the same DatePlayed value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class WPNHandToHhConverter : IHandToHhConverter
    {
        /// <summary>
        /// Text placed directly in front of the table name on the Game ID line, with no separator
        /// added between them.
        /// </summary>
        private readonly string tableNamePrefix;

        /// <summary>
        /// Builds the whole history in one pass. The street loop records the last street's board,
        /// which the summary prints later, so the street section must run before the summary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(Hand hand)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The date is written as year/month/day with 24-hour time under the invariant culture,
            // so the output does not depend on the machine's locale.
            stringBuilder.AppendLine($"Game started at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            // Stakes are written as small blind slash big blind, and the game type is Omaha when
            // IsOmaha is set and Hold'em otherwise.
            stringBuilder.AppendLine($"Game ID: {hand.GameNumber} {hand.SBAmount.ToStringInv()}/{hand.BBAmount.ToStringInv()} {tableNamePrefix}{hand.TableName} ({(hand.IsOmaha ? "Omaha" : "Hold'em")}) {hand.TableSize}-max");
            stringBuilder.AppendLine($"Seat {hand.GetDealer().SeatNmb} is the button");
            foreach (PlayerInHand seatPlayer in hand.Players)
            {
                // Each seat line ends with the starting stack in parentheses and a period, and
                // seats follow the order of hand.Players.
                stringBuilder.AppendLine($"Seat {seatPlayer.SeatNmb}: {seatPlayer.Nickname} ({seatPlayer.InitialStacksize.ToStringInv()}).");
            }
            if (hand.Ante > 0.0)
            {
                // The ante line is written for every seated player, and the amount is formatted
                // with the invariant culture, like the blind amounts.
                foreach (PlayerInHand antePlayer in hand.Players)
                {
                    stringBuilder.AppendLine($"Player {antePlayer.Nickname} ante ({hand.Ante.ToStringInv()})");
                }
            }
            stringBuilder.AppendLine($"Player {hand.GetSmallBlindPlayer().Nickname} has small blind ({hand.SBAmount.ToStringInv()})");
            stringBuilder.AppendLine($"Player {hand.GetBigBlindPlayer().Nickname} has big blind ({hand.BBAmount.ToStringInv()})");
            if (hand.HasStraddle)
            {
                stringBuilder.AppendLine($"Player {hand.GetStraddlePlayer().Nickname} straddle ({hand.Straddle.ToStringInv()})");
            }
            // Each player gets two card lines for Hold'em and four for Omaha. Only a hero with
            // known pocket cards gets real cards; every other player gets anonymous lines.
            foreach (PlayerInHand cardsPlayer in hand.Players)
            {
                if (cardsPlayer.IsHero && cardsPlayer.PocketCards != null)
                {
                    // Cards are cut from AbbreviationAhJs in two-character slices, so a value like
                    // AhJs gives [Ah] and then [Js]. The Omaha branch reads up to offset 6 and so
                    // needs eight characters.
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received card: [{cardsPlayer.PocketCards?.AbbreviationAhJs.Substring(0, 2)}]");
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received card: [{cardsPlayer.PocketCards?.AbbreviationAhJs.Substring(2, 2)}]");
                    // For Hold'em the continue skips the third and fourth card lines.
                    if (!hand.IsOmaha)
                    {
                        continue;
                    }
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received card: [{cardsPlayer.PocketCards?.AbbreviationAhJs.Substring(4, 2)}]");
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received card: [{cardsPlayer.PocketCards?.AbbreviationAhJs.Substring(6, 2)}]");
                }
                else
                {
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received a card.");
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received a card.");
                    if (!hand.IsOmaha)
                    {
                        continue;
                    }
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received a card.");
                    stringBuilder.AppendLine($"Player {cardsPlayer.Nickname} received a card.");
                }
            }
            // street and board carry over between iterations. After the loop, board holds the
            // board of the last StreetData listed, or null if that street had no board cards.
            Streets street = Streets.Preflop;
            string board = null;
            List<string> foldedNicknames = new List<string>();
            foreach (StreetData streetData in hand.StreetDatas)
            {
                street = streetData.Street;
                // The header uses the upper-cased enum name, as in *** FLOP ***. The flop shows
                // its own cards, while turn and river show the previous board and then the new
                // card in a second bracket.
                string header = $"*** {street.ToString().ToUpper()} ***";
                if (street == Streets.Flop)
                {
                    header += $": [{streetData.BoardCards.ToCardsString().SplitCards()}]";
                }
                else if (street == Streets.Turn)
                {
                    header += $": [{streetData.BoardCards.FlopCards().ToCardsString().SplitCards()}] [{streetData.BoardStreetCard}]";
                }
                else if (street == Streets.River)
                {
                    header += $": [{streetData.BoardCards.TurnCards().ToCardsString().SplitCards()}] [{streetData.BoardStreetCard}]";
                }
                stringBuilder.AppendLine(header);
                board = streetData.BoardCards?.ToCardsString();
                foreach (ActionInHand action in streetData.Actions)
                {
                    // The action verb is the lower-cased enum name plus s, so Raise becomes
                    // raises.
                    string actionLine = $"Player {action.Nickname} {action.Type.ToString().ToLower()}s";
                    if (!action.Amount.IsAlmostZero())
                    {
                        // Zero amounts, such as checks, get no parentheses. Raises show
                        // AmountInvestedByAction rather than Amount.
                        actionLine += $" ({((action.Type == ActionTypes.Raise) ? action.AmountInvestedByAction.ToStringInv() : action.Amount.ToStringInv())})";
                    }
                    stringBuilder.AppendLine(actionLine);
                    if (action.Type == ActionTypes.Fold)
                    {
                        foldedNicknames.Add(action.Nickname);
                    }
                }
            }
            // A partial hand stops after its action lines, with no returned bets, summary or end
            // line.
            if (!hand.IsPartial)
            {
                // Only players with a positive returned bet are listed, each on its own Uncalled
                // bet line.
                foreach (PlayerInHand returnedPlayer in from x in hand.Players
                    where x.ReturnedBet > 0.0
                    select x)
                {
                    if (returnedPlayer.ReturnedBet.IsAlmostZero())
                    {
                        continue;
                    }
                    stringBuilder.AppendLine($"Uncalled bet ({returnedPlayer.ReturnedBet.ToString(CultureInfo.InvariantCulture)}) returned to {returnedPlayer.Nickname}");
                }
                stringBuilder.AppendLine("------ Summary ------");
                // Rake is always written as 0, whatever the hand contains.
                stringBuilder.AppendLine($"Pot: {hand.FinalPotSize.ToStringInv()}. Rake 0");
                if (board != null)
                {
                    stringBuilder.AppendLine($"Board: [{board.SplitCards()}]");
                }
                foreach (PlayerInHand summaryPlayer in hand.Players)
                {
                    string summaryLine = null;
                    if (summaryPlayer.IsHero)
                    {
                        // The hero's line is prefixed with an asterisk; appending to the null
                        // string gives just that asterisk.
                        summaryLine += "*";
                    }
                    // Players with known pocket cards get a shows line, and everyone else gets a
                    // doesn't show cards line. Bets, collects and wins are appended to both.
                    summaryLine = ((summaryPlayer.PocketCards != null) ? (summaryLine + $"Player {summaryPlayer.Nickname} shows: [{summaryPlayer.PocketCards?.AbbreviationAhJs.SplitCards()}].") : (summaryLine + $"Player {summaryPlayer.Nickname} doesn't show cards."));
                    summaryLine += $" Bets: {summaryPlayer.InvestmentInHand.ToStringInv()}. Collects: {summaryPlayer.PotWonAtSd.ToStringInv()}. Wins: {summaryPlayer.AmountWonInHand.ToStringInv()}";
                    stringBuilder.AppendLine(summaryLine);
                }
                // The end line repeats DatePlayed, so the start and end lines carry the same
                // timestamp.
                stringBuilder.AppendLine($"Game ended at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            }
            return stringBuilder.ToString();
        }
    }
}

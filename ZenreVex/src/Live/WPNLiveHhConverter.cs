/*
 * Renders a hand captured as a stream of live actions into the same plain-text history layout, and
 * returns the StringBuilder rather than a string. The opening lines come from StartHandLive, and
 * the action list is then walked in order. DealLive entries write street headers and remember the
 * board, ActionLive entries write action lines with nicknames looked up by seat, and a SummaryLive
 * entry writes returned bets and the summary. The end line is written after the loop, even when
 * the list holds no summary.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class WPNLiveHhConverter : ILiveActionHhConverter
    {
        /// <summary>Written before the table name of a tournament hand; the table name is the tournament's id.</summary>
        public const string TourneyTableNamePrefix = "Tournament ";

        /// <summary>
        /// Prepended to the table name; for a tournament hand it comes before the tournament
        /// prefix.
        /// </summary>
        private readonly string tableNamePrefix;

        /// <summary>
        /// Output follows the order of liveHandActions.Actions. The summary prints whichever board
        /// the latest DealLive before it set, and action lines appear wherever they sit in the
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StartHandLive startHandLive = liveHandActions.StartHandLive;
            stringBuilder.AppendLine($"Game started at: {startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            // For a tournament the line reads the prefix, then Tournament , then the table name;
            // cash tables get no extra text.
            stringBuilder.AppendLine($"Game ID: {startHandLive.GameNumber} {startHandLive.SBAmount.ToStringInv()}/{startHandLive.BBAmount.ToStringInv()} {tableNamePrefix}{(startHandLive.IsTourney ? TourneyTableNamePrefix : null)}{startHandLive.TableName} ({(startHandLive.IsOmaha ? "Omaha" : "Hold'em")}) {startHandLive.TableSize}-max");
            // The button seat comes from GetDealerSeatNmb rather than from a player object.
            stringBuilder.AppendLine($"Seat {startHandLive.GetDealerSeatNmb()} is the button");
            foreach (PlayerSeatInfoLive stackSeat in startHandLive.Seats)
            {
                stringBuilder.AppendLine($"Seat {stackSeat.SeatNmb}: {stackSeat.Nickname} ({stackSeat.Stacksize.ToStringInv()}).");
            }
            if (startHandLive.Ante > 0.0)
            {
                foreach (PlayerSeatInfoLive anteSeat in startHandLive.Seats)
                {
                    stringBuilder.AppendLine($"Player {anteSeat.Nickname} ante ({startHandLive.Ante.ToStringInv()})");
                }
            }
            stringBuilder.AppendLine($"Player {startHandLive.GetSmallBlind().Nickname} has small blind ({startHandLive.SBAmount.ToStringInv()})");
            stringBuilder.AppendLine($"Player {startHandLive.GetBigBlind().Nickname} has big blind ({startHandLive.BBAmount.ToStringInv()})");
            if (startHandLive.HasStraddle)
            {
                stringBuilder.AppendLine($"Player {startHandLive.GetStraddlePoster().Nickname} straddle ({startHandLive.Straddle.ToStringInv()})");
            }
            // Card lines follow the same rule as for parsed hands. The choice between two and four
            // cards reads liveHandActions.IsOmaha, while the game type in the header above reads
            // startHandLive.IsOmaha.
            foreach (PlayerSeatInfoLive seat in startHandLive.Seats)
            {
                if (seat.IsHero && seat.PocketCards != null)
                {
                    // PocketCards is a plain string cut into two-character cards, and the Omaha
                    // branch reads up to offset 6.
                    stringBuilder.AppendLine($"Player {seat.Nickname} received card: [{seat.PocketCards.Substring(0, 2)}]");
                    stringBuilder.AppendLine($"Player {seat.Nickname} received card: [{seat.PocketCards.Substring(2, 2)}]");
                    if (!liveHandActions.IsOmaha)
                    {
                        continue;
                    }
                    stringBuilder.AppendLine($"Player {seat.Nickname} received card: [{seat.PocketCards.Substring(4, 2)}]");
                    stringBuilder.AppendLine($"Player {seat.Nickname} received card: [{seat.PocketCards.Substring(6, 2)}]");
                }
                else
                {
                    stringBuilder.AppendLine($"Player {seat.Nickname} received a card.");
                    stringBuilder.AppendLine($"Player {seat.Nickname} received a card.");
                    if (!liveHandActions.IsOmaha)
                    {
                        continue;
                    }
                    stringBuilder.AppendLine($"Player {seat.Nickname} received a card.");
                    stringBuilder.AppendLine($"Player {seat.Nickname} received a card.");
                }
            }
            // street, board and foldedNicknames persist across the action loop, and board stays
            // null until a DealLive appears.
            Street street = Street.Preflop;
            string board = null;
            List<string> foldedNicknames = new List<string>();
            foreach (ILiveAction action in liveHandActions.Actions)
            {
                if (action is DealLive)
                {
                    DealLive dealLive = (DealLive)action;
                    street = dealLive.Street;
                    // Every street other than flop and turn falls into the last branch, which
                    // prints the turn board plus the new card.
                    string header = $"*** {street.ToString().ToUpper()} ***";
                    if (street == Street.Flop)
                    {
                        header += $": [{dealLive.Board.SplitCards()}]";
                    }
                    else if (street == Street.Turn)
                    {
                        header += $": [{dealLive.FlopBoard.SplitCards()}] [{dealLive.StreetCards}]";
                    }
                    else
                    {
                        header += $": [{dealLive.TurnBoard.SplitCards()}] [{dealLive.StreetCards}]";
                    }
                    stringBuilder.AppendLine(header);
                    // board keeps the full board of the latest deal, which the summary's Board
                    // line prints.
                    board = dealLive.Board;
                    continue;
                }
                if (action is JalriVo.ActionLive)
                {
                    JalriVo.ActionLive actionLive = (JalriVo.ActionLive)action;
                    // The nickname is found by seat number through StartHandLive, since ActionLive
                    // carries only the seat.
                    string actionLine = $"Player {startHandLive.GetNickname(actionLive.SeatNmb)} {actionLive.Type.ToString().ToLower()}s";
                    // An amount is shown only when Amount has a value that is not almost zero.
                    // Raises print RaiseAmountDifference instead, read through .Value, so that
                    // property must be set for a raise that has an amount.
                    if (actionLive.Amount.HasValue && !actionLive.Amount.Value.IsAlmostZero())
                    {
                        actionLine += $" ({((actionLive.Type == ActionType.Raise) ? actionLive.RaiseAmountDifference.Value.ToStringInv() : actionLive.Amount.Value.ToStringInv())})";
                    }
                    stringBuilder.AppendLine(actionLine);
                    if (actionLive.Type == ActionType.Fold)
                    {
                        foldedNicknames.Add(startHandLive.GetNickname(actionLive.SeatNmb));
                    }
                    continue;
                }
                if (action is SummaryLive)
                {
                    SummaryLive summaryLive = (SummaryLive)action;
                    // The lifted comparison is false for a null ReturnedBet, so only entries with
                    // a positive returned bet reach the loop body.
                    foreach (SummaryPlayerInfoLive summaryPlayerInfo in from x in summaryLive.SummaryPlayerInfos
                        where x.ReturnedBet > 0.0
                        select x)
                    {
                        if (!summaryPlayerInfo.ReturnedBet.HasValue || summaryPlayerInfo.ReturnedBet.Value.IsAlmostZero())
                        {
                            continue;
                        }
                        stringBuilder.AppendLine($"Uncalled bet ({summaryPlayerInfo.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture)}) returned to {startHandLive.GetNickname(summaryPlayerInfo.SeatNmb)}");
                    }
                    stringBuilder.AppendLine("------ Summary ------");
                    // The pot comes from the summary entry's FinalPot, and rake is fixed at 0.
                    stringBuilder.AppendLine($"Pot: {summaryLive.FinalPot.ToStringInv()}. Rake 0");
                    if (board != null)
                    {
                        stringBuilder.AppendLine($"Board: [{board.SplitCards()}]");
                    }
                    // Result lines follow StartHandLive seat order, not the order of the summary
                    // entries.
                    foreach (PlayerSeatInfoLive summarySeat in startHandLive.Seats)
                    {
                        string summaryLine = null;
                        if (summarySeat.IsHero)
                        {
                            summaryLine += "*";
                        }
                        summaryLine = ((summarySeat.PocketCards != null) ? (summaryLine + $"Player {summarySeat.Nickname} shows: [{summarySeat.PocketCards.SplitCards()}].") : (summaryLine + $"Player {summarySeat.Nickname} doesn't show cards."));
                        // A seat with no summary entry, or with a null PotWon, collects 0. Bets
                        // and wins are always written as 0 here.
                        SummaryPlayerInfoLive summaryPlayerInfoLive = summaryLive.FindPlayerInfo(summarySeat.SeatNmb);
                        double? potWon = summaryPlayerInfoLive?.PotWon;
                        summaryLine += $" Bets: 0. Collects: {(potWon.HasValue ? potWon.GetValueOrDefault() : 0.0).ToStringInv()}. Wins: 0";
                        stringBuilder.AppendLine(summaryLine);
                    }
                }
            }
            // The end line repeats the start Date, and it appears even when the action list had no
            // SummaryLive.
            stringBuilder.AppendLine($"Game ended at: {startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            return stringBuilder;
        }
    }
}

/*
 * Describes a dealt street and its board as one string of two-character cards. Verify checks the
 * board length against the street: blank preflop, 6 on the flop, 8 on the turn and 10 on the
 * river. The board properties slice that string.
 */
using System;

namespace JalriVo
{
    public class DealLive : IVerifiableLiveAction
    {
        public Street Street;
        public string Board;
        private readonly long gameNumber;
        /// <summary>
        /// FlopBoard and TurnBoard take the first three or four cards, so the board must be at
        /// least that long.
        /// </summary>
        public string FlopBoard => Board.Substring(0, 6);
        public string TurnBoard => Board.Substring(0, 8);
        /// <summary>
        /// On turn or river this is only the newest card, e.g. the last 2 characters of a
        /// 10-character river board; on the flop it is the whole board.
        /// </summary>
        public string StreetCards => Street != Street.Flop ? Board.Substring(Board.Length - 2, 2) : Board;
        public long GameNumber => gameNumber;

        public void Verify()
        {
            switch (Street)
            {
                case Street.Preflop:
                    // Null, empty or whitespace-only boards all pass preflop.
                    if (!string.IsNullOrWhiteSpace(Board))
                        throw new InvalidOperationException("Board on preflop should be null");

                    break;

                case Street.Flop:
                    if (Board?.Length != 6)
                        throw new InvalidOperationException($"Invalid flop board \"{Board}\"");

                    break;

                case Street.Turn:
                    if (Board?.Length != 8)
                        throw new InvalidOperationException($"Invalid turn board \"{Board}\"");

                    break;
                case Street.River:
                    if (Board?.Length != 10)
                        throw new InvalidOperationException($"Invalid river board \"{Board}\"");

                    // A Street value matched by no case passes without checks.
                    break;
            }
        }

        public override string ToString()
        {
            return $"{Street}: {Board}";
        }

        public ILiveAction Clone()
        {
            return new DealLive
            {
                Street = Street,
                Board = Board
            };
        }
    }
}

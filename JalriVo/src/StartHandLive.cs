using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo
{
    /// <summary>
    /// The first event of a live hand: table, stakes and seats. The dealer, blinds and straddle
    /// are flags on the seats.
    /// </summary>
    public class StartHandLive : IVerifiableLiveAction
    {
        public int RoomId;
        public DateTime Date;
        public long GameNumber;
        public string TableName;
        public int TableSize;
        public Currency Currency;
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        /// <summary>
        /// 0 when the hand has no straddle.
        /// </summary>
        public double Straddle;
        public bool IsTourney;
        public bool IsOmaha;
        public bool IsLimit;
        public bool IsPotLimit;
        public bool IsZoom;
        public bool IsCap;
        public List<PlayerSeatInfoLive> Seats = new List<PlayerSeatInfoLive>();

        /// <summary>
        /// A negative Straddle also counts as no straddle.
        /// </summary>
        public bool HasStraddle => Straddle > 0;

        /// <summary>
        /// The first seat flagged IsHero, or null when there is none. It is searched again on every
        /// access.
        /// </summary>
        public PlayerSeatInfoLive Hero => Seats.FirstOrDefault(x => x.IsHero);

        public bool HasHero => Hero != null;

        /// <summary>
        /// A straddle poster is required only when HasStraddle is true.
        /// </summary>
        public bool IsDealerAndBlindsDetermined => FindDealer() != null && FindSmallBlind() != null && FindBigBlind() != null
                                                   && (!HasStraddle || FindStraddlePoster() != null);

        public PlayerSeatInfoLive FindPlayer(string nickname)
        {
            // Ordinal, case-sensitive match. When nicknames repeat, the first seat is returned.
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }

        public PlayerSeatInfoLive GetPlayer(string nickname)
        {
            return FindPlayer(nickname) ?? throw new InvalidOperationException($"Player \"{nickname}\" not found in hand #{GameNumber}.");
        }

        public PlayerSeatInfoLive GetPlayer(int seatNmb)
        {
            return Seats.FirstOrDefault(x => x.SeatNmb == seatNmb) ?? throw new InvalidOperationException($"Seat #{seatNmb} not found in hand #{GameNumber}.");
        }

        public string GetNickname(int seatNmb)
        {
            return GetPlayer(seatNmb).Nickname;
        }

        /// <summary>
        /// Find methods return null when no seat has the flag, and Get methods throw. With several
        /// flagged seats, the first in Seats wins.
        /// </summary>
        public PlayerSeatInfoLive FindDealer() => Seats.FirstOrDefault(x => x.IsDealer);

        public PlayerSeatInfoLive FindSmallBlind() => Seats.FirstOrDefault(x => x.PostedSmallBlind);

        public PlayerSeatInfoLive FindBigBlind() => Seats.FirstOrDefault(x => x.PostedBigBlind);

        public PlayerSeatInfoLive FindStraddlePoster() => Seats.FirstOrDefault(x => x.PostedStraddle);

        public PlayerSeatInfoLive GetDealer() => FindDealer() ?? throw new InvalidOperationException($"Dealer not found in hand #{GameNumber}.");

        public PlayerSeatInfoLive GetSmallBlind() => FindSmallBlind() ?? throw new InvalidOperationException($"Small blind not found in hand #{GameNumber}.");

        public PlayerSeatInfoLive GetBigBlind() => FindBigBlind() ?? throw new InvalidOperationException($"Big blind not found in hand #{GameNumber}.");

        public PlayerSeatInfoLive GetStraddlePoster() => FindStraddlePoster() ?? throw new InvalidOperationException($"Straddle poster not found in hand #{GameNumber}.");

        public int GetDealerSeatNmb() => GetDealer().SeatNmb;

        public int GetBigBlindSeatNmb() => GetBigBlind().SeatNmb;

        /// <summary>
        /// Throws on the first rule broken: at least two seats, seat numbers 1..TableSize and
        /// nicknames all distinct, a big blind amount, and the dealer, both blinds and (with a
        /// straddle) the straddle poster marked.
        /// </summary>
        public void Verify()
        {
            // Checks run in this order, so the message names the first rule broken. A null Seats
            // list is reported as too few seats.
            if (Seats == null || Seats.Count < 2)
                throw new InvalidOperationException($"Hand #{GameNumber} should have at least 2 seats");

            foreach (var seat in Seats)
            {
                // The range is checked before duplicates, so an out-of-range seat is reported even
                // if it also repeats.
                if (seat.SeatNmb <= 0 || seat.SeatNmb > TableSize)
                    throw new InvalidOperationException($"Invalid seatNmb {seat.SeatNmb} for table size {TableSize}");

                if (string.IsNullOrEmpty(seat.Nickname))
                    throw new InvalidOperationException($"Nickname of seat {seat.SeatNmb} can't be empty");
            }

            // A distinct count below Seats.Count means at least one seat number repeats.
            if (Seats.Select(x => x.SeatNmb).Distinct().Count() != Seats.Count)
                throw new InvalidOperationException($"Seat numbers repeat in hand #{GameNumber}");

            // Ordinal comparison: nicknames that differ only in case count as distinct.
            if (Seats.Select(x => x.Nickname).Distinct().Count() != Seats.Count)
                throw new InvalidOperationException($"Nicknames repeat in hand #{GameNumber}");

            // Only the big blind amount is checked. SBAmount, Ante and Straddle may be zero.
            if (BBAmount <= 0)
                throw new InvalidOperationException($"Invalid big blind amount {BBAmount}");

            if (!IsDealerAndBlindsDetermined)
                throw new InvalidOperationException($"Dealer and blinds aren't determined in hand #{GameNumber}");
        }

        public StartHandLive Clone()
        {
            // MemberwiseClone copies the value fields and string references. Seats is then
            // replaced with a new list of cloned seats, so the copy does not share the list.
            var x = (StartHandLive)MemberwiseClone();
            x.Seats = Seats?.Select(s => s.Clone()).ToList();
            return x;
        }

        /// <summary>
        /// Returns the typed clone through the interface.
        /// </summary>
        ILiveAction ILiveAction.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            // Ante and straddle appear only when above zero, because a null in interpolation
            // prints nothing. Each seat uses its own ToString.
            return $"Hand #{GameNumber} {SBAmount}/{BBAmount}{(Ante > 0 ? $" ante {Ante}" : null)}{(HasStraddle ? $" straddle {Straddle}" : null)} {TableName} {TableSize}-max: {string.Join("; ", Seats)}";
        }
    }
}

/*
 * Holds the table and stakes of a live hand and converts them to and from a Hand. FromHand copies
 * the fields from a parsed hand, keeping the straddle only when that hand has one. ToHand builds a
 * bare Hand from the same fields. Equality compares every field, while the hash uses only the game
 * number, so infos that are equal always hash alike.
 */
using System;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// Table, stakes and hero of a live hand. A straddle or an ante exists when its amount is
    /// above zero.
    /// </summary>
    public class HandInfo : IEquatable<HandInfo>
    {
        public Rooms Room;
        public long GameNumber;
        public DateTime StartDate;
        public string TableName;
        public int TableSize;
        public Currencies Currency;
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        /// <summary>
        /// A value of 0 means no straddle. FromHand stores 0 when the source hand has none, so
        /// HasStraddle reads false.
        /// </summary>
        public double Straddle;
        public bool IsOmaha;
        public bool IsTourney;
        public bool IsPotLimit;
        public bool HasHero;
        public string Heroname;

        public bool HasStraddle => Straddle > 0;

        public bool HasAnte => Ante > 0;

        /// <summary>
        /// The largest forced bet preflop: the straddle when there is one, else the big blind.
        /// </summary>
        public double MaxBlindAmount => HasStraddle ? Straddle : BBAmount;

        /// <summary>
        /// The smallest opening bet after the flop is one big blind.
        /// </summary>
        public double MinBet => BBAmount;

        /// <summary>
        /// Every field is a value type or a string, so the member-wise copy shares nothing that a
        /// later change to the original could alter.
        /// </summary>
        public HandInfo Clone() => (HandInfo)MemberwiseClone();

        public static HandInfo FromHand(Hand hand) => new HandInfo
        {
            Room = hand.Room,
            GameNumber = hand.GameNumber,
            StartDate = hand.DatePlayed,
            TableName = hand.TableName,
            TableSize = hand.TableSize,
            Currency = hand.Currency,
            SBAmount = hand.SBAmount,
            BBAmount = hand.BBAmount,
            Ante = hand.Ante,
            Straddle = hand.HasStraddle ? hand.Straddle : 0,
            IsOmaha = hand.IsOmaha,
            IsTourney = hand.IsTourney,
            IsPotLimit = hand.IsPotLimit,
            HasHero = hand.HasHero,
            Heroname = hand.Heroname
        };

        /// <summary>
        /// A hand with this table data only: no players, streets or processing yet.
        /// </summary>
        public Hand ToHand() => new Hand
        {
            Room = Room,
            GameNumber = GameNumber,
            DatePlayed = StartDate,
            TableName = TableName,
            TableSize = TableSize,
            Currency = Currency,
            SBAmount = SBAmount,
            BBAmount = BBAmount,
            Ante = Ante,
            Straddle = Straddle,
            IsOmaha = IsOmaha,
            IsTourney = IsTourney,
            IsPotLimit = IsPotLimit,
            HasHero = HasHero,
            Heroname = Heroname
        };

        public bool Equals(HandInfo other)
        {
            // Without this check, reading other's fields below would throw on null.
            if (ReferenceEquals(null, other))
                return false;

            // Amounts are compared exactly as doubles, with no rounding, so 0.1 + 0.2 does not
            // equal a stored 0.3.
            return Room == other.Room && GameNumber == other.GameNumber && StartDate == other.StartDate &&
                   TableName == other.TableName && TableSize == other.TableSize && Currency == other.Currency &&
                   SBAmount.Equals(other.SBAmount) && BBAmount.Equals(other.BBAmount) && Ante.Equals(other.Ante) &&
                   Straddle.Equals(other.Straddle) && IsOmaha == other.IsOmaha && IsTourney == other.IsTourney &&
                   IsPotLimit == other.IsPotLimit && HasHero == other.HasHero && Heroname == other.Heroname;
        }

        /// <summary>
        /// The as-cast turns an object of any other type into null, which the typed Equals rejects.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as HandInfo);

        /// <summary>
        /// Hands with the same number but different tables collide here, and the full Equals still
        /// tells them apart.
        /// </summary>
        public override int GetHashCode() => GameNumber.GetHashCode();

        /// <summary>
        /// An empty part drops out: SB 0.5, BB 1, ante 0.1 and no straddle at 6-max give "… 0.5/1
        /// ante 0.1 6-max".
        /// </summary>
        public override string ToString() =>
            $"#{GameNumber} {Room} {TableName} {SBAmount}/{BBAmount}{(HasAnte ? $" ante {Ante}" : null)}{(HasStraddle ? $" straddle {Straddle}" : null)} {TableSize}-max";
    }
}

/*
 * Holds a game filter, made of limit and format flags, an optional room, and numeric ranges, and
 * serializes it with protobuf. Equals compares every setting except IsNoLimitOrPotLimit.
 * IsSubtypeOf decides whether this filter is at least as strict as another one. Hits tests a
 * parsed hand against the filter, and any single mismatch rejects the hand.
 */
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The protobuf tag numbers identify fields in serialized data, so changing an existing tag
    /// stops earlier data from reading back correctly. Tag 8 is not used.
    /// </summary>
    [ProtoContract]
    /// <summary>General game type.</summary>
    public class GameType : System.IEquatable<GameType>
    {
        #region Game Settings

        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public bool IsOmaha { get; set; }

        /// <summary>The is no limit.</summary>
        [ProtoMember(3, IsRequired = true)]
        public bool IsNoLimit { get; set; }

        /// <summary>The is pot limit.</summary>
        [ProtoMember(4, IsRequired = true)]
        public bool IsPotLimit { get; set; }

        /// <summary>The is limit.</summary>
        [ProtoMember(5, IsRequired = true)]
        public bool IsLimit { get; set; }

        /// <summary>The is cash.</summary>
        [ProtoMember(6, IsRequired = true)]
        public bool IsCash { get; set; }

        /// <summary>The is tourney.</summary>
        [ProtoMember(7, IsRequired = true)]
        public bool IsTourney { get; set; }

        [ProtoMember(9, IsRequired = true)]
        public bool IsZoom { get; set; }

        [ProtoMember(10, IsRequired = true)]
        public bool IsCap { get; set; }

        /// <summary>
        /// In Hits, this range is checked against the number of players in the hand.
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public Common.Range PlayersInHandRange { get; set; }

        /// <summary>The BB amount range.</summary>
        [ProtoMember(12, IsRequired = true)]
        public Common.Range BBAmountRange { get; set; }

        /// <summary>
        /// In Hits, this rejects limit or cap hands unless they are also pot limit.
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool IsNoLimitOrPotLimit { get; set; }

        /// <summary>The table size range.</summary>
        [ProtoMember(14, IsRequired = true)]
        public Common.Range TableSizeRange { get; set; }

        /// <summary>
        /// This is a field rather than a property, but it is still serialized under tag 15.
        /// </summary>
        [ProtoMember(15, IsRequired = true)]
        public bool HasStraddlePoster;

        [ProtoMember(16, IsRequired = true)]
        public Common.Range AnteRange { get; set; }

        /// <summary>
        /// A null value accepts any room. Unlike the other members, it is not marked as required.
        /// </summary>
        [ProtoMember(17)]
        public Rooms? Room;

        #endregion

        /// <summary>
        /// Demands nothing: no flag, and the widest ranges (2-10 players and seats, any BB and ante).
        /// </summary>
        public static GameType Empty => new GameType { IsHoldem = false, IsCash = false, IsNoLimitOrPotLimit = false, PlayersInHandRange = new Common.Range(2, 10), TableSizeRange = new Common.Range(2, 10), BBAmountRange = Common.Range.ZeroToInf, AnteRange = Common.Range.ZeroToInf };

        /// <summary>The equals.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(GameType other)
        {
            // Dereferences other without a null check, so passing null throws.
            return (this.IsCash == other.IsCash) && (this.IsTourney == other.IsTourney) && this.PlayersInHandRange.Equals(other.PlayersInHandRange) && this.TableSizeRange.Equals(other.TableSizeRange) && this.IsHoldem == other.IsHoldem && this.IsOmaha == other.IsOmaha && this.IsCap == other.IsCap && this.IsNoLimit == other.IsNoLimit && this.IsPotLimit == other.IsPotLimit && this.IsLimit == other.IsLimit && this.IsZoom == other.IsZoom && this.BBAmountRange.Equals(other.BBAmountRange) && this.HasStraddlePoster == other.HasStraddlePoster && this.AnteRange.Equals(other.AnteRange) && this.Room == other.Room;
        }

        /// <summary>The is subtype of.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSubtypeOf(GameType other)
        {
            // The first gate requires that every flag set on other is also set here. When other
            // sets the combined no-limit-or-pot-limit flag, having that flag, NoLimit or PotLimit
            // here is enough. A room fixed on other must match this one's room exactly.
            if (other.IsNoLimitOrPotLimit && !IsNoLimitOrPotLimit && !IsNoLimit && !IsPotLimit || other.IsNoLimit && !IsNoLimit || other.IsLimit && !IsLimit ||
                other.IsCash && !IsCash || other.IsTourney && !IsTourney || other.IsCap && !IsCap ||
                other.IsHoldem && !IsHoldem || other.IsOmaha && !IsOmaha || other.IsPotLimit && !IsPotLimit ||
                other.IsZoom && !IsZoom || !(other.HasStraddlePoster ? HasStraddlePoster : true) ||
                other.Room.HasValue && other.Room != Room)
                return false;
            // Each range on other passes when it is the widest default (2 to 10, or zero to
            // infinity). Otherwise it is passed to Contains with this filter's matching range and
            // a tolerance of 1e-05.
            if ((other.TableSizeRange.IsFrom2To10 || other.TableSizeRange.Contains(TableSizeRange, 1e-05)) &&
                (other.PlayersInHandRange.IsFrom2To10 || other.PlayersInHandRange.Contains(PlayersInHandRange, 1e-05)) &&
                (other.BBAmountRange.IsZeroToInf || other.BBAmountRange.Contains(BBAmountRange, 1e-05)) &&
                (other.AnteRange.IsZeroToInf || other.AnteRange.Contains(AnteRange, 1e-05)))
                return true;
            return false;
        }

        /// <summary>The hits.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ZenreVex.ParseAndProcess.Hand hand)
        {
            // A filter with neither IsCash nor IsTourney accepts both kinds of hand. IsHoldem only
            // rejects Omaha hands. The ante is compared in big blinds, while the BB amount is
            // compared as stored on the hand.
            if (IsCash && hand.IsTourney || IsTourney && !hand.IsTourney || !BBAmountRange.Contains(hand.BBAmount, 1e-05)
                || !AnteRange.Contains(hand.AnteInBb, 1e-05) || !PlayersInHandRange.Contains(hand.Players.Count, 1e-05)
                || !TableSizeRange.Contains(hand.TableSize, 1e-05) || IsNoLimitOrPotLimit && !hand.IsPotLimit && (hand.IsLimit || hand.IsCap)
                || IsCap && !hand.IsCap || IsZoom && !hand.IsZoom || IsNoLimit && (hand.IsLimit || hand.IsPotLimit) || IsPotLimit && !hand.IsPotLimit || IsLimit && !hand.IsLimit
                || IsHoldem && hand.IsOmaha || IsOmaha && !hand.IsOmaha || HasStraddlePoster && !hand.HasStraddle || Room.HasValue && Room.Value != hand.Room)
                return false;
            // The hand is accepted only when none of the conditions above rejected it.
            return true;
        }
    }
}

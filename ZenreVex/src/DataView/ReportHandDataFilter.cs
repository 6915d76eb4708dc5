/*
 * Holds a serializable set of hand filter rules and tests report hands against them. Hits runs the
 * rules in turn and rejects a hand at the first one it fails. It delegates the hour window to
 * HitsDatePlayedHour, the fish-distance rule to FishPositionHits and action rules to
 * ReportHandDataActionFilter. HitsAllHands reports whether the rules it checks are still at their
 * unrestricted defaults, comparing ranges against a freshly built filter. Equals compares the
 * rules field by field, and fields are serialized with protobuf-net under their ProtoMember
 * numbers.
 */
using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Contains system ReportHandDataView filtering rules.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        #region Fields

        /// <summary>
        /// ProtoMember numbers identify fields in serialized filters; renumbering or reusing one
        /// would make previously saved filters read back into the wrong fields.
        /// </summary>
        [ProtoMember(1)]
        public Rooms? Room;

        [ProtoMember(2)]
        public Range FishCount = new Range(0, 10);

        [ProtoMember(3)]
        public Range BbAmount = Range.ZeroToInf;

        [ProtoMember(4)]
        public bool IsZoom;

        [ProtoMember(5)]
        public bool IsCap;

        [ProtoMember(6)]
        public bool IsLimit;

        [ProtoMember(7)]
        public bool IsPotLimit;

        [ProtoMember(8)]
        public Range PlayersInHand = new Range(2, 10);

        [ProtoMember(9)]
        public Range TableSize = new Range(2, 10);

        [ProtoMember(10)]
        public Range InitialStacksize = Range.ZeroToInf;

        [ProtoMember(11)]
        public bool? WentToShowdown;

        /// <summary>
        /// Signed seat offset from the player to the single fish, checked by FishPositionHits; null
        /// disables the rule.
        /// </summary>
        [ProtoMember(12)]
        public int? DistanceToFish;

        [ProtoMember(13)]
        public Range MaxFishVpip = Range.ZeroTo100;

        [ProtoMember(14)]
        public bool IsNoLimit;

        [ProtoMember(15)]
        public bool IsHoldem;

        [ProtoMember(16)]
        public bool IsOmaha;

        /// <summary>
        /// Compared by ReportFilterHelper against the running session length rather than inside
        /// Hits.
        /// </summary>
        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes = Range.ZeroToInf;

        [ProtoMember(18)]
        public PreflopRangeHoldem PreflopRange;

        [ProtoMember(19)]
        public bool WonHand;

        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;

        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter = new ReportHandDataActionFilter();

        [ProtoMember(22)]
        public Positions PlayerPositions;

        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;

        /// <summary>
        /// IP on first flop action.
        /// </summary>
        [ProtoMember(24)]
        public bool IsInPositionFlop;

        /// <summary>
        /// OOP on first flop action.
        /// </summary>
        [ProtoMember(25)]
        public bool IsOutOfPositionFlop;

        [ProtoMember(26)]
        public bool IsRegularTable;

        [ProtoMember(27)]
        public int DatePlayedHourLeft;

        /// <summary>
        /// IsRequired makes protobuf-net write this value even when it is zero, the default it
        /// would otherwise omit.
        /// </summary>
        [ProtoMember(28, IsRequired = true)]
        public int DatePlayedHourRight;

        [ProtoMember(29)]
        public bool? HasStraddle;

        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        #endregion

        #region Methods

        /// <summary>
        /// Returns true if <paramref name="data" /> pass ALL filters. 
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            // When a non-empty preflop range is set, hands with unknown hole cards are rejected. The cell
            // number indexes the range's array.
            if (PreflopRange != null && !PreflopRange.IsEmpty && (!data.HoleCardsCellNmb.HasValue || !PreflopRange.Range[data.HoleCardsCellNmb.Value]))
                return false;

            if (!HitsDatePlayedHour(data.Date))
                return false;

            // A null HasStraddle accepts hands with or without a straddle.
            if (HasStraddle != null && data.HasStraddle != HasStraddle.Value)
                return false;

            // The fish-distance rule runs only when a distance is set.
            if (DistanceToFish != null)
            {
                if (!FishPositionHits(data.Position, data.FishPositions, data.InitialPlayersCount, data.FishCount, data.HasStraddle))
                    return false;
            }

            if (IsOmaha && !data.IsOmaha)
                return false;

            // IsHoldem only excludes Omaha hands.
            if (IsHoldem)
            {
                if (data.IsOmaha)
                {
                    return false;
                }
            }

            // Players in hand is checked against the count at the start of the hand.
            if (!PlayersInHand.Contains(data.InitialPlayersCount))
                return false;

            if (!TableSize.Contains(data.TableSize))
                return false;

            if (IsCap)
            {
                if (!data.IsCap)
                    return false;
            }

            if (IsRegularTable && !data.IsRegularTable)
                return false;

            if (IsLimit && !data.IsLimit)
                return false;

            if (IsPotLimit && !data.IsPotLimit)
                return false;

            // No limit means the hand is neither limit nor pot limit.
            if (IsNoLimit && (data.IsLimit || data.IsPotLimit))
                return false;

            // Initial stack is measured in big blinds: a 5000 stack with BBAmount 50 is 100.
            if (!InitialStacksize.Contains(data.InitialStackSize / (double)data.BBAmount))
                return false;

            if (WentToShowdown != null && data.WentToSd != WentToShowdown)
                return false;

            // A hand that broke even counts as not won.
            if (WonHand && data.AmountWon <= 0)
                return false;

            // The fish VPIP rule applies only when Range.Overlaps reports that MaxFishVpip does
            // not overlap 0 to 100; in that case, hands without a fish are also rejected.
            if (!MaxFishVpip.Overlaps(Range.ZeroTo100))
            {
                if (data.FishCount <= 0 || !MaxFishVpip.Contains(data.MaxFishVpip))
                    return false;
            }

            if (!ActionFilter.Hits(data))
                return false;

            // Positions are flags; the player passes when its position shares any flag with the
            // selected set.
            if (PlayerPositions != Positions.None && !PlayerPositions.Intersect(data.Position))
                return false;

            // Hands with no first raiser fail whenever first-raiser positions are selected.
            if (PositionsOfFirstRaiser != Positions.None)
            {
                if (data.PositionOfFirstRaiser == null || !PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value))
                    return false;
            }

            if (IsInPositionFlop && !data.IsInPositionFlop)
                return false;

            if (IsOutOfPositionFlop && !data.IsOutOfPositionFlop)
                return false;

            // A null Room accepts every room.
            if (Room != null && data.Room != Room.Value)
                return false;

            if (!FishCount.Contains(data.FishCount))
                return false;

            // Stakes are checked using the big blind in dollars or chips, not BBAmount.
            if (!BbAmount.Contains(data.BbAmountInDollarsOrChips))
                return false;
            
            if (IsZoom && !data.IsZoom)
                return false;

            return true;
        }

        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            // Both bounds at zero means no hour restriction, so the midnight hour alone cannot be
            // selected this way.
            if (DatePlayedHourRight == 0 && DatePlayedHourLeft == 0)
                return true;

            // A zero left bound means from midnight up to and including the right hour.
            if (DatePlayedHourLeft == 0)
                return datePlayed.Hour <= DatePlayedHourRight;

            // A left bound above the right wraps past midnight: 22 and 3 accept hours 22, 23, 0,
            // 1, 2 and 3.
            if (DatePlayedHourLeft > DatePlayedHourRight)
                return datePlayed.Hour <= DatePlayedHourRight || DatePlayedHourLeft <= datePlayed.Hour;

            // Otherwise both bounds are inclusive: 9 and 17 accept 9 through 17.
            return DatePlayedHourLeft <= datePlayed.Hour && datePlayed.Hour <= DatePlayedHourRight;
        }

        public bool HitsAllHands()
        {
            // A fresh filter supplies the default ranges; each range must still overlap its
            // default and each flag, position set and nullable rule must be unset.
            var newFilter = new ReportHandDataFilter();

            return 
                ActionFilter.HitsAllHands() &&

                Room == null &&
                PositionsOfFirstRaiser == Positions.None &&

                PlayerPositions == Positions.None &&
                FishCount.Overlaps(newFilter.FishCount) &&
                BbAmount.Overlaps(newFilter.BbAmount) &&
                PlayersInHand.Overlaps(newFilter.PlayersInHand) &&
                TableSize.Overlaps(newFilter.TableSize) &&

                InitialStacksize.Overlaps(newFilter.InitialStacksize) &&

                DistanceToFish == null &&
                MaxFishVpip.Overlaps(newFilter.MaxFishVpip) &&
                
                WentToShowdown == null &&
                !WonHand &&

                !IsInPositionFlop &&
                !IsOutOfPositionFlop &&

                !IsCap &&
                !IsLimit &&
                !IsZoom &&
                !IsRegularTable &&
                !IsPotLimit &&
                !IsNoLimit &&
                !IsHoldem &&
                !IsOmaha &&

                CurrentSessionLengthMinutes.Overlaps(newFilter.CurrentSessionLengthMinutes) &&

                (PreflopRange == null || PreflopRange.IsEmpty) && 

                (DatePlayedHourRight == 0 && DatePlayedHourLeft == 0) &&

                HasStraddle == null;
        }

        /// <summary>
        /// Returns true when player distance to fish and player position pass current filter.
        /// </summary>
        private bool FishPositionHits(Positions playerPosition, Positions fishPositions, int initialPlayersCount, int fishesCount, bool hasStraddle)
        {
            if (DistanceToFish == null)
                return false;

            // Only hands with exactly one fish can pass this rule.
            if (fishesCount != 1)
                return false;

            // The offset may not exceed half the players, rounded down: with 9 players, distances
            // up to 4 either way.
            if (Math.Abs(DistanceToFish.Value) > initialPlayersCount / 2)
                return false;

            if (fishesCount == 1)
            {
                if (fishPositions == Positions.None)
                    return false;

                // The player's position is shifted by the offset, taking the player count and
                // straddle into account. The hand passes when that shifted position shares a flag
                // with the fish's position.
                return (fishPositions & playerPosition.GetPositionShifted(DistanceToFish.Value, initialPlayersCount, hasStraddle)) > 0;
            }

            return false;
        }

        #endregion

        #region IEquatable<ReportHandDataFilter>

        /// <summary>
        /// Room and PreflopRange are compared in ways that treat two nulls as equal; ranges and the
        /// action filter use their own Equals.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            return
                (Room != null ? Room.Equals(other.Room) : other.Room == null) &&
                FishCount.Equals(other.FishCount) &&
                BbAmount.Equals(other.BbAmount) &&
                IsRegularTable == other.IsRegularTable &&
                IsLimit == other.IsLimit &&
                IsPotLimit == other.IsPotLimit &&
                PlayersInHand.Equals(other.PlayersInHand) &&
                TableSize.Equals(other.TableSize) &&
                InitialStacksize.Equals(other.InitialStacksize) &&
                WentToShowdown == other.WentToShowdown &&
                WonHand == other.WonHand &&
                DistanceToFish == other.DistanceToFish &&
                MaxFishVpip.Equals(other.MaxFishVpip) &&
                IsNoLimit == other.IsNoLimit &&
                IsHoldem == other.IsHoldem &&
                IsOmaha == other.IsOmaha &&
                CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
                Equals(PreflopRange, other.PreflopRange) &&

                ActionFilter.Equals(other.ActionFilter) &&
                PlayerPositions == other.PlayerPositions &&
                PositionsOfFirstRaiser == other.PositionsOfFirstRaiser &&

                IsInPositionFlop == other.IsInPositionFlop &&
                IsOutOfPositionFlop == other.IsOutOfPositionFlop &&

                IsCap == other.IsCap &&

                IsZoom == other.IsZoom &&
                DatePlayedHourRight == other.DatePlayedHourRight &&
                DatePlayedHourLeft == other.DatePlayedHourLeft &&
                HasStraddle == other.HasStraddle;
        }

        #endregion
    }
}

/*
 * Represents one seat's betting action in a live hand, with nullable fields that may stay unset
 * until filled. Verify checks that the fields form a consistent action, and Clone copies every
 * field into a new instance.
 */
using System;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo
{
    public class ActionLive : IVerifiableLiveAction
    {
        public int SeatNmb;
        public ActionType? Type;
        public bool? IsAllin;
        public double? Amount;
        public double? RaiseAmountDifference;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The amount appears only when positive and " AllIn" only when the flag is true; null
            // arguments format as empty, so seat 3 checking gives "Seat 3: Check  ".
            return string.Format("Seat {0}: {1} {2} {3}", SeatNmb, Type, Amount > 0 ? Amount : null, IsAllin == true ? " AllIn" : null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILiveAction Clone()
        {
            return new ActionLive
            {
                SeatNmb = SeatNmb,
                Type = Type,
                IsAllin = IsAllin,
                Amount = Amount,
                RaiseAmountDifference = RaiseAmountDifference
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
        {
            // Seat numbers start at 1, so zero or a negative value is rejected.
            if (SeatNmb <= 0)
                throw new InvalidOperationException("Invalid seatNmb " + SeatNmb);

            if (Type == null)
                throw new InvalidOperationException("Action Type can't be null");

            if (IsAllin == null)
                throw new InvalidOperationException("IsAllin flag can't be null");

            // Every action other than Fold or Check must carry an amount that IsAlmostEqual does
            // not treat as zero.
            if (Type != ActionType.Fold && Type != ActionType.Check && (Amount == null || Amount.Value.IsAlmostEqual(0)))
                throw new InvalidOperationException($"Invalid action amount of seat ${SeatNmb} {Type} \"{Amount}\"");

            if (Amount < 0)
                throw new InvalidOperationException($"Invalid action amount of seat ${SeatNmb} {Type} \"{Amount}\"");

            // Raise also needs a difference that IsAlmostZero does not treat as zero; its sign is
            // not checked here.
            if (Type == ActionType.Raise && (RaiseAmountDifference == null || RaiseAmountDifference.Value.IsAlmostZero()))
                throw new InvalidOperationException("RaiseAmountDiffernce should have non zero value for Raise action");
        }
    }
}

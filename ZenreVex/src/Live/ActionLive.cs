/*
 * Holds one player action (who acted, the amount and the action type) and converts it to and from
 * the JalriVo.ActionLive and ActionInHand forms. Converting from ActionInHand needs the current
 * HandStateLive to turn a nickname back into a PlayerInfo. Equality and hashing both compare the
 * amount only after Rounded(2), so they stay consistent with each other.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;
using JetBrains.Annotations;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    [PublicAPI]
    public class ActionLive : IEquatable<ActionLive>
    {
        [NotNull]
        public PlayerInfo Player;

        // ReSharper disable once NotAccessedField.Global
        public double Amount;

        // ReSharper disable once NotAccessedField.Global
        public ActionTypes Type;

        /// <summary>
        /// Amount and Type are unwrapped through .Value, and Type is mapped by ToActionTypes; the
        /// player is supplied by the caller, not looked up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static ActionLive FromActionLive([NotNull] JalriVo.ActionLive actionLive, [NotNull] PlayerInfo player) => new ActionLive
        {
            Player = player,
            Amount = actionLive.Amount.Value,
            Type = actionLive.Type.Value.ToActionTypes()
        };

        /// <summary>
        /// The player is resolved by nickname through the hand state's players set, so the nickname
        /// must already belong to a player in that hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static ActionLive FromActionInHand([NotNull] ActionInHand actionInHand, [NotNull] HandStateLive handState) => new ActionLive
        {
            Player = handState.PlayersStatesSet.GetPlayerState(actionInHand.Nickname).PlayerInfo,
            Amount = actionInHand.Amount,
            Type = actionInHand.Type
        };

        /// <summary>
        /// Only the nickname is kept, so converting back resolves whichever player holds that
        /// nickname in the hand state passed to FromActionInHand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public ActionInHand ToActionInHand() => new ActionInHand
        {
            Nickname = Player.Nickname,
            Amount = Amount,
            Type = Type
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ActionLive other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (!Equals(Player, other.Player))
                return false;

            // Amounts that differ before Rounded(2) but agree after it count as equal.
            if (!Amount.Rounded(2).Equals(other.Amount.Rounded(2)))
                return false;

            return Type == other.Type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires an exact type match, so an instance of a derived type never equals this
            // one.
            if (obj.GetType() != GetType())
                return false;

            return Equals((ActionLive)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Unchecked lets the multiply by 397 wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                // A null Player hashes as 0, so the first combine yields just the rounded amount's
                // hash.
                var hashCode = (Player != null ? Player.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Amount.Rounded(2).GetHashCode();
                hashCode = (hashCode * 397) ^ (int)Type;
                return hashCode;
            }
        }

        /// <summary>
        /// Amount is printed unrounded, so two equal actions can still print differently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"{Player} {Type} {Amount}";
    }
}

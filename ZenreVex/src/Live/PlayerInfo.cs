/*
 * Carries one seat's data as read from the table: seat number, nickname, position, dealer and hero
 * flags, starting stack, and which blinds or straddle were posted. The blind helpers work out this
 * player's forced bet from the blind sizes on a HandInfo. The converters copy the same fields to
 * and from PlayerSeatInfoLive and PlayerInHand, pairing PostedBigBlind and PostedSmallBlind with
 * the ...First fields. Equality compares every field, while IsSame compares seats only, so two
 * snapshots of one seat with different stacks still match there.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Live;
using JalriVo;

namespace ZenreVex.Live {
    /// <summary>
    ///     Holds player info gathered from table
    /// </summary>
    public class PlayerInfo : IEquatable<PlayerInfo> {
        /// <summary>
        /// Seat number is the only value IsSame compares, and it seeds GetHashCode.
        /// </summary>
        public int SeatNmb;
        public string Nickname;
        public Positions Position;
        public bool IsDealer;
        /// <summary>
        /// Stack at the start of the hand; BlindAmount caps the posted blind at this minus the
        /// ante.
        /// </summary>
        public double InitialStacksize;
        public bool PostedBigBlind;
        public bool PostedSmallBlind;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedStraddle;
        public bool IsHero;

        /// <summary>
        /// True when any of the five posting flags is set, whether posted in turn or out of queue.
        /// </summary>
        public bool IsBlindPoster {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return PostedBigBlind || PostedSmallBlind ||
                       PostedBigBlindOutOfQueue ||
                       PostedStraddle ||
                       PostedSmallBlindOutOfQueue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPostedBiggestBlind(HandInfo handInfo) {
            // In a straddled hand only the straddler counts as the biggest blind, so a big-blind
            // poster falls through and gets false.
            if (handInfo.HasStraddle) {
                if (PostedStraddle) return true;
            }
            else if (PostedBigBlind) return true;

            // Without a straddle, an out-of-queue big blind also counts. For example, HasStraddle
            // false, PostedBigBlind false and PostedBigBlindOutOfQueue true returns true.
            return handInfo.HasStraddle? false : (PostedBigBlindOutOfQueue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double BlindAmount(HandInfo hand) {
            double blind = 0;
            // Checked in the order big, small, straddle, so a player with several flags set is
            // charged the first match.
            if (PostedBigBlind || PostedBigBlindOutOfQueue)
                blind = hand.BBAmount;
            else if (PostedSmallBlind || PostedSmallBlindOutOfQueue)
                blind = hand.SBAmount;
            else if (PostedStraddle)
                blind = hand.Straddle;

            // Limited to what is left after the ante and never negative. For example, BB 2 with
            // stack 1.5 and ante 0.2 gives 1.3, and stack 0.1 with ante 0.2 gives 0.
            return Math.Max(0, Math.Min(blind, InitialStacksize - hand.Ante));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerSeatInfoLive ToPlayerSeatInfoLive() {
            // Copies every field except Position, and InitialStacksize becomes Stacksize.
            return new PlayerSeatInfoLive {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                Stacksize = InitialStacksize,
                IsDealer = IsDealer,
                PostedSmallBlind = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle,
                IsHero = IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand ToPlayerInHand() {
            // Built with a null HandInfo, so the result is not tied to any hand until the caller
            // attaches one.
            return new PlayerInHand(handInfo: null) {
                Nickname = Nickname,
                SeatNmb = SeatNmb,
                Position = Position,
                IsDealer = IsDealer,
                InitialStacksize = InitialStacksize,
                PostedBigBlindFirst = PostedBigBlind,
                PostedSmallBlindFirst = PostedSmallBlind, 
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue, 
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue, 
                PostedStraddle = PostedStraddle,
                IsHero = IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo FromPlayerInHand(PlayerInHand player) {
            // Reverse of ToPlayerInHand, mapping PostedBigBlindFirst and PostedSmallBlindFirst
            // back onto the in-turn blind flags.
            return new PlayerInfo {
                SeatNmb = player.SeatNmb,
                Nickname = player.Nickname,
                Position = player.Position,
                IsDealer = player.IsDealer,
                InitialStacksize = player.InitialStacksize,
                PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                PostedBigBlind = player.PostedBigBlindFirst,
                PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                PostedSmallBlind = player.PostedSmallBlindFirst,
                PostedStraddle = player.PostedStraddle,
                IsHero = player.IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInfo Clone() {
            // Field-by-field copy; Nickname shares the same string instance.
            return new PlayerInfo {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                Position = Position,
                IsDealer = IsDealer,
                InitialStacksize = InitialStacksize,
                PostedStraddle = PostedStraddle,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedSmallBlind = PostedSmallBlind,
                IsHero = IsHero
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSame(PlayerInfo other) {
            // Matches on seat alone and needs a non-null other.
            return SeatNmb == other.SeatNmb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            // Formats as "Seat N: nickname (stack) position".
            return String.Format("Seat {0}: {1} ({2}) {3}", SeatNmb, Nickname, InitialStacksize,
                Position != Positions.UndefinedPos? Position.ToString() : "UndefinedPos");
        }

        #region Equality Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PlayerInfo other) {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Compares every field. The stack uses double.Equals, so two NaN stacks count as
            // equal.
            return SeatNmb == other.SeatNmb &&
                   String.Equals(Nickname, other.Nickname) && Position == other.Position &&
                   IsDealer == other.IsDealer && InitialStacksize.Equals(other.InitialStacksize) &&
                   PostedBigBlind == other.PostedBigBlind &&
                   PostedSmallBlind == other.PostedSmallBlind &&
                   PostedBigBlindOutOfQueue == other.PostedBigBlindOutOfQueue &&
                   PostedSmallBlindOutOfQueue == other.PostedSmallBlindOutOfQueue &&
                   PostedStraddle == other.PostedStraddle &&
                   IsHero == other.IsHero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance.
            return obj.GetType() == GetType() && Equals((PlayerInfo) obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() {
            // Unchecked lets the repeated multiply by 397 wrap on overflow instead of throwing.
            unchecked {
                int hashCode = SeatNmb;
                // A null nickname contributes 0, which stays consistent with Equals treating two
                // null names as equal.
                hashCode = (hashCode*397) ^ (Nickname != null ? Nickname.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (int) Position;
                hashCode = (hashCode*397) ^ IsDealer.GetHashCode();
                hashCode = (hashCode*397) ^ InitialStacksize.GetHashCode();
                hashCode = (hashCode*397) ^ PostedBigBlind.GetHashCode();
                hashCode = (hashCode*397) ^ PostedSmallBlind.GetHashCode();
                hashCode = (hashCode*397) ^ PostedBigBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode*397) ^ PostedSmallBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode*397) ^ PostedStraddle.GetHashCode();
                hashCode = (hashCode*397) ^ IsHero.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}

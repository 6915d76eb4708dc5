/*
 * Tracks a live hand as actions arrive: the current street, the seat that last acted on it, folded
 * nicknames, and per-player seat states keyed by nickname. The comparison methods check an
 * observed street or action against the stored one, and the Handle methods then apply the change.
 * NextPlayersToAct derives the acting order from this stored state and the starting seats, blinds
 * and dealer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo
{
    public partial class LiveDynamicHandState
    {
        private readonly StartHandLive initialState;
        public Street Street;
        public int? LastActedSeatNmbOnStreet;
        public HashSet<string> FoldedPlayers;

        public StartHandLive InitialState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => initialState;
        }

        /// <summary>
        /// This is false only preflop with no seat having a recorded last action.
        /// </summary>
        public bool HasAnyAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Street != Street.Preflop || SeatStates.Values.Any(x => x.LastActionOnStreet != null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsStreetChanged(Street currentStreet)
        {
            return Street != currentStreet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLastActionChanged(string nickname, ActionType currentAction, double betAmount)
        {
            // An unknown nickname counts as changed; for a known one, a different action type or a
            // bet outside IsAlmostEqual tolerance counts.
            if (SeatStates.TryGetValue(nickname, out var player))
            {
                return currentAction != player.LastActionOnStreet || !betAmount.IsAlmostEqual(player.BetAmount);
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPlayerFolded(string nickname)
        {
            return FoldedPlayers.Contains(nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSeatNmb(string nickname)
        {
            // The seat comes from the starting seat list, not from SeatStates.
            var player = InitialState.Seats.FirstOrDefault(x => x.Nickname == nickname);

            if (player == null)
                throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found.");

            return player.SeatNmb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> NextPlayersToAct()
        {
            // Folded players are dropped, except the seat that last acted, which stays so its
            // index can anchor the order. The straddle seat is read only when a straddle exists.
            return NextPlayersToAct(LastActedSeatNmbOnStreet,
                SeatStates.Values.Where(x => !IsPlayerFolded(x.Nickname) || x.SeatNmb == LastActedSeatNmbOnStreet).ToList(), Street, InitialState.GetDealerSeatNmb(),
                InitialState.GetBigBlindSeatNmb(), InitialState.TableSize, InitialState.HasStraddle,
                InitialState.HasStraddle ? InitialState.GetStraddlePoster().SeatNmb : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> NextPlayersToAct(int? lastActedSeatNmb, List<LiveDynamicSeatState> seatStates, Street street, int dealerSeatNmb, int bbSeatNmb, int tableSize, bool hasStraddle, int straddleSeatNmb)
        {
            // Preflop order is measured from the straddle seat, or else the big blind; later
            // streets use the dealer. The sorter puts that seat last.
            seatStates.Sort(new DynamicSeatSorterByDistance(street == Street.Preflop ? (hasStraddle ? straddleSeatNmb : bbSeatNmb) : dealerSeatNmb, tableSize));

            // Because this is an iterator, the list is sorted in place only when enumeration
            // begins. The start index is the last actor's sorted position, or -1 if nobody has
            // acted this street.
            foreach (var player in seatStates.RoundEnumerateNext(lastActedSeatNmb.HasValue ? seatStates.IndexOf(x => x.SeatNmb == lastActedSeatNmb.Value) : -1))
            {
                yield return player.Nickname;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePlayersFold(string nickname)
        {
            FoldedPlayers.Add(nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleStreetChanged(Street newStreet)
        {
            // Bets and last actions reset for the new street; folded players and seat numbers
            // carry over.
            foreach(var player in SeatStates.Values)
            {
                player.BetAmount = 0;
                player.LastActionOnStreet = null;
            }

            LastActedSeatNmbOnStreet = null;
            Street = newStreet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePlayersActionChanged(string nickname, ActionType action, double betAmount, int seatNmb)
        {
            switch(action)
            {
                // A fold only adds the nickname to the folded set; it leaves the last-acted seat
                // and the seat's last action unchanged.
                case ActionType.Fold:
                    HandlePlayersFold(nickname);
                    break;

                default:
                    // Every other action requires the nickname to already exist in SeatStates.
                    if (!SeatStates.TryGetValue(nickname, out var player))
                        throw new InvalidOperationException($"LiveDynamicSeatState #{seatNmb} not found in LiveDynamicHandState");

                    player.LastActionOnStreet = action;
                    player.BetAmount = betAmount;
                    player.SeatNmb = seatNmb;
                    player.Nickname = nickname;

                    // Only non-fold actions move the last-acted seat that NextPlayersToAct starts
                    // from.
                    LastActedSeatNmbOnStreet = seatNmb;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHero(int herosSeatNmb, string herosCards)
        {
            // The hero flag and cards are written to the starting-state player at that seat, not
            // to a dynamic seat state.
            var player = InitialState.GetPlayer(herosSeatNmb);

            player.IsHero = true;
            player.PocketCards = herosCards;
        }
    }
}

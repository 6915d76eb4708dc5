/*
 * Tracks each seat's betting state through one live hand and answers who acts next. A set is built
 * from an initial hand frame: positions are filled, then the list is sorted into action order for
 * the street, using a preflop or a postflop comparer. HandleAction takes chips from a player's
 * stack and adds them to that player's bet on the street, recording the player as the last to act.
 * HandleDeal clears street bets and last actions, and it re-sorts only on the flop. The
 * next-to-act queries start after LastActedPlayerOnStreet in that sorted list, and IsActionCapped
 * decides when a street's betting is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess.Helpers;
using JalriVo.Common;

namespace ZenreVex.Live
{
    public class PlayersStatesSetLive
    {
        /// <summary>
        /// Kept sorted by position in action order for the current street. Every next-to-act query
        /// reads this order, so any code that replaces the list must re-sort it, as SetPlayerStates
        /// does.
        /// </summary>
        private List<PlayerStateLive> playerStates;

        /// <summary>
        /// Set once from the frame's player count and passed to the postflop comparer. Nothing in
        /// this class changes it afterwards, and CompareOrThrow checks it first.
        /// </summary>
        public int ActivePlayersCount;

        public PlayerInfo LastActedPlayer { get; set; }
        /// <summary>
        /// HandleDeal resets this to null at each new street, while LastActedPlayer keeps its
        /// value. Null means nobody has acted on this street yet.
        /// </summary>
        public PlayerInfo LastActedPlayerOnStreet { get; set; }

        public static PlayersStatesSetLive FromInitialHandFrame(HandFrame handFrame)
        {
            if (handFrame == null)
            {
                throw new ArgumentNullException(nameof(handFrame));
            }

            if (handFrame.StreetFrame == null)
            {
                throw new ArgumentException($"{nameof(handFrame.StreetFrame)} can't be null",
                    nameof(handFrame));
            }

            if (handFrame.StreetFrame.PlayerFramesSet == null)
            {
                throw new ArgumentException($"{nameof(handFrame.StreetFrame.PlayerFramesSet)} can't be null");
            }

            // ActivePlayersCount below is counted from handFrame.PlayerFrames, but the states are
            // built from StreetFrame.PlayerFramesSet.PlayerFrames, so the two counts come from
            // different collections.
            var handInfo = handFrame.HandInfo;
            PlayersStatesSetLive playerStatesSet = new PlayersStatesSetLive
            {
                ActivePlayersCount = handFrame.PlayerFrames.Count(),
                playerStates = handFrame.StreetFrame.PlayerFramesSet.PlayerFrames.Select(x => PlayerStateLive.FromInitialPlayerFrame(x, handInfo)).ToList()
            };

            // A missing dealer passes null, so FillPositions returns without changing anything and
            // the positions stay as FromInitialPlayerFrame set them.
            playerStatesSet.FillPositions(handFrame.Dealer?.Player.SeatNmb, handInfo.HasStraddle,
                handInfo.TableSize);

            // This must run after FillPositions because the sort key is Position.
            playerStatesSet.SortByPositions(handFrame.StreetFrame.Street);

            return playerStatesSet;
        }

        /// <summary>
        /// Returns money in center 
        /// </summary>
        public double PotInCenter => playerStates.Sum(x => x.BetAmount);

        /// <summary>
        /// Throws when the seat is absent; FindPlayerState is the variant that returns null
        /// instead.
        /// </summary>
        public PlayerStateLive GetPlayerState(int seatNmb)
        {
            var pl = playerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
            if (pl == null)
            {
                throw new InvalidOperationException(string.Format("Player at seatNmb = {0} not found", seatNmb));
            }

            return pl;
        }

        public PlayerStateLive GetPlayerState(string nickname)
        {
            var pl = playerStates.FirstOrDefault(x => x.PlayerInfo.Nickname == nickname);
            if (pl == null)
            {
                throw new InvalidOperationException(string.Format("Player with nickname = {0} not found", nickname));
            }

            return pl;
        }

        public PlayerStateLive FindPlayerState(int seatNmb)
        {
            return playerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
        }

        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerInfo player)
        {
            return playerStates.Where(x => !x.PlayerInfo.IsSame(player));
        }

        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerStateLive player)
        {
            return playerStates.Where(x => !x.PlayerInfo.IsSame(player.PlayerInfo)); 
        }

        /// <summary>
        /// Null when no state is flagged as hero.
        /// </summary>
        public PlayerInfo Hero
        {
            get { return playerStates.FirstOrDefault(x => x.PlayerInfo.IsHero)?.PlayerInfo; }
        }

        public IEnumerable<PlayerStateLive> EnumeratePlayerStates => playerStates;

        /// <summary>
        /// Stores the given list instance itself, re-sorts it for the street and returns this so
        /// calls can be chained.
        /// </summary>
        public PlayersStatesSetLive SetPlayerStates(List<PlayerStateLive> playerStates, Poker.Streets street)
        {
            this.playerStates = playerStates;
            SortByPositions(street);
            return this;
        }

        private void SortByPositions(Poker.Streets street)
        {
            // Preflop order uses a fixed comparer, while the postflop comparer also depends on
            // ActivePlayersCount.
            playerStates.SortBy(x => x.PlayerInfo.Position,
                street == Poker.Streets.Preflop ? (IComparer<Poker.Positions>)new PositionsPreflopComparer() : new PositionsPostflopComparer(ActivePlayersCount));
        }

        /// <summary>
        /// Allows at most one player with Position 0. At the second such player it returns false at
        /// once, so for six players with two unset positions the result is false. Otherwise it
        /// needs some player flagged as dealer, some player who posted the big blind and some
        /// player who posted the small blind.
        /// </summary>
        public bool IsBlindsAndPositionsFilled()
        {
            var hasDealer = false;
            var hasBig = false;
            var hasSmall = false;
            var emptyPositionsCount = 0;
            foreach (var ps in playerStates)
            {
                if (ps.PlayerInfo.IsDealer) hasDealer = true;
                if (ps.PlayerInfo.PostedBigBlind) hasBig = true;
                if (ps.PlayerInfo.PostedSmallBlind) hasSmall = true;
                if (ps.PlayerInfo.Position == 0)
                {
                    emptyPositionsCount += 1;
                    if (emptyPositionsCount < 2) continue;
                    return false;
                }
            }

            return hasDealer & hasBig & hasSmall;
        }

        /// <summary>
        /// Find player state which should be acted next
        /// </summary>
        public PlayerStateLive FindNextPlayerStateToAct()
        {
            // No action yet on this street, so the first active player in sorted order opens the
            // action.
            if (LastActedPlayerOnStreet == null)
            {
                return playerStates.FirstOrDefault(x => x.IsActive);
            }

            // A closed street has no next actor, so null is returned.
            if (IsActionCapped())
            {
                return null;
            }

            var lastActedPlayerIndex = playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet));
            return playerStates.RoundEnumerateNext(lastActedPlayerIndex).FirstOrDefault(x => x.IsActive);
        }

        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToAct()
        {
            if (LastActedPlayerOnStreet == null)
            {
                return playerStates.Where(x => x.IsActive);
            }

            if (IsActionCapped())
            {
                return Enumerable.Empty<PlayerStateLive>();
            }

            var lastActedPlayerIndex = playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet));
            return playerStates.RoundEnumerateNext(lastActedPlayerIndex).Where(x => x.IsActive);
        }

        /// <summary>
        /// Unlike EnumerateNextPlayersToAct, a capped street gives all active players from the
        /// start of the list, the order used when a new street begins.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActIncludingNextStreet()
        {
            if (LastActedPlayerOnStreet == null || IsActionCapped())
            {
                return playerStates.Where(x => x.IsActive);
            }

            var lastActedPlayerIndex = playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet));
            return playerStates.RoundEnumerateNext(lastActedPlayerIndex).Where(x => x.IsActive);
        }

        /// <summary>
        /// Stops before the named player, who is never yielded. The iterator runs lazily, so
        /// EnumerateNextPlayersToAct is evaluated only when enumeration starts.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActUntil(string nickname)
        {
            foreach (var playerState in EnumerateNextPlayersToAct())
            {
                if (playerState.PlayerInfo.Nickname == nickname) yield break;
                yield return playerState;
            }
        }

        /// <summary>
        /// Enumerate players to act after selected player on current. Returns empty list if betting is capped.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfter(PlayerInfo player)
        {
            if (player == null)
            {
                throw new ArgumentNullException(nameof(player));
            }

            if (IsActionCapped())
            {
                return Enumerable.Empty<PlayerStateLive>();
            }

            var lastActedPlayerIndex = playerStates.IndexOf(x => x.PlayerInfo.IsSame(player));
            return playerStates.RoundEnumerateNext(lastActedPlayerIndex);
        }

        /// <summary>
        /// Enumerate players to act after selected player on current, ignores not active players, so you can use it before betting round is completed. 
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfterInRound(PlayerInfo player)
        {
            // Ignores IsActionCapped. First throws InvalidOperationException when the player is
            // not in the set.
            return playerStates.Where(x => x.IsActive).EnumerateAfter(playerStates.First(x => x.PlayerInfo.IsSame(player)));
        }

        /// <summary>
        /// Enumerate players to act before selected player on current, ignores not active players
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateActivePlayersToActBefore(PlayerInfo player)
        {
            foreach (var playerState in playerStates.Where(x => x.IsActive))
            {
                if (playerState.PlayerInfo.IsSame(player))
                {
                    yield break;
                }

                yield return playerState;
            }
        }

        /// <summary>
        /// Same logic as FindNextPlayerStateToAct, but it starts after the given player instead of
        /// the last actor on the street.
        /// </summary>
        public PlayerStateLive FindPlayerToActAfter(PlayerInfo player)
        {
            if (player == null)
            {
                throw new ArgumentNullException(nameof(player));
            }

            if (IsActionCapped())
            {
                return null;
            }

            var lastActedPlayerIndex = playerStates.IndexOf(x => x.PlayerInfo.IsSame(player));
            return playerStates.RoundEnumerateNext(lastActedPlayerIndex).FirstOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// Max throws on an empty set. If there are no active players at all, the first All is
        /// true, so the street counts as capped.
        /// </summary>
        public bool IsActionCapped()
        {
            var maxBetAmount = playerStates.Max(y => y.BetAmount);
            // First case: every active player has acted on this street and matches the top bet
            // within a 0.001 tolerance for double rounding. With a top bet of 10, players at 10
            // and 9.9995 who have both acted make the street capped.
            if (playerStates.Where(x => x.IsActive).All(x => x.LastActionOnStreet.HasValue && x.BetAmount >= maxBetAmount - 0.001))
            {
                return true;
            } else if (playerStates.All(x => !x.LastActionOnStreet.HasValue) && playerStates.Count(x => x.IsActive) == 1)
            {
                return true;
            }

            return false;
        }

        public void HandleDeal(Poker.Streets streets)
        {
            LastActedPlayerOnStreet = null;

            foreach (var playerState in playerStates)
            {
                playerState.LastActionOnStreet = null;
                playerState.BetAmount = 0;
            }

            // Only the flop re-sorts, switching from preflop to postflop order. Turn and river
            // keep the flop order.
            if (streets == Poker.Streets.Flop)
            {
                SortByPositions(streets);
            }
        }

        public void HandleAction(ActionLive actionLive)
        {
            var pl = GetPlayerState(actionLive.Player.SeatNmb);
            var amount = actionLive.Amount;
            // A raise amount is read as the new total bet, so only the difference is invested.
            // With 2 already bet and a raise to 6, the player puts in 4. Other action types add
            // their amount directly.
            if (actionLive.Type == Poker.ActionTypes.Raise)
            {
                amount -= pl.BetAmount;
            }

            // Allows up to 0.001 of rounding below zero before treating the amount as more than
            // the remaining stack.
            if (pl.Stacksize - amount < -0.001 )
                throw new InvalidOperationException($"Remained stacksize {pl.Stacksize} is less then amount invested by action {amount}");

            pl.Stacksize -= amount;
            pl.BetAmount += amount;
            pl.LastActionOnStreet = actionLive.Type;
            pl.LastAction = actionLive.Type;
            LastActedPlayer = pl.PlayerInfo;
            LastActedPlayerOnStreet = pl.PlayerInfo;
        }

        /// <summary>
        /// Positions are filled only when a dealer seat is known and at least two players have
        /// Position 0. A single unset position counts as already filled, which matches
        /// IsBlindsAndPositionsFilled.
        /// </summary>
        public void FillPositions(int? dealerSeatNmb, bool hasStraddle, int tableSize)
        {
            if (!dealerSeatNmb.HasValue)
            {
                return;
            }

            if (!playerStates.CountAtLeast(2, x => x.Position == 0))
            {
                return;
            }

            PositionsHelper.FillPositions(playerStates, dealerSeatNmb.Value, hasStraddle, tableSize);
        }

        /// <summary>
        /// Compare with other set or throw
        /// </summary>
        /// <exception cref="InvalidHandDataException"></exception>
        public void CompareOrThrow(PlayersStatesSetLive other)
        {
            if (ActivePlayersCount != other.ActivePlayersCount)
            {
                throw new InvalidHandDataException("Failed to compare PlayersStatesSetLive: TableSize");
            }
            if (!Equals(LastActedPlayer, other.LastActedPlayer))
            {
                throw new InvalidHandDataException(string.Format("Failed to compare PlayersStatesSetLive by LastActedPlayer: {0} vs. {1}",
                        LastActedPlayer, other.LastActedPlayer));
            }
            if (!Equals(LastActedPlayerOnStreet, other.LastActedPlayerOnStreet))
            {
                throw new InvalidHandDataException(string.Format("Failed to compare PlayersStatesSetLive by LastActedPlayerOnStreet: {0} vs. {1}",
                        LastActedPlayerOnStreet, other.LastActedPlayerOnStreet));
            }
            if (playerStates.Count != other.playerStates.Count)
            {
                throw new InvalidHandDataException("Failed to compare PlayersStatesSetLive: PlayerStates.Count");
            }

            for (int i = 0; i < playerStates.Count; i++)
            {
                if (!playerStates[i].Equals(other.playerStates[i]))
                {
                    throw new InvalidHandDataException(string.Format("Failed to compare PlayersStatesSetLive #{0}: {1} vs. {2}",
                        i, playerStates[i], other.playerStates[i]));
                }
            }
        }

        /// <summary>
        /// Ignores new players (players missing in current set, not fatal error, so we keep them as empty seats)
        /// </summary>
        public void RemoveLeftPlayers(HandFrame handFrame)
        {
            // Removes states whose nickname is missing from the frame. Players in the frame but
            // not in the set are not added, and the remaining states keep their sorted order.
            playerStates.RemoveAll(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }
    }
}

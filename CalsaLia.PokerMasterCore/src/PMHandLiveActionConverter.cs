/*
 * Turns the ordered state-change messages of one poker hand into live actions: a start-of-hand
 * state, updates to that state once the dealer and blinds are known, a pot and pocket-card
 * summary, shown cards and a hand end. HandleStateChange records each message, drops placeholder
 * player entries, then routes it by HandState to one handler. A GameStart message must be handled
 * first, because it creates the dynamic hand state that the wait, result and show-card handlers
 * read and change. The instance also holds the hand's Uuid and a flag that keeps the summary from
 * being built twice. Convert runs a fresh instance over a whole list.
 */
namespace CalsaLia.PokerMasterCore
{
    using CalsaLia.PokerMasterCore.Packets;
    using CalsaLia.PokerMasterCore.Services;

    using JalriVo;
    using JalriVo.LiveActions;

    using Newtonsoft.Json;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class PMHandLiveActionConverter : IHandLiveActionConveter<SCGameRoomStateChange>
    {
        /// <summary>
        /// Used only when a hand starts, to look up the hero's name by Uuid; when it is null, no
        /// seat is marked as hero.
        /// </summary>
        private readonly PokerMasterSessionService _sessionService;

        /// <summary>
        /// Every message given to HandleStateChange, in arrival order, including the changes
        /// ProcessStraddleRules makes to it afterwards.
        /// </summary>
        private readonly List<SCGameRoomStateChange> _processedMessages;

        /// <summary>
        /// Stays null until a GameStart is handled; HandleResult and HandleShownCards call
        /// GetSeatNmb on it and so need GameStart to have run first.
        /// </summary>
        private LiveDynamicHandState _liveDynamicHand;

        /// <summary>
        /// Set by HandleResult so that a later SHOWCARD message does not build a second summary
        /// from the same pot results.
        /// </summary>
        public bool _gameStateResultHandled;

        /// <summary>
        /// Stays 0 until the first GameStart or GameWait message sets it to that message's Uuid;
        /// Verify compares later messages against it.
        /// </summary>
        public long Uuid;

        /// <summary>
        /// Null until a GameStart has been handled.
        /// </summary>
        public StartHandLive InitialState => _liveDynamicHand?.InitialState;

        private readonly object _lock = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify(SCGameRoomStateChange stateChange)
        {
            // Throws when a message belongs to a different hand than the one this converter locked
            // onto.
            if (stateChange.Uuid != Uuid)
            {
                throw new InvalidOperationException($"Uuid of received stateChanged \"{stateChange.Uuid}\" is not equal to initial Uuid = {Uuid}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ILiveAction> Convert(List<SCGameRoomStateChange> stateChanges, PokerMasterSessionService sessionService)
        {
            // Builds a new converter for each call, so no Uuid, hand state or result flag carries
            // over from an earlier list.
            var converter = new PMHandLiveActionConverter(sessionService);

            var liveActions = new List<ILiveAction>();

            foreach (var stateChange in stateChanges)
            {
                // AddRange enumerates the iterator, and only that enumeration actually runs
                // HandleStateChange for the message.
                liveActions.AddRange(converter.HandleStateChange(stateChange));
            }

            return liveActions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessStraddleRules(SCGameRoomStateChange stateChange)
        {
            // Remove empty player states unless another non-empty state with the same ShowId exists.
            stateChange.HandStateInfo.PlayerHandStateInfos.RemoveAll(playerState =>
                playerState.UserInfo.Uuid == 0 &&
                !stateChange.HandStateInfo.PlayerHandStateInfos.Any(x =>
                    x != playerState && x.UserInfo.SShowID == playerState.UserInfo.SShowID && x.UserInfo.Uuid != 0
                ));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleStateChange(SCGameRoomStateChange stateChange)
        {
            // Because this is an iterator, the lock is taken and the message recorded only when
            // the caller starts enumerating; a result that is never enumerated leaves no trace. A
            // HandState that matches no case yields nothing, although the message is still
            // recorded and trimmed.
            lock (_lock)
            {
                _processedMessages.Add(stateChange);

                // Each stateChange can be empty - remove all empty states for further processing.
                ProcessStraddleRules(stateChange);

                // Different handstates require different approach processing
                switch (stateChange.HandStateInfo.HandState)
                {
                    case HandStates.ROOM_GAME_STATE_GameStart:
                        // Skipping here avoids the exception HandleGameStart throws when an
                        // initial state already exists.
                        if (_liveDynamicHand != null)
                        {
                            // Looks like pokerMaster starts handling the hand twice.
                            break;
                        }

                        var stateChangeConverted = this.HandleGameStart(stateChange);
                        yield return stateChangeConverted;

                        break;

                    case HandStates.ROOM_GAME_STATE_GameWait:
                        foreach (var action in this.HandleGameWait(stateChange))
                        {
                            yield return action;
                        }

                        break;

                    case HandStates.ROOM_GAME_STATE_Result:
                        foreach (var action in this.HandleResult(stateChange.HandStateInfo))
                        {
                            yield return action;
                        }

                        break;

                    case HandStates.ROOM_GAME_STATE_SHOWCARD:
                        foreach (var action in this.HandleShownCards(stateChange.HandStateInfo))
                        {
                            yield return action;
                        }

                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SCGameRoomStateChange> GetProcessedMessages()
        {
            // Returns the live list itself, so changes made by the caller show up in this
            // converter's record.
            return this._processedMessages;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartHandLive HandleGameStart(SCGameRoomStateChange stateChange)
        {
            if (stateChange == null)
            {
                throw new ArgumentNullException(nameof(stateChange));
            }

            if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameStart)
            {
                throw new InvalidOperationException("HandGameStart can't handle " + stateChange.HandStateInfo.HandState);
            }

            // A second GameStart on the same instance fails here and does not replace the hand
            // state.
            if (InitialState != null)
            {
                throw new InvalidOperationException("Initial hand state has been already handled.");
            }

            if (Uuid == 0)
            {
                Uuid = stateChange.Uuid;
            }

            // Create new hand state with prebuilt initial state
            _liveDynamicHand = new LiveDynamicHandState(stateChange.HandStateInfo.ToStartHandLive(stateChange.Uuid));

            // A hero is marked only when the session service knows a name for this Uuid and a seat
            // in the new initial state has that name.
            if (_sessionService != null)
            {
                var heroName = _sessionService.FindHeroname(stateChange.Uuid);
                if (heroName != null)
                {
                    var hero = _liveDynamicHand.InitialState.FindPlayer(heroName);
                    if (hero != null)
                    {
                        hero.IsHero = true;
                    }
                }
            }

            return _liveDynamicHand.InitialState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessStateChange(SCGameRoomStateChange sc)
        {
            // HandleGameWait calls this before any GameStart check, so a wait message that arrives
            // before the hand starts throws here.
            if (this.InitialState == null) {
                throw new InvalidOperationException("InitialState can't be null.");
            }

            // Add players that appeared in the middle of the hand.
            var appearedPlayers = from x in sc.HandStateInfo.PlayerHandStateInfos where !x.IsEmpty select x;

            foreach (var appearedPlayer in appearedPlayers) {
                if (InitialState.FindPlayer(appearedPlayer.Nickname) is null) 
                {
                    // Builds a fresh start state from this message only to take the newcomer's
                    // seat from it; if that seat cannot be found there, the player is skipped.
                    var unwantedSeat = sc
                        .HandStateInfo
                        .ToStartHandLive(sc.Uuid)
                        .FindPlayer(appearedPlayer.Nickname);

                    if (unwantedSeat is null) {
                        continue;
                    }
                    
                    this.InitialState.Seats.Add(unwantedSeat);
                }
            }

            // Remove players that are no longer present in the state.
            var leftPlayers = new List<PlayerSeatInfoLive>();

            // A seat survives only if the message has a non-empty entry with the same nickname, so
            // a seat added above is never removed in the same pass.
            foreach (var player in InitialState.Seats) {
                if (sc.HandStateInfo.PlayerHandStateInfos.Any(x => x.Nickname == player.Nickname && !x.IsEmpty)) {
                    continue;
                }

                leftPlayers.Add(player);
            }

            // Removal runs in a second loop so Seats is not modified while the loop above is
            // walking it.
            foreach (var player in leftPlayers) {
                InitialState.Seats.Remove(player);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<ILiveAction> HandleGameWait(SCGameRoomStateChange stateChange)
        {
            if (stateChange == null) {
                throw new ArgumentNullException(nameof(stateChange));
            }

            if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameWait) {
                throw new InvalidOperationException("HandleGameWait can't handle " + stateChange.HandStateInfo.HandState);
            }

            if (Uuid == 0) {
                Uuid = stateChange.Uuid;
            }

            this.ProcessStateChange(stateChange);

            // Once the roles are known, later wait messages still update seats but emit nothing.
            if (this.InitialState.IsDealerAndBlindsDetermined) {
                yield break;
            }

            // When a role is missing, nothing is emitted, and the next wait message repeats the
            // check against the already-marked state.
            if (!HandleGameWaitingState(stateChange, this.InitialState)) {
                yield break;
            }

            yield return this.InitialState;
        }

        // This is not an initial hand handling.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleAnte(SCGameRoomStateChange stateChange)
        {
            if (stateChange == null) {
                throw new ArgumentNullException(nameof(stateChange));
            }

            if (this.InitialState == null) {
                throw new InvalidOperationException("Can't handle GameWaiting until GameStarted was handled.");
            }

            // Unlike HandleGameWait, this neither checks the message's HandState nor adds or
            // removes seats.
            if (this.InitialState.IsDealerAndBlindsDetermined) {
                yield break;
            }

            if (!HandleGameWaitingState(stateChange, this.InitialState)) {
                yield break;
            }

            yield return this.InitialState;
        }

        /// <summary>
        /// Returns true for found; false for not found
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HandleGameWaitingState(SCGameRoomStateChange stateChangeSource, StartHandLive replica)
        {
            // Roles found are marked even when the result is false. For example, if the dealer and
            // big blind are found but no small blind is, both flags are set and false is returned.
            var updated = true;

            var dealerPlayer = stateChangeSource
                .HandStateInfo.PlayerHandStateInfos
                .FirstOrDefault(x => x.IsDealer);

            if (dealerPlayer != null)
            {
                replica.GetPlayer(dealerPlayer.Nickname).IsDealer = true;
            }
            else
            {
                updated = false;
            }

            var bbPlayer = stateChangeSource.FindBigBlindPlayer();
            if (bbPlayer != null)
            {
                replica.GetPlayer(bbPlayer.Nickname).PostedBigBlind = true;
            }
            else
            {
                updated = false;
            }

            var sbPlayer = stateChangeSource.FindSmallBlindPlayer();
            if (sbPlayer != null)
            {
                replica.GetPlayer(sbPlayer.Nickname).PostedSmallBlind = true;
            }
            else
            {
                updated = false;
            }

            // The straddle poster counts toward the result only when the message says the hand has
            // a straddle.
            if (stateChangeSource.HandStateInfo.HasStraddle)
            {
                var straddlePlayer = stateChangeSource.FindStraddlePlayer();

                if (straddlePlayer != null)
                {
                    replica.GetPlayer(straddlePlayer.Nickname).PostedStraddle = true;
                }
                else
                {
                    updated = false;
                }
            }

            return updated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleResult(HandStateInfo handState)
        {
            if (handState.HandState != HandStates.ROOM_GAME_STATE_Result) {
                yield break;
            }

            var summaryLive = new SummaryLive();

            foreach (var pot in handState.StGameResultInfo.StGamePotResultInfo) {
                // StUserWiner and LUserPots are read in parallel by this index, so LUserPots must
                // be at least as long. With winners [A, B] and pots [0, 150], only B is credited,
                // with 150.
                for (int seatNmb = 0; seatNmb < pot.StUserWiner.Length; seatNmb++) {
                    var userWinner = pot.StUserWiner[seatNmb];
                    var userPot = pot.LUserPots[seatNmb];
                    if (userPot > 0) {
                        summaryLive.AddPotWon(
                            this._liveDynamicHand.GetSeatNmb(userWinner.Nickname),
                            userPot);
                    }
                }
            }

            // Pocket cards go into the summary only for players whose cards are known; seat
            // numbers come from the dynamic hand state by nickname.
            foreach (var player in handState.PlayerHandStateInfos.Where(x => x.HasKnownCards)) {
                summaryLive.AddPocketCards(
                    this._liveDynamicHand.GetSeatNmb(player.Nickname),
                    player.PoketCards);
            }

            // Set after the summary is built, but only once the caller enumerates up to this
            // point.
            this._gameStateResultHandled = true;

            yield return summaryLive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleShownCards(HandStateInfo handState)
        {
            if (handState.HandState != HandStates.ROOM_GAME_STATE_SHOWCARD) {
                yield break;
            }

            // A null result info or pot array makes the lifted comparison false, so no summary is
            // built and only the shown cards and hand end follow.
            if (!this._gameStateResultHandled && handState.StGameResultInfo?.StGamePotResultInfo?.Length > 0) {
                var summaryLive = new SummaryLive();

                foreach (var pot in handState.StGameResultInfo.StGamePotResultInfo) {
                    for (int seatNmb = 0; seatNmb < pot.StUserWiner.Length; seatNmb++) {
                        var userWinner = pot.StUserWiner[seatNmb];
                        var userPot = pot.LUserPots[seatNmb];
                        if (userPot > 0) {
                            summaryLive.AddPotWon(
                                this._liveDynamicHand.GetSeatNmb(userWinner.Nickname),
                                userPot);
                        }
                    }
                }

                if (handState.PlayerHandStateInfos?.Count > 0) {
                    foreach (var player in handState.PlayerHandStateInfos.Where(x => x.HasKnownCards)) {
                        summaryLive.AddPocketCards(
                            this._liveDynamicHand.GetSeatNmb(player.Nickname),
                            player.PoketCards);
                    }
                }

                yield return summaryLive;
            }

            // Each player with known cards gets a separate shown-cards action, even if the same
            // cards were already put into a summary above.
            foreach (var player in handState.PlayerHandStateInfos
                .Where(x => x.HasKnownCards)) {
                yield return new ShowedCardsLive {
                    SeatNmb = this._liveDynamicHand.GetSeatNmb(player.Nickname),
                    PoketCards = player.PoketCards
                };
            }

            // Every SHOWCARD message ends with a hand-end action, whether or not any cards were
            // shown.
            yield return new HandEndLive();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FillMissingRoles(StartHandLive initialState, HandStateInfo handState)
        {
            var updated = false;

            // Each role is filled only when the start state lacks it, so roles set earlier are
            // never overwritten.
            if (initialState.FindDealer() == null) {
                var dealerPlayer = handState.PlayerHandStateInfos.FirstOrDefault(x => x.IsDealer);
                if (dealerPlayer != null) {
                    initialState.GetPlayer(dealerPlayer.Nickname).IsDealer = true;
                    updated = true;
                }
            }

            if (initialState.FindBigBlind() == null) {
                var bbPlayer = handState.PlayerHandStateInfos
                    .FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_BIG_BLIND);
                if (bbPlayer != null) {
                    initialState.GetPlayer(bbPlayer.Nickname).PostedBigBlind = true;
                    updated = true;
                }
            }

            if (initialState.FindSmallBlind() == null) {
                var sbPlayer = handState.PlayerHandStateInfos
                    .FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_SMALL_BLIND);
                if (sbPlayer != null) {
                    initialState.GetPlayer(sbPlayer.Nickname).PostedSmallBlind = true;
                    updated = true;
                }
            }

            // When the hand has a straddle but no player holds the straddle role, the straddle
            // amount is cleared to 0. This still counts as an update.
            if (initialState.HasStraddle && initialState.FindStraddlePoster() == null) {
                var straddlePlayer = handState.PlayerHandStateInfos
                    .FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_STRADDLE);
                if (straddlePlayer != null) {
                    initialState.GetPlayer(straddlePlayer.Nickname).PostedStraddle = true;
                }
                else {
                    initialState.Straddle = 0d;
                }

                updated = true;
            }

            return updated;
        }
    }
}

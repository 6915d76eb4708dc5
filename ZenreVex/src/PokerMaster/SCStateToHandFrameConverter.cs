/*
 * Turns the sequence of room state messages for one poker hand into a series of hand snapshots.
 * The constructor builds a starting snapshot from the first message. Each later message goes
 * through HandleStateChange, which first refreshes straddle, position flags and hero on that
 * starting snapshot and then records the message. Setup-stage messages yield the starting snapshot
 * once it is complete; later messages yield a new frame cloned from the previous emitted frame and
 * updated with actions, stacks, board, winnings and cards. The recorded messages also decide when
 * hero and straddle stop changing, and they feed the check for players who appeared mid-hand.
 */
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Common;
using ZenreVex.Live;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public class SCStateToHandFrameConverter
    {
        /// <summary>
        /// Starting snapshot of the hand; despite its name it is the one built by the constructor
        /// and adjusted by UpdateInitialFrame, while emitted post-setup frames live in _frames.
        /// </summary>
        private readonly HandFrame _lastHandFrame = new HandFrame();
        /// <summary>
        /// Nicknames that IsAnyPayerJoined has already accepted as late joiners; they are ignored
        /// on every later call.
        /// </summary>
        private List<string> _joinedPlayers = new List<string>();
        private readonly List<HandFrame> _frames = new List<HandFrame>();
        /// <summary>
        /// Every message passed to HandleStateChange, in arrival order; read by UpdateHero,
        /// UpdateStraddle and IsAnyPayerJoined.
        /// </summary>
        private List<SCGameRoomStateChange> _sentScStates = new List<SCGameRoomStateChange>();

        /// <summary>
        /// Seeds the starting snapshot from the first message of the hand: table data, hero and one
        /// frame per seated player.
        /// </summary>
        public SCStateToHandFrameConverter(SCGameRoomStateChange scState)
        {
            // A message without a street is treated as preflop.
            _lastHandFrame.HandInfo = scState.ExtractHandInfo();
            _lastHandFrame.StreetFrame = new StreetFrame
            {
                Street = scState.HandStateInfo.Street?.ToStreets() ?? Streets.Preflop,
                Board = scState.HandStateInfo.Board,
                PlayerFramesSet = new PlayerFramesSet
                {
                    PlayerFrames = scState.HandStateInfo.PlayerHandStateInfosNotEmpty.Select(x => x.ExtractInitialPlayerFrame(scState)).ToList()
                }
            };
        }

        /// <summary>
        /// Messages belong to this hand only when their game number matches the one taken from the
        /// first message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameHand(SCGameRoomStateChange scState)
        {
            return scState.GameNumber == _lastHandFrame.HandInfo.GameNumber;
        }

        public HandFrame LastFrame
        {
            // Null until the first non-setup message has produced a frame, so callers fall back to
            // the starting snapshot.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _frames.Count > 0 ? _frames[_frames.Count - 1] : null; }
        }

        /// <summary>
        /// Only touches the starting snapshot; the result of MarkPositions is not used here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateInitialFrame(SCGameRoomStateChange scState)
        {
            UpdateStraddle(scState);
            MarkPositions(scState);
            UpdateHero(scState);
        }

        /// <summary>
        /// Setup-stage messages return the starting snapshot only once it is complete and null
        /// before that; they never add to _frames. Every other message appends and returns a new
        /// frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandFrame HandleStateChange(SCGameRoomStateChange scState)
        {
            // Runs before the message is recorded, so the hero and straddle freeze checks see only
            // earlier messages.
            UpdateInitialFrame(scState);
            _sentScStates.Add(scState);
            if (scState.HandStateInfo.HandState.IsInitialState())
            {
                return IsInitialFrameComplete() ? _lastHandFrame : null;
            }

            var handStateInfo = scState.HandStateInfo;
            var frame = new HandFrame();

            frame.HandInfo = _lastHandFrame.HandInfo;

            // The first non-initial state starts from the starting snapshot.
            frame.StreetFrame = (LastFrame ?? _lastHandFrame).StreetFrame.Clone();
            // Both showdown and finish count as completed, so more than one completed frame can be
            // produced.
            frame.IsCompleted = scState.HandStateInfo.HandState == HandStates.ShowDown 
                || scState.HandStateInfo.HandState == HandStates.Finish;

            // Without a street in the message, the frame keeps the street of the cloned frame,
            // which avoids a false street change.
            var handStreet = handStateInfo.Street.HasValue
                ? handStateInfo.Street.Value
                : frame.StreetFrame.Street.ToStreet();

            // On a new street each player's per-street action and bet are cleared before the
            // message's values are applied.
            if (frame.StreetFrame.Street != handStreet.ToStreets())
            {
                frame.PlayerFrames.ForEach(x =>
                {
                    x.LastActionOnStreet = new LiveActionType(null, false);
                    x.BetAmount = 0;
                });
            }

            frame.StreetFrame.Street = handStreet.ToStreets();
            frame.StreetFrame.Board = handStateInfo.Board;

            // Iterates a copy so that RemovePlayer can be called inside the loop.
            foreach (var playerFrame in frame.EnumeratePlayersAfterDealer.ToList())
            {
                var player = handStateInfo.FindPlayer(playerFrame.Player.Nickname);
                if (player != null)
                {
                    var newLastAction = PokerMasterExtensions.ExtractLiveActionType(player);
                    // After preflop a reported Raise is replaced by an action flagged as undefined
                    // between bet and raise.
                    if (frame.StreetFrame.Street != Streets.Preflop && newLastAction.ActionType == ActionTypes.Raise)
                    {
                        newLastAction = new LiveActionType {IsUndefinedAmongBetRaise = true};
                    }

                    // Players who already folded keep their frame unchanged, even if the message
                    // still lists them.
                    if (playerFrame.LastAction.IsFold)
                    {
                        continue;
                    }

                    playerFrame.LastActionOnStreet = newLastAction;
                    playerFrame.Stacksize = player.LRemainStacks;
                    playerFrame.BetAmount = player.BetAmount;

                    // LastAction keeps its previous value only when the street action is known and
                    // null; every other street action overwrites it.
                    if (!playerFrame.LastActionOnStreet.IsKnown || !playerFrame.LastActionOnStreet.IsNull)
                    {
                        playerFrame.LastAction = playerFrame.LastActionOnStreet;
                    }
                }
                else if ((playerFrame.Player.InitialStacksize - frame.HandInfo.Ante).IsLess(playerFrame.Stacksize))
                {
                    frame.RemovePlayer(playerFrame.Player);
                }
                else
                {
                    // The street action becomes Fold only if the player had not already folded
                    // earlier.
                    if (!(playerFrame.LastAction.IsKnown && playerFrame.LastAction.ActionType == ActionTypes.Fold))
                    {
                        playerFrame.LastActionOnStreet = new LiveActionType(ActionTypes.Fold);
                    }
                    playerFrame.LastAction = new LiveActionType(ActionTypes.Fold);
                }
            }

            if (scState.HandStateInfo.StGameResultInfo != null)
            {
                var uuidStack = new Dictionary<string, double>();
                var potResults = new List<GamePotResultInfo>();
                // Pot results are deduplicated with IsDuplicate. StUserWiner and LUserPots are
                // parallel arrays, and positive amounts are summed per nickname. For example, a
                // player winning 30 and 20 from two pots ends with PotWon 50.
                foreach (var potResultInfo in scState.HandStateInfo.StGameResultInfo.StGamePotResultInfo)
                {
                    if (potResults.Any(x => x.IsDuplicate(potResultInfo)))
                    {
                        continue;
                    }

                    potResults.Add(potResultInfo);
                    for (var index = 0; index < potResultInfo.StUserWiner.Length; index++)
                    {
                        var user = potResultInfo.StUserWiner[index];
                        var potWon = potResultInfo.LUserPots[index];
                        if (potWon > 0)
                        {
                            var winPlayerFrame = frame.GetPlayerFrame(user.Nickname);
                            uuidStack.AddOrIncrement(winPlayerFrame.Player.Nickname, potWon);
                        }
                    }
                }

                foreach (var pair in uuidStack.Where(x => x.Value > 0))
                {
                    frame.GetPlayerFrame(pair.Key).PotWon = pair.Value;
                }
            }

            // Cards are set only when the message shows them for that player, so earlier known
            // cards are not cleared by an empty value.
            foreach (var playerFrame in frame.PlayerFrames)
            {
                var handPlayerInfo = handStateInfo.FindPlayer(playerFrame.Player.Nickname);

                if (handPlayerInfo != null && !string.IsNullOrWhiteSpace(handPlayerInfo.PoketCards))
                {
                    playerFrame.PocketCards = handPlayerInfo.PoketCards.TryParsePocketCards();
                }
            }

            _frames.Add(frame);
            return frame;
        }

        /// <summary>
        /// Clears the hero when the message no longer contains one. This applies only until a
        /// RoundStart or GameRoomChange message has been recorded; after that the hero flag is
        /// frozen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHero(SCGameRoomStateChange scState)
        {
            if (scState.HandStateInfo.FindHero(scState.Uuid) == null
                && _lastHandFrame.HandInfo.HasHero
                && !_sentScStates.Any(x => x.HandStateInfo.HandState == HandStates.RoundStart || x.HandStateInfo.HandState == HandStates.GameRoomChange))
            {
                _lastHandFrame.HandInfo.HasHero = false;
                _lastHandFrame.HandInfo.Heroname = null;
            }
        }

        /// <summary>
        /// Applies the same freeze as UpdateHero. Before it takes effect, a switch from straddle to
        /// no straddle sets the amount to 0, and the reverse takes the table's straddle amount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStraddle(SCGameRoomStateChange scState)
        {
            var hasStraddle = scState.HandStateInfo.HasStraddle;
            if (hasStraddle != _lastHandFrame.HandInfo.HasStraddle && !_sentScStates.Any(x => x.HandStateInfo.HandState == HandStates.RoundStart || x.HandStateInfo.HandState == HandStates.GameRoomChange))
            {
                if (_lastHandFrame.HandInfo.HasStraddle && !hasStraddle)
                {
                    _lastHandFrame.HandInfo.Straddle = 0;
                }
                else if (!_lastHandFrame.HandInfo.HasStraddle && hasStraddle)
                {
                    _lastHandFrame.HandInfo.Straddle = scState.HandStateInfo.TableInfo.Straddle;
                }
            }
        }

        /// <summary>
        /// Sets dealer, big blind, small blind and, when present, straddle flags on the starting
        /// snapshot. Flags are only ever set, never cleared. It returns false if any expected role
        /// is missing from the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MarkPositions(SCGameRoomStateChange scState)
        {
            bool correct = true;

            var dealerPlayerInfo = scState.HandStateInfo.PlayerHandStateInfos.FirstOrDefault(x => x.IsDealer);
            if (dealerPlayerInfo == null)
            {
                correct = false;
            }
            else
            {
                _lastHandFrame.GetPlayerFrame(dealerPlayerInfo.Nickname).Player.IsDealer = true;
            }

            var bbPlayerInfo = scState.FindBigBlindPlayer();
            if (bbPlayerInfo != null)
            {
                _lastHandFrame.GetPlayerFrame(bbPlayerInfo.Nickname).Player.PostedBigBlind = true;
            }
            else
            {
                correct = false;
            }

            var sbPlayerInfo = scState.FindSmallBlindPlayer();
            if (sbPlayerInfo != null)
            {
                _lastHandFrame.GetPlayerFrame(sbPlayerInfo.Nickname).Player.PostedSmallBlind = true;
            }
            else
            {
                correct = false;
            }

            if (scState.HandStateInfo.HasStraddle)
            {
                var straddlePlayer = scState.FindStraddlePlayer();

                if (straddlePlayer != null)
                {
                    _lastHandFrame.GetPlayerFrame(straddlePlayer.Nickname).Player.PostedStraddle = true;
                }
                else
                {
                    correct = false;
                }
            }

            return correct;
        }

        /// <summary>
        /// Complete means a dealer, both blinds, a straddler when the hand has a straddle, and a
        /// player set. With antes, every player must also have paid the ante.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsInitialFrameComplete()
        {
            if (_lastHandFrame.Dealer == null
                || !_lastHandFrame.PlayerFrames.Any(x => x.Player.PostedBigBlind)
                || !_lastHandFrame.PlayerFrames.Any(x => x.Player.PostedSmallBlind))
            {
                return false;
            }

            if (_lastHandFrame.HandInfo.HasStraddle && !_lastHandFrame.PlayerFrames.Any(x => x.Player.PostedStraddle))
            {
                return false;
            }

            if (_lastHandFrame.StreetFrame?.PlayerFramesSet == null) return false;

            if (!_lastHandFrame.HandInfo.HasAnte) return true;

            return _lastHandFrame.PlayerFrames.All(HasPostedAnte);
        }

        /// <summary>
        /// Looks for occupied seats whose nickname is not in the starting snapshot. It returns true
        /// at once when there is no earlier message or the same seat index was empty in the last
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAnyPayerJoined(SCGameRoomStateChange scState)
        {
            var players = scState.HandStateInfo.PlayerHandStateInfosNotEmpty
                .Where(IsNewPlayer)
                .ToList();

            if (players.Count==0) return false;
            
            foreach (var player in players.ToList())
            {
                if (_joinedPlayers.Contains(player.Nickname))
                {
                    players.Remove(player);
                }
                else
                {
                    var lastScState = _sentScStates.LastOrDefault();
                    if (lastScState == null)
                    {
                        return true;
                    }

                    var playerIndex = scState.HandStateInfo.PlayerHandStateInfos.IndexOf(player);
                    var prevPlayer = lastScState.HandStateInfo.PlayerHandStateInfos.ElementAt(playerIndex);
                    if (prevPlayer == null)
                    {
                        return true;
                    }

                    // A newcomer is accepted silently and remembered if the seat had acted, anyone
                    // had acted in the last message, or any recorded message is past the stages
                    // before investments. Only unaccepted newcomers make the result true.
                    if (prevPlayer.LastAction.HasValue
                        || lastScState.HandStateInfo.PlayerHandStateInfosNotEmpty.Any(x => x.LastAction.HasValue)
                        || _sentScStates.Any(x => !x.HandStateInfo.HandState.PreceedsAnyInvestments()))
                    {
                        players.Remove(player);
                        _joinedPlayers.Add(player.Nickname);
                    }
                }
            }

            return players.Count > 0;
        }

        /// <summary>
        /// For example, initial stack 200 and ante 2 mean any stack of 198 or less counts as having
        /// paid the ante.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasPostedAnte(PlayerFrame playerFrame)
        {
            return playerFrame.Stacksize.IsLessOrEqual(playerFrame.Player.InitialStacksize - _lastHandFrame.HandInfo.Ante);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNewPlayer(PMPlayerHandStateInfo x)
        {
            return !_lastHandFrame.PlayerFrames.Any(y => y.Player.Nickname == x.Nickname);
        }
    }
}

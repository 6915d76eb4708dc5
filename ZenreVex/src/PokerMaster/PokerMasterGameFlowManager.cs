/*
 * Turns a stream of room state-change messages into live hand states and finished-hand results.
 * HandleSCState records each message under its game number and uuid, and checks whether the table
 * has moved to a new game number; if so, it emits the previous hand as completed. It then converts
 * the message into a hand frame through a per-game converter and feeds that frame into a per-game
 * HandStateLive. Converters, hand states and recorded messages share the same key and are dropped
 * together by RemoveFromCache once a hand ends. All dictionary access goes through one lock
 * object.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Live;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterGameFlowManager
    {
        private readonly Dictionary<GameFlowKey, SCStateToHandFrameConverter> _scStateToHandFrameConverters = new();
        private readonly Dictionary<GameFlowKey, HandStateLive> _currentHandStates = new();
        private readonly Dictionary<GameFlowKey, List<SCGameRoomStateChange>> _processedScStatesPerGame = new();
        /// <summary>
        /// Maps a table id and uuid to the game key last seen for that table, so that a change of
        /// game number can be detected.
        /// </summary>
        private readonly Dictionary<InitialPacketKey, GameFlowKey> _gameKeyPerInitialRoomInfo = new();
        private readonly object _gameFlowManagerLock = new object();

        public class HandleSCStateResult
        {
            public ZenreVex.ParseAndProcess.Hand Hand;
            public bool IsHandCompleted;
            public HandStateLive HandState;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates it, and the lock stays
        /// held until that enumeration finishes or is disposed. It can yield up to two results: the
        /// previous hand closed out, then the current hand.
        /// </summary>
        public IEnumerable<HandleSCStateResult> HandleSCState(SCGameRoomStateChange scState)
        {
            lock (_gameFlowManagerLock)
            {
                // The message is stored before any conversion, so GetProcessedMessages includes it
                // even when no hand frame comes out.
                _processedScStatesPerGame.AddOrAddToList(GameFlowKey.FromSCState(scState), scState);

                var currGameKey = _gameKeyPerInitialRoomInfo.GetValue(InitialPacketKey.FromSCState(scState));

                var prevGameUuid = currGameKey;
                // A default key (game number 0, uuid 0) means no earlier game is known. For
                // example, if the table was last at game 10 and this message is for game 11, the
                // hand of game 10 is closed and emitted.
                if (prevGameUuid.Equals(default(GameFlowKey)) == false && prevGameUuid.gameNumber != scState.GameNumber)
                {
                    // then complete prev hand
                    var prevHandState = _currentHandStates.GetValue(prevGameUuid);
                    // The caches are cleared before the result is yielded, so the returned
                    // previous hand state is no longer reachable from this manager.
                    RemoveFromCache(prevGameUuid.gameNumber);
                    if (prevHandState != null)
                    {
                        prevHandState.IsHandCompleted = true;
                        yield return new HandleSCStateResult
                        {
                            Hand = Hand.FromHandStateLive(prevHandState),
                            IsHandCompleted = prevHandState.IsHandCompleted,
                            HandState = prevHandState
                        };
                    }
                }

                ((IDictionary<InitialPacketKey, GameFlowKey>)_gameKeyPerInitialRoomInfo).AddOrSet(InitialPacketKey.FromSCState(scState), GameFlowKey.FromSCState(scState));

                var handFrame = GetConverter(scState).HandleStateChange(scState);
                if (handFrame == null)
                    yield break;

                // A showdown or settle state marks the frame as the end of the hand.
                if (scState.HandStateInfo.HandState == HandStates.GAME_STATE_SHOWDOWN || scState.HandStateInfo.HandState == HandStates.GAME_STATE_SETTLE)
                    handFrame.IsCompleted = true;

                // выоснение текущего гейм стейта
                var handState = GetHandState(handFrame, scState.Uuid);
                // No hand state means nothing is emitted for this message.
                if (handState == null)
                    yield break;

                // Action types are filled in from the state as it was before this frame is
                // applied.
                PokerMasterHandFrameActionHelper.FillActionTypes(handFrame, handState);
                handState.HandleHandFrame(handFrame);

                // After completion, a later message with the same game number starts with a fresh
                // converter and hand state.
                if (handFrame.IsCompleted || handState.IsHandCompleted)
                    RemoveFromCache(handFrame.HandInfo.GameNumber);

                yield return new HandleSCStateResult
                {
                    Hand = Hand.FromHandStateLive(handState),
                    IsHandCompleted = handState.IsHandCompleted,
                    HandState = handState
                };
            }
        }

        /// <summary>
        /// Returns the converter for the message's game key, creating it on the first message.
        /// </summary>
        private SCStateToHandFrameConverter GetConverter(SCGameRoomStateChange scState)
        {
            // getting converted SC pokerMaster state to hand frame
            SCStateToHandFrameConverter converter;
            lock (_gameFlowManagerLock)
            {
                var gameKey = GameFlowKey.FromSCState(scState);
                if (_scStateToHandFrameConverters.TryGetValue(gameKey, out converter) == false)
                    _scStateToHandFrameConverters.Add(gameKey, converter = new SCStateToHandFrameConverter(scState));
                else
                {
                    if (converter.IsAnyPayerJoined(scState))
                    {
                        // этот кусок кода на случай долгого ожидания последнего state перед следующей руккой
                        // если какой-то данных в SCStateToHandFrameConverter на последней руке (до возникновения того долгого ожидания)
                        // накопилось, то при следующей руке он будет влиять на текущую
                        // чтоб этого не происходило, то сбрасываем SCStateToHandFrameConverter
                        _scStateToHandFrameConverters[gameKey] = converter = new SCStateToHandFrameConverter(scState);
                    }
                }
            }

            return converter;
        }

        /// <summary>
        /// Works the same way as GetConverter, but for hand states, using the frame's game number
        /// and the given uuid as the key.
        /// </summary>
        private HandStateLive GetHandState(HandFrame handFrame, long handUuid)
        {
            HandStateLive handState;
            lock (_gameFlowManagerLock)
            {
                var currGameKey = new GameFlowKey
                {
                    gameNumber = handFrame.HandInfo.GameNumber,
                    handUUID = handUuid
                };
                if (_currentHandStates.TryGetValue(currGameKey, out handState) == false)
                    _currentHandStates.Add(currGameKey, handState = HandStateLive.FromInitialHandFrame(handFrame, LogSessions.PokerMaster));
                else
                {
                    if (handState.IsAnyPlayerJoined(handFrame))
                    {
                        // этот кусок кода на случай долгого ожидания последнего state перед следующей руккой
                        // если какой-то данных в текущем hand на последней руке (до возникновения того долгого ожидания)
                        // накопилось, то при следующей руке он будет влиять на текущую
                        // чтоб этого не происходило, то сбрасываем hand
                        _currentHandStates[currGameKey] = handState = HandStateLive.FromInitialHandFrame(handFrame, LogSessions.PokerMaster);
                    }
                }
            }

            return handState;
        }

        /// <summary>
        /// Struct equality compares both fields, so a key with the same game number but a different
        /// uuid is a separate entry.
        /// </summary>
        private struct GameFlowKey
        {
            public long gameNumber;
            public long handUUID;

            public static GameFlowKey FromSCState(SCGameRoomStateChange scState)
            {
                return new GameFlowKey()
                {
                    gameNumber = scState.GameNumber,
                    handUUID = scState.Uuid
                };
            }
        }

        /// <summary>
        /// Identifies a table by its id together with the uuid.
        /// </summary>
        private struct InitialPacketKey
        {
            public long tableId;
            public long handUUID;

            public static InitialPacketKey FromSCState(SCGameRoomStateChange scState)
            {
                return new InitialPacketKey()
                {
                    tableId = scState.HandStateInfo.TableInfo.TableId,
                    handUUID = scState.Uuid
                };
            }
        }

        /// <summary>
        /// Returns the list stored by HandleSCState for the message's game key. The caller receives
        /// the live list, not a copy.
        /// </summary>
        public List<SCGameRoomStateChange> GetProcessedMessages(SCGameRoomStateChange scState)
        {
            lock (_gameFlowManagerLock)
            {
                return _processedScStatesPerGame.GetValue(GameFlowKey.FromSCState(scState));
            }
        }

        /// <summary>
        /// Removes every entry with this game number, for any uuid, from three caches. The
        /// table-to-game mapping is kept.
        /// </summary>
        public void RemoveFromCache(long gameNumber)
        {
            lock (_gameFlowManagerLock)
            {
                _scStateToHandFrameConverters.RemoveAll(x => x.Key.gameNumber == gameNumber);
                _processedScStatesPerGame.RemoveAll(x => x.Key.gameNumber == gameNumber);
                _currentHandStates.RemoveAll(x => x.Key.gameNumber == gameNumber);
            }
        }
    }
}

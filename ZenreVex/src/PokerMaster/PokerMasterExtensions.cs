/*
 * Turns a PokerMaster game-room state-change packet into HandInfo, PlayerFrame and PlayerInfo
 * records. ExtractHandInfo builds the hand header from the packet's table info and marks a hero
 * when FindHero matches the packet's Uuid. For each player, ExtractInitialPlayerFrame joins
 * ExtractInitialPlayerInfo, ExtractLiveActionType and the player's current bet and remaining
 * stack. Every value comes from the one packet passed in.
 */
using System;
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Live;
using ZenreVex.Poker;

namespace ZenreVex.PokerMaster
{
    public static class PokerMasterExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo ExtractHandInfo(this SCGameRoomStateChange scState)
        {
            var heroUUid = scState.Uuid;
            var handStateInfo = scState.HandStateInfo;
            // StartDate is the local clock at extraction, not a time read from the packet.
            // Straddle is taken as twice the big blind, so a big blind of 2 gives 4.
            var handInfo = new HandInfo
            {
                Room = Rooms.PokerMaster,
                Ante = handStateInfo.TableInfo.Ante,
                BBAmount = handStateInfo.TableInfo.BigBlind,
                SBAmount = handStateInfo.TableInfo.SmallBlind,
                Currency = Currencies.Yuan,
                StartDate = DateTime.Now,
                GameNumber = handStateInfo.FullGameNumber,
                IsOmaha = handStateInfo.TableInfo.GameType.IsOmaha(),
                IsTourney = handStateInfo.TableInfo.GameType.IsTourney(),
                TableSize = handStateInfo.TableInfo.TableSize,
                TableName = handStateInfo.TableInfo.TableId.ToString(),
                Straddle = handStateInfo.HasStraddle ? handStateInfo.TableInfo.BigBlind * 2 : 0
            };

            var pmHero = handStateInfo.FindHero(heroUUid);

            // When no hero is found, HasHero and Heroname keep their defaults.
            if (pmHero != null)
            {
                handInfo.HasHero = true;
                handInfo.Heroname = pmHero.Nickname;
            }
            return handInfo;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerFrame ExtractInitialPlayerFrame(this PMPlayerHandStateInfo scState, SCGameRoomStateChange SCGameRoomStateChange)
        {
            // LastAction and LastActionOnStreet are both computed from the player's current game
            // state, so they always hold the same value. Stacksize is the remaining stack, not the
            // starting one.
            return new PlayerFrame
            {
                Player = ExtractInitialPlayerInfo(scState, SCGameRoomStateChange),
                BetAmount = scState.BetAmount,
                LastAction = ExtractLiveActionType(scState),
                LastActionOnStreet = ExtractLiveActionType(scState),
                Stacksize = scState.LRemainStacks
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LiveActionType ExtractLiveActionType(this PMPlayerHandStateInfo scPlayerState)
        {
            var gameState = scPlayerState.GameState;
            switch (gameState)
            {
                case UserGameStates.STATE_WAIT:
                case UserGameStates.STATE_PLAY:
                case UserGameStates.STATE_CHIP:
                case UserGameStates.STATE_FINISH:
                {
                    // If ToAction gives null, the null-conditional call leaves actionType null as
                    // well.
                    var pokerMasterAction = gameState.ToAction();
                    var actionType = pokerMasterAction?.ToActionTypes();
                    return new LiveActionType(actionType, false);
                }
                // These states produce a LiveActionType with no action type.
                case UserGameStates.STATE_LEAVE:
                case UserGameStates.STATE_OFFLINE:
                case UserGameStates.STATE_PLAY_VOICE:
                case UserGameStates.STATE_POPCARD:
                    return new LiveActionType(null, false);
                // Any other state yields the default LiveActionType rather than a constructed one.
                default:
                    return default(LiveActionType);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo ExtractInitialPlayerInfo(this PMPlayerHandStateInfo scState, SCGameRoomStateChange SCGameRoomStateChange)
        {
            // Nickname is filled from SShowID, not a nickname field. The posted flags come from
            // the player's role in the hand.
            var playerInfo = new PlayerInfo
            {
                SeatNmb = scState.SeatNmb, InitialStacksize = scState.LRemainStacks, IsDealer = scState.IsDealer, Nickname = $"{scState.UserInfo.SShowID}", IsHero = scState.IsHero(SCGameRoomStateChange.Uuid), PostedBigBlind = scState.EGameRoles == UserGameRoles.BIG_BLIND, PostedSmallBlind = scState.EGameRoles == UserGameRoles.SMALL_BLIND, PostedStraddle = scState.EGameRoles == UserGameRoles.GAND
            };
            // In the three listed hand states the reported stack is used as is. In any other
            // state, the ante and current bet are added back: remaining 100, ante 1 and bet 4 give
            // an initial stack of 105.
            var handState = SCGameRoomStateChange.HandStateInfo.HandState;
            switch (handState)
            {
                case GameStates.STATE_GAME_DELACAT:
                case GameStates.STATE_GAMS_READY:
                case GameStates.STATE_GAMEING:
                    return playerInfo;
            }
            playerInfo.InitialStacksize += SCGameRoomStateChange.HandStateInfo.TableInfo.Ante + scState.BetAmount;
            return playerInfo;
        }
    }
}

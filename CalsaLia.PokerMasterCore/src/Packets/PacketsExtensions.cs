using System;
using System.Linq;
using JalriVo;

namespace CalsaLia.PokerMasterCore.Packets
{
    public static class PacketsExtensions
    {
        /// <summary>
        /// Builds the start of a live hand from a room-state message: the table, stakes and one
        /// seat per non-empty player entry with its dealer and blind flags. Hero flags are left
        /// unset. The straddle amount counts only when the hand has one.
        /// </summary>
        public static StartHandLive ToStartHandLive(this HandStateInfo handStateInfo, long uuid)
        {
            if (handStateInfo == null)
                throw new ArgumentNullException(nameof(handStateInfo));

            var tableInfo = handStateInfo.TableInfo;

            return new StartHandLive
            {
                Date = DateTime.Now,
                GameNumber = handStateInfo.FullGameNumber,
                TableName = tableInfo.TableId.ToString(),
                TableSize = tableInfo.TableSize,
                Currency = Currency.CNY,
                SBAmount = tableInfo.SmallBlind,
                BBAmount = tableInfo.BigBlind,
                Ante = tableInfo.Ante,
                Straddle = handStateInfo.HasStraddle ? tableInfo.Straddle : 0,
                IsOmaha = tableInfo.GameType.IsOmaha(),
                IsTourney = tableInfo.GameType.IsTourney(),
                Seats = handStateInfo.PlayerHandStateInfosNotEmpty
                    .Select(x => new PlayerSeatInfoLive
                    {
                        SeatNmb = x.SeatNmb,
                        Nickname = x.Nickname,
                        Stacksize = x.LRemainStacks,
                        IsDealer = x.IsDealer,
                        PostedSmallBlind = x.EGameRoles == UserGameRoles.USER_GAME_ROLE_SMALL_BLIND,
                        PostedBigBlind = x.EGameRoles == UserGameRoles.USER_GAME_ROLE_BIG_BLIND,
                        PostedStraddle = x.EGameRoles == UserGameRoles.USER_GAME_ROLE_STRADDLE
                    })
                    .ToList()
            };
        }

        public static PMPlayerHandStateInfo FindBigBlindPlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerWithRole(UserGameRoles.USER_GAME_ROLE_BIG_BLIND);
        }

        public static PMPlayerHandStateInfo FindSmallBlindPlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerWithRole(UserGameRoles.USER_GAME_ROLE_SMALL_BLIND);
        }

        public static PMPlayerHandStateInfo FindStraddlePlayer(this SCGameRoomStateChange stateChange)
        {
            return stateChange.FindPlayerWithRole(UserGameRoles.USER_GAME_ROLE_STRADDLE);
        }

        private static PMPlayerHandStateInfo FindPlayerWithRole(this SCGameRoomStateChange stateChange, UserGameRoles role)
        {
            return stateChange.HandStateInfo.PlayerHandStateInfos.FirstOrDefault(x => x.EGameRoles == role);
        }

        /// <summary>
        /// The states that set a hand up, before any betting action.
        /// </summary>
        public static bool IsInitialState(this HandStates handState)
        {
            return handState.PreceedsAnyInvestments() || handState == HandStates.GameRoomChange;
        }

        /// <summary>
        /// The states before any chips (antes, blinds, bets) are paid.
        /// </summary>
        public static bool PreceedsAnyInvestments(this HandStates handState)
        {
            switch (handState)
            {
                case HandStates.ROOM_GAME_STATE_GameStart:
                case HandStates.STATE_GAME_DELACAT:
                case HandStates.ROOM_GAME_STATE_GameWait:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The action a player state tells of: a call or a fold; null for the others.
        /// </summary>
        public static ActionType? ToAction(this UserGameStates userGameState)
        {
            switch (userGameState)
            {
                case UserGameStates.STATE_CHIP:
                    return ActionType.Call;
                case UserGameStates.STATE_FINISH:
                    return ActionType.Fold;
                default:
                    return null;
            }
        }

        public static bool IsOmaha(this PMGameTypes gameType)
        {
            return gameType == PMGameTypes.Omaha || gameType == PMGameTypes.OmahaTourney;
        }

        public static bool IsTourney(this PMGameTypes gameType)
        {
            return gameType == PMGameTypes.HoldemTourney || gameType == PMGameTypes.OmahaTourney;
        }
    }
}

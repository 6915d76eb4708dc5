// Stand-in for the PokerMaster server (a host): the messages it sends one account during one hand.
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;

namespace PokerMasterTraffic
{
    /// <summary>
    /// One scripted hand at table 77, blinds 1/2, as the account "hero" (Uuid 5003) receives it:
    /// seat 1 alice (button), seat 2 bob (small blind), seat 3 hero (big blind), 200 each.
    /// Preflop alice raises to 6, bob folds, hero calls; flop AhKd2c hero checks, alice bets 10,
    /// hero calls; turn 7s hero bets 20, alice calls; river 9h hero checks, alice bets 30, hero
    /// calls; hero shows AsKs and wins the pot of 133 against alice's QcQd.
    /// </summary>
    public static class ScriptedHand
    {
        public const long HeroUuid = 5003;
        public const long GameNumber = 1001;
        public const long TableId = 77;

        private static readonly string[] Names = { "alice", "bob", "hero" };

        private const UserGameStates W = UserGameStates.STATE_WAIT, P = UserGameStates.STATE_PLAY, C = UserGameStates.STATE_CHIP,
            F = UserGameStates.STATE_FINISH, A = UserGameStates.STATE_ACT;

        public static SCLogin Login() => new SCLogin { Uuid = HeroUuid, SShowID = "hero", Key = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray() };

        public static List<SCGameRoomStateChange> Messages(bool isTourney)
        {
            var messages = new List<SCGameRoomStateChange>
            {
                Message(HandStates.ROOM_GAME_STATE_GameStart, null, null, false, (200, 0, W), (200, 0, W), (200, 0, W)),
                Message(HandStates.ROOM_GAME_STATE_GameWait, null, null, true, (200, 0, P), (200, 0, P), (200, 0, P)),
                Message(HandStates.RoundStart, Street.Preflop, null, true, (200, 0, P), (199, 1, P), (198, 2, P)),
                Message(HandStates.RoundStart, Street.Preflop, null, true, (194, 6, A), (199, 1, P), (198, 2, P)),
                Message(HandStates.RoundStart, Street.Preflop, null, true, (194, 6, A), (199, 1, F), (198, 2, P)),
                Message(HandStates.RoundStart, Street.Preflop, null, true, (194, 6, A), (199, 1, F), (194, 6, C)),
                Message(HandStates.RoundStart, Street.Flop, "AhKd2c", true, (194, 0, P), (199, 0, F), (194, 0, P)),
                Message(HandStates.RoundStart, Street.Flop, "AhKd2c", true, (194, 0, P), (199, 0, F), (194, 0, A)),
                Message(HandStates.RoundStart, Street.Flop, "AhKd2c", true, (184, 10, A), (199, 0, F), (194, 0, A)),
                Message(HandStates.RoundStart, Street.Flop, "AhKd2c", true, (184, 10, A), (199, 0, F), (184, 10, C)),
                Message(HandStates.RoundStart, Street.Turn, "AhKd2c7s", true, (184, 0, P), (199, 0, F), (184, 0, P)),
                Message(HandStates.RoundStart, Street.Turn, "AhKd2c7s", true, (184, 0, P), (199, 0, F), (164, 20, A)),
                Message(HandStates.RoundStart, Street.Turn, "AhKd2c7s", true, (164, 20, C), (199, 0, F), (164, 20, A)),
                Message(HandStates.RoundStart, Street.River, "AhKd2c7s9h", true, (164, 0, P), (199, 0, F), (164, 0, P)),
                Message(HandStates.RoundStart, Street.River, "AhKd2c7s9h", true, (164, 0, P), (199, 0, F), (164, 0, A)),
                Message(HandStates.RoundStart, Street.River, "AhKd2c7s9h", true, (134, 30, A), (199, 0, F), (164, 0, A)),
                Message(HandStates.RoundStart, Street.River, "AhKd2c7s9h", true, (134, 30, A), (199, 0, F), (134, 30, C)),
                Message(HandStates.ROOM_GAME_STATE_SHOWCARD, Street.River, "AhKd2c7s9h", true, (134, 0, A), (199, 0, F), (267, 0, A))
            };

            var showdown = messages.Last().HandStateInfo;
            showdown.PlayerHandStateInfos[0].PoketCards = "QcQd";
            showdown.PlayerHandStateInfos[2].PoketCards = "AsKs";
            showdown.StGameResultInfo = new GameResultInfo
            {
                StGamePotResultInfo = new[] { new GamePotResultInfo { StUserWiner = new[] { showdown.PlayerHandStateInfos[2].UserInfo }, LUserPots = new long[] { 133 } } }
            };
            messages.ForEach(x => x.HandStateInfo.TableInfo.GameType = isTourney ? PMGameTypes.HoldemTourney : PMGameTypes.Holdem);
            return messages;
        }

        private static SCGameRoomStateChange Message(HandStates state, Street? street, string board, bool withRoles, params (long stack, double bet, UserGameStates state)[] players)
        {
            return new SCGameRoomStateChange
            {
                Uuid = HeroUuid,
                HandStateInfo = new HandStateInfo
                {
                    FullGameNumber = GameNumber, HandState = state, Street = street, Board = board,
                    TableInfo = new TableInfo { TableId = TableId, TableSize = 6, SmallBlind = 1, BigBlind = 2 },
                    PlayerHandStateInfos = players.Select((x, i) => new PMPlayerHandStateInfo
                    {
                        UserInfo = new UserInfo { Uuid = 5001 + i, SShowID = Names[i] },
                        SeatNmb = i + 1,
                        IsDealer = withRoles && i == 0,
                        EGameRoles = !withRoles ? UserGameRoles.USER_GAME_ROLE_NONE : i == 1 ? UserGameRoles.SMALL_BLIND : i == 2 ? UserGameRoles.BIG_BLIND : UserGameRoles.USER_GAME_ROLE_NONE,
                        LRemainStacks = x.stack,
                        BetAmount = x.bet,
                        GameState = x.state
                    }).ToList()
                }
            };
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using Xunit;

namespace CalsaLia.Tests
{
    public class PokerMasterCoreTests
    {
        private const long Uuid = 900;

        /// <summary>
        /// Uuid is 100 plus the id's length, so "a", "bb" and "ccc" get the distinct ids 101, 102
        /// and 103.
        /// </summary>
        private static UserInfo User(string id) => new UserInfo { Uuid = 100 + id.Length, SShowID = id };

        // Players "a" (seat 1), "bb" (seat 2), "ccc" (seat 4); empty seat 3.
        private static SCGameRoomStateChange Message(HandStates state, bool roles = false, string cards = null, GameResultInfo result = null)
        {
            // Only "a" is ever dealer and only "ccc" holds pocket cards. Without roles every
            // player is USER_GAME_ROLE_NONE and nobody deals.
            PMPlayerHandStateInfo Player(string id, int seat, UserGameRoles role) => new PMPlayerHandStateInfo
            {
                UserInfo = User(id), SeatNmb = seat, LRemainStacks = 1000,
                IsDealer = roles && id == "a", EGameRoles = roles ? role : UserGameRoles.USER_GAME_ROLE_NONE,
                PoketCards = id == "ccc" ? cards : null
            };

            // Every message carries the same Uuid that the hero name is registered under.
            return new SCGameRoomStateChange
            {
                Uuid = Uuid,
                HandStateInfo = new HandStateInfo
                {
                    FullGameNumber = 55, HandState = state, StGameResultInfo = result,
                    TableInfo = new TableInfo { TableId = 3, TableSize = 6, SmallBlind = 1, BigBlind = 2, Ante = 0.5 },
                    PlayerHandStateInfos = new List<PMPlayerHandStateInfo>
                    {
                        Player("a", 1, UserGameRoles.USER_GAME_ROLE_NONE),
                        Player("bb", 2, UserGameRoles.USER_GAME_ROLE_SMALL_BLIND),
                        new PMPlayerHandStateInfo { UserInfo = new UserInfo(), SeatNmb = 3 },
                        Player("ccc", 4, UserGameRoles.USER_GAME_ROLE_BIG_BLIND)
                    }
                }
            };
        }

        /// <summary>
        /// "ccc" takes 30 of the first pot, where "a" is listed with a 0 share, and all 12 of the
        /// second pot: 30 + 12 = 42.
        /// </summary>
        private static GameResultInfo Pots() => new GameResultInfo
        {
            StGamePotResultInfo = new[]
            {
                new GamePotResultInfo { StUserWiner = new[] { User("ccc"), User("a") }, LUserPots = new long[] { 30, 0 } },
                new GamePotResultInfo { StUserWiner = new[] { User("ccc") }, LUserPots = new long[] { 12 } }
            }
        };

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConvertsWholeHand(bool withResultMessage)
        {
            var session = new PokerMasterSessionService();
            session.SetHeroname(Uuid, "bb");
            var messages = new List<SCGameRoomStateChange>
            {
                Message(HandStates.ROOM_GAME_STATE_GameStart),
                Message(HandStates.ROOM_GAME_STATE_GameWait, roles: true),
                Message(HandStates.ROOM_GAME_STATE_GameWait, roles: true),
                Message(HandStates.ROOM_GAME_STATE_SHOWCARD, roles: true, cards: "AhKh", result: Pots())
            };
            if (withResultMessage)
                messages.Insert(3, Message(HandStates.ROOM_GAME_STATE_Result, roles: true, cards: "AhKh", result: Pots()));

            var actions = PMHandLiveActionConverter.Convert(messages, session);

            // The expected actions are the same whether or not a Result message comes before
            // SHOWCARD.
            Assert.Equal(new[] { typeof(StartHandLive), typeof(StartHandLive), typeof(SummaryLive), typeof(ShowedCardsLive), typeof(HandEndLive) },
                actions.Select(x => x.GetType()));

            // The second start comes from a message with roles set, so it carries the dealer and
            // the blinds.
            var start = (StartHandLive)actions[1];
            start.Verify();
            // Seat 3 has an empty UserInfo and is left out of the seats.
            Assert.Equal(new[] { 1, 2, 4 }, start.Seats.Select(x => x.SeatNmb));
            // Dealer "a" is on seat 1, small blind "bb" on 2 and big blind "ccc" on 4, skipping
            // the empty seat 3.
            Assert.Equal(new[] { 1, 2, 4 }, new[] { start.GetDealerSeatNmb(), start.GetSmallBlind().SeatNmb, start.GetBigBlindSeatNmb() });
            Assert.Equal(0.5, start.Ante);
            Assert.Equal("bb", start.Hero.Nickname);

            var summary = (SummaryLive)actions[2];
            // "a" shares the first pot with 0 chips and gets no summary entry.
            var winner = Assert.Single(summary.SummaryPlayerInfos);
            Assert.Equal(4, winner.SeatNmb);
            Assert.Equal(42, winner.PotWon);
            Assert.Equal("AhKh", winner.ShownCards);

            var shown = (ShowedCardsLive)actions[3];
            Assert.Equal(4, shown.SeatNmb);
            Assert.Equal("AhKh", shown.PoketCards);
        }

        [Fact]
        public void IgnoresRepeatedGameStart()
        {
            var converter = new PMHandLiveActionConverter(null);
            var first = converter.HandleStateChange(Message(HandStates.ROOM_GAME_STATE_GameStart)).ToList();
            var again = converter.HandleStateChange(Message(HandStates.ROOM_GAME_STATE_GameStart, roles: true)).ToList();

            Assert.Single(first);
            Assert.Empty(again);
            // The second GameStart carries roles but leaves the initial state as it was. With a
            // null session there is no hero.
            Assert.Null(converter.InitialState.FindDealer());
            Assert.False(converter.InitialState.HasHero);
            // Both messages count as processed, although the second produced no action.
            Assert.Equal(2, converter.GetProcessedMessages().Count);
        }
    }
}

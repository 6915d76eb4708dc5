using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the dynamic hand of one table from the messages of a poker client's helper: StartHand
    /// gives the seats, stacks, positions and blinds (the table window's title gives the table's name
    /// and game), then each Action and Deal extends the hand. Every call returns a new, unprocessed
    /// Hand of all the messages of the game so far.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly TableTitleDataHelper _tableTitleDataHelper;
        private readonly VerifyTableTitle _verifyTableTitle;
        private readonly object _sync = new object();

        private StartHandMessageData _startHand;
        private string _title;
        private TableTitleData _titleData;
        private readonly List<IDynamicMessageData> _messages = new List<IDynamicMessageData>();

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            TableTitleDataHelper tableTitleDataHelper, VerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;
        }

        public Hand GetHand(DynamicMessagesSequence sequence)
        {
            lock (_sync)
            {
                foreach (var message in sequence.Messages)
                    Add(message);

                var hand = Build();
                hand.DynamicMessage = sequence;
                hand.IsStartupDynamicHand = sequence.IsStarupMessage;
                return hand;
            }
        }

        private void Add(IDynamicMessageData message)
        {
            if (message is StartHandMessageData startHand)
            {
                var title = _tableTitleDataHelper.GetTitle(startHand.TableHwnd);
                if (!_verifyTableTitle.IsTableTitle(title))
                    throw new InvalidDataException($"Window {startHand.TableHwnd} titled \"{title}\" is not a table of {_room}");

                _startHand = startHand;
                _title = title;
                _titleData = _tableTitleDataHelper.GetData(title);
                _messages.Clear();
                return;
            }

            if (_startHand == null || message.GameNumber != _startHand.GameNumber)
                throw new InvalidOperationException($"\"{message}\" came without the StartHand of hand #{message.GameNumber}");
            _messages.Add(message);
        }

        private Hand Build()
        {
            var sh = _startHand;
            var hand = new Hand
            {
                Room = _room,
                SideSoftware = _sideSoftware,
                GameNumber = sh.GameNumber,
                DatePlayed = DateTime.Now,
                TableHwnd = sh.TableHwnd,
                TableTitle = _title,
                TableName = _titleData.TableName,
                TableSize = sh.TableSize,
                SBAmount = sh.SBAmount,
                BBAmount = sh.BBAmount,
                Ante = sh.Ante,
                Currency = _titleData.Currency,
                IsTourney = _titleData.IsTourney,
                IsZoom = _titleData.IsZoom,
                IsOmaha = _titleData.IsOmaha,
                IsLimit = _titleData.IsLimit,
                IsPotLimit = _titleData.IsPotLimit,
                IsDynamic = true,
                IsPartial = true
            };
            if (hand.IsTourney)
                hand.TournamentInfo = new HandTournamentInfo { BuyIn = _titleData.BuyIn, Currency = hand.Currency };

            hand.Heroname = sh.Heroname ?? _heronameProvider.GetHeroname(_room, sh.Players.Select(x => x.Nickname).ToList());
            hand.Players = sh.Players.Select(x => new PlayerInHand(hand)
            {
                SeatNmb = x.SeatNmb,
                Nickname = x.Nickname,
                InitialStacksize = x.InitialStacksize,
                Position = x.Position,
                IsSittingOut = x.IsSittingOut,
                IsHero = x.Nickname == hand.Heroname,
                PostedSmallBlindFirst = !x.IsSittingOut && x.Position == Positions.SB,
                PostedBigBlindFirst = !x.IsSittingOut && x.Position == Positions.BB
            }).ToList();
            hand.ButtonSeatNmb = hand.Players.FirstOrDefault(x => !x.IsSittingOut && x.Position == Positions.BTN)?.SeatNmb ?? 0;
            hand.RemoveSitoutedPlayers();

            var street = new StreetData { Street = Streets.Preflop };
            hand.StreetDatas = new List<StreetData> { street };
            foreach (var message in _messages)
            {
                if (message is DealMessageData deal)
                {
                    street = new StreetData { Street = deal.Street, StreetBoardCards = deal.NewBoardCards.Count > 0 ? deal.NewBoardCards.ToList() : null };
                    hand.StreetDatas.Add(street);
                }
                else if (message is ActionMessageData action)
                {
                    street.Actions.Add(new ActionInHand
                    {
                        Nickname = action.Nickname,
                        Type = action.ActionType,
                        Street = street.Street,
                        Amount = action.BetAmount
                    });
                }
            }

            return hand;
        }
    }
}

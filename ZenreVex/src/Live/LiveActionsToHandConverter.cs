/*
 * Turns a recorded sequence of live poker events into a Hand. It checks the input, seeds a preflop
 * street, then walks the events in order: deal events open a new street, betting actions attach to
 * the street currently open, and shown or summary cards set players' pocket cards. The finished
 * hand is then processed with a reg helper from Workflow.
 */
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;
using JalriVo.LiveActions;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker.Cards;

namespace ZenreVex.Live
{
    public class LiveActionsToHandConverter : ILiveHandActionsConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand Convert(LiveHandActions liveHandActions)
        {
            if (liveHandActions == null)
            {
                throw new ArgumentNullException(nameof(liveHandActions));
            }

            liveHandActions.Verify();

            StreetData currentStreetAction = null;

            Hand hand = Hand.FromStartHandLive(liveHandActions.StartHandLive);
            
            // The preflop street is created before the loop because preflop betting has no deal
            // event ahead of it; without it the first action would find no current street.
            currentStreetAction = new StreetData() { Street = Streets.Preflop };
            hand.StreetDatas = new List<StreetData> { currentStreetAction };

            foreach (ILiveAction action in liveHandActions.Actions)
            {
                if (action is DealLive dealLive)
                {
                    // Each deal starts a new street, and every later action attaches to it, so the
                    // order of Actions decides which street an action lands on.
                    currentStreetAction = new StreetData()
                    {
                        Street = dealLive.Street.ToStreets(),
                        StreetBoardCards = dealLive.StreetCards.ReadCards()
                    };
                    hand.StreetDatas.Add(currentStreetAction);
                }
                else if (action is JalriVo.ActionLive actionLive)
                {
                    if (!actionLive.Type.HasValue)
                    {
                        throw new InvalidOperationException("Action should have type defined");
                    }
                    // A missing amount becomes 0, and the nickname is looked up by seat number in
                    // the start-of-hand data.
                    currentStreetAction.Actions.Add(new ActionInHand
                    {
                        Type = actionLive.Type.Value.ToActionTypes(),
                        Amount = actionLive.Amount ?? 0,
                        Nickname = liveHandActions.StartHandLive.GetNickname(actionLive.SeatNmb),
                        Street = currentStreetAction.Street
                    });
                }
                else if (action is ShowedCardsLive showedCardsLive)
                {
                    // Each shown-cards event or summary entry for a seat replaces that player's
                    // pocket cards, so the last one in the sequence wins.
                    hand.GetPlayer(showedCardsLive.SeatNmb).PocketCards = showedCardsLive.PoketCards.TryParsePocketCards();
                }
                else if (action is SummaryLive summaryLive) // fill in some known cards
                {
                    foreach (var player in summaryLive.SummaryPlayerInfos)
                    {
                        PlayerInHand playerInHand = hand.GetPlayer(player.SeatNmb);
                        // Summary players with no shown cards keep whatever cards they already
                        // have.
                        if (player.ShownCards != null)
                        {
                            playerInHand.PocketCards = player.ShownCards.TryParsePocketCards();
                        }
                    }
                }
            }

            // Processing runs only after every street is filled; RegHelper_EveryoneFish is used
            // when Workflow returns null.
            hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
            return hand;
        }
    }
}

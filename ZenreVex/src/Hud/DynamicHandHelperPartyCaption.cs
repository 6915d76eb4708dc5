/*
 * Turns a raw dynamic hand message into a Hand for the HUD. It reads and strips a hex
 * window-handle line, an optional SITOUT bitmask line and an optional #Game line, then passes the
 * rest to the hand parser. Hands with no first-posted big or small blind are dropped. Kept hands
 * get a hero name, sit-out handling, and a flag on the first sighting of each game number. One
 * lock serializes every call so the shared set of seen game numbers stays consistent, and any
 * exception is logged and turns into null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        private readonly IHeronameProvider heronameProvider;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Game numbers already returned once, added as expirable entries, used to tell the first
        /// sighting of a hand from later updates.
        /// </summary>
        private ExpirableHashSet<long> _dynamicHands = new ExpirableHashSet<long>();
        private IRegHelper regHelper;

        public DynamicHandHelperPartyCaption(IHeronameProvider heronameProvider, IRegHelper regHelper)
        {
            this.heronameProvider = heronameProvider;
            this.regHelper = regHelper;
        }

        public Hand OnReceived([NotNull] [InstantHandle] string msg)
        {
            lock (syncRoot)
            {
                try
                {
                    LogSessions.Hud.LogString("PP Dynamic", msg);
                    Hand hand;

                    string sitOutInfo = null;
                    IntPtr tableHwnd = default(IntPtr);

                    // Messages without a "Dealt to " line are ignored.
                    if (!msg.Contains("Dealt to "))
                        return null;

                    // The HANDLE value is read as hex, so "1A2B" gives handle 6699; the header
                    // line is then cut off so the following checks see the next line.
                    tableHwnd = new IntPtr(long.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n"), NumberStyles.HexNumber));
                    msg = msg.FromFirstToEnd("\r\n");

                    sitOutInfo = null;
                    if (msg.StartsWith("SITOUT"))
                    {
                        sitOutInfo = msg.BetweenFirstAndNext("SITOUT=", "\r\n");
                        msg = msg.FromFirstToEnd("\r\n");
                    }

                    if (msg.StartsWith("#Game"))
                        msg = msg.FromFirstToEnd("\r\n");

                    hand = Hand.FromPartyPokerDynamicHhOrCatch(msg, regHelper, tableHwnd);

                    // Both blinds must have a first poster, otherwise the hand is dropped.
                    if (hand == null || !hand.Players.Any(x => x.PostedBigBlindFirst) ||
                        !hand.Players.Any(x => x.PostedSmallBlindFirst))
                        return null;

                    hand.IsDynamic = true;
                    hand.TableHwnd = tableHwnd;
                    // A hand with no actions yet counts as being in its initial state.
                    hand.IsInInitialState = !hand.GetAllActions().Any();

                    if (hand.Heroname == null)
                        hand.Heroname = heronameProvider.GetHeroname(hand.Room, hand.Players.Select(x => x.Nickname).ToList());

                    if (sitOutInfo != null)
                    {
                        // Each set bit marks a seat by zero-based index, so "5" (binary 101)
                        // affects seats 1 and 3.
                        int sit = int.Parse(sitOutInfo, NumberStyles.HexNumber);
                        for (int i = 0; i < hand.TableSize; i++)
                        {
                            if (sit.GetBits(1, i) <= 0)
                                continue;

                            // Tournament players stay in the hand and are only flagged; in other
                            // games a seat with no action on any street is removed.
                            if (hand.IsTourney)
                            {
                                PlayerInHand sittingOutPlayer =
                                    hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);

                                if (sittingOutPlayer != null)
                                    sittingOutPlayer.IsSittingOut = true;
                            }
                            else
                            {
                                PlayerInHand player = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);

                                if (player != null && !hand.StreetDatas.Any(x => x.Actions.Any(y => y.Nickname == player.Nickname)))
                                    hand.Players.Remove(player);
                            }
                        }
                    }

                    hand.SideSoftware = SideSoftware.PartyCaption;

                    // Only the first message carrying a given game number is marked as the startup
                    // hand.
                    if (!_dynamicHands.Contains(hand.GameNumber))
                    {
                        hand.IsStartupDynamicHand = true;
                        _dynamicHands.AddExpirable(hand.GameNumber);
                    }

                    return hand;
                }
                catch (Exception e)
                {
                    LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, e, level: Gurock.SmartInspect.Level.Error);
                }

                return null;
            }
        }

        [NotNull]
        public string GetHandDynamicId([NotNull] string msg)
        {
            // The id is the first element that GetStrokes returns for the message.
            return msg.GetStrokes()[0];
        }
    }
}

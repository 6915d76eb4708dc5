/*
 * Rebuilds each seated player's stack, current bet, last action and known cards by replaying a
 * parsed hand. FromHand first creates one frame per player who is not sitting out and applies
 * antes, blinds and straddles to it. It then walks every street's actions in order, using the
 * nickname lookup to find the frame each action changes. Clone gives an independent frame list,
 * and RemovePlayer drops frames by player identity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class PlayerFramesSet
    {
        /// <summary>
        /// Frames keep the order of hand.Players, minus sitting-out players.
        /// </summary>
        public List<PlayerFrame> PlayerFrames = new List<PlayerFrame>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(int seatNmb)
        {
            // Returns null when no frame has that seat; if seats repeat, the first frame wins.
            return PlayerFrames.FirstOrDefault(x => x.Player.SeatNmb == seatNmb);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(string nickname)
        {
            return PlayerFrames.FirstOrDefault(x => x.Player.Nickname == nickname);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerFramesSet FromHand(Hand hand)
        {
            var set = new PlayerFramesSet();
            foreach (var player in hand.Players.Where(x => !x.IsSittingOut))
            {   
                var frame = new PlayerFrame
                    {
                        Player = PlayerInfo.FromPlayerInHand(player),
                        PocketCards = player.IsHero ? player.PocketCards : null,
                        Stacksize = player.InitialStacksize
                    };
                set.PlayerFrames.Add(frame);
                
                // The ante leaves the stack but is not counted in BetAmount, and the stack is
                // clamped at zero: stack 3 with ante 5 gives 0.
                if (hand.HasAnte)
                    frame.Stacksize = System.Math.Max(0, frame.Stacksize - hand.Ante);

                if (player.PostedBigBlindFirst || player.PostedBigBlindOutOfQueue)
                {
                    // A short stack posts what it has: stack 60 with BB 100 gives bet 60 and stack
                    // 0.
                    double amount = System.Math.Min(hand.BBAmount, frame.Stacksize);
                    frame.BetAmount = amount;
                    frame.Stacksize -= amount;
                }

                if (player.PostedSmallBlindFirst)
                {
                    double amount = System.Math.Min(hand.SBAmount, frame.Stacksize);
                    // This assignment replaces any bet set by an earlier blind rather than adding
                    // to it.
                    frame.BetAmount = amount;
                    frame.Stacksize -= amount;
                }

                if (player.PostedSmallBlindOutOfQueue)
                    frame.Stacksize -= System.Math.Min(hand.SBAmount, frame.Stacksize);

                if (player.PostedStraddle)
                {
                    double amount = System.Math.Min(hand.Straddle, frame.Stacksize);
                    frame.BetAmount = amount;
                    frame.Stacksize -= amount;
                }
                
                // Complete hands also carry returned bets, showdown winnings and every player's
                // pocket cards.
                if (!hand.IsPartial)
                {
                    frame.ReturnedBet = player.ReturnedBet;
                    frame.PotWon = player.PotWonAtSd;
                    frame.PocketCards = player.PocketCards;
                }
            }

            foreach (var streetData in hand.StreetDatas)
            {   
                // Preflop keeps blinds and straddles as opening bets, while later streets start
                // each bet and street action from scratch.
                if (streetData.Street != Streets.Preflop)
                    set.PlayerFrames.ForEach(x =>
                    {
                        x.BetAmount = 0;
                        x.LastActionOnStreet = new LiveActionType(null);
                    });
                
                foreach (var action in streetData.Actions)
                {
                    PlayerFrame playerFrame;
                    
                    playerFrame = set.FindPlayerFrame(action.Nickname);
                    playerFrame.LastAction = new LiveActionType(action.Type);
                    playerFrame.LastActionOnStreet = new LiveActionType(action.Type);
                    // Each action moves its investment from stack to bet: stack 500 and bet 100,
                    // then a raise investing 200, gives stack 300 and bet 300.
                    playerFrame.Stacksize -= action.AmountInvestedByAction;
                    playerFrame.BetAmount += action.AmountInvestedByAction;
                }
            }

            return set;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFramesSet Clone()
        {
            // The copy holds its own list, so adding or removing frames there leaves this set
            // untouched.
            return new PlayerFramesSet {PlayerFrames = PlayerFrames.ToList(x => x.Clone())};
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayer(PlayerInfo player)
        {
            // Removes every frame matching by IsSame, which may be none.
            PlayerFrames.RemoveAll(x => x.Player.IsSame(player));
        }
    }
}

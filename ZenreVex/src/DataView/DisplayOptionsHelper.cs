/*
 * Decides whether a set of HUD display options applies to a player, using the hand, the player,
 * the optional hero and per-game stat data. HitsOnHandStart rejects options that name filters to
 * hit, then runs HitsInitialOptions, then the players-left range.
 * HitsInitialOptionsBasedOnPreviousHand runs similar checks against the player's and hero's
 * estimated next-hand position and stack, turned into BB and M figures with the current hand's
 * amounts. HitsDynamicOptions checks in-hand state such as other filters hit, street and preflop
 * actions, and both initial checks call the HitsOpportunities extension. Every method is a chain
 * of early returns in which the first failed condition gives false.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using System.Linq;
using System;
using System.Data;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Eleven position flags together; a HerosPosition equal to this is treated as no hero
        /// position restriction, so the hero position check can be skipped when there is no active
        /// hero.
        /// </summary>
        private const Positions AnyHeroPosition = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // Option sets that depend on other filters' ids are rejected here; HitsDynamicOptions
            // is the method that tests FiltersToHit against the ids a player has hit.
            if (displayOptions.FiltersToHit.Count != 0)
                return false;

            if (HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId))
            {
                if (displayOptions.CanHitOnHandStart())
                {
                    // Reached only when the initial options pass and CanHitOnHandStart is true;
                    // e.g. a range of 2 to 6 with 7 players left gives false.
                    return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);
                }
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.IsIgnored) return false;
            if (!displayOptions.InitialPlayersRange.Contains((double)hand.ActivePlayersCount)) return false;
            if (!displayOptions.BBRange.Contains(hand.BBAmount)) return false;
            // Applies only when the range is narrowed from zero-to-infinity: the player must then
            // be first to act, and its effective initial stack, in BB or in M as
            // IsEffStackOnFirstActionInBB picks, must lie in the range.
            if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf && (!player.IsFirstToActInHand || !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))) return false;
            // Position is a flags value, so the AND is zero when the player's position is not
            // selected; e.g. options BTN|CO with a player on SB gives zero and fails.
            if ((displayOptions.Position & player.Position) <= 0) return false;

            // Each straddle flag has an opposite; setting both of a pair makes every hand or
            // player fail.
            if (displayOptions.PlayerPostedStraddle && !player.PostedStraddle) return false;
            if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle) return false;
            if (displayOptions.HeroPostedStraddle && (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero)) return false;
            if (displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero) return false;
            if (displayOptions.HandHasStraddle && !hand.HasStraddle) return false;
            if (displayOptions.HandHasNotStraddle && hand.HasStraddle) return false;

            // The hero position check runs when a hero is present and not sitting out, or when
            // HerosPosition is narrowed; in that case a null hero, or a hero outside
            // HerosPosition, fails.
            if ((hero != null && hero.IsSittingOut == false || displayOptions.HerosPosition != AnyHeroPosition)
                && (hero == null || (displayOptions.HerosPosition & hero.Position) <= 0)) return false;

            // These stack ranges test figures already computed on PlayerInHand, unlike the
            // next-hand method, which derives them.
            if (!displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM)) return false;
            if (!displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB)) return false;
            if (!displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM)) return false;
            if (!displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB)) return false;
            if (!displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB)) return false;
            if (!displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM)) return false;
            if (!displayOptions.HandsRange.Contains(playerHandsCount)) return false;

            // Both position-to-hero options fail when there is no hero; position is judged with
            // the active player count and whether the hand has a straddle.
            if (displayOptions.IsInPositionToHero)
                if (hero == null || !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
                    return false;
            if (displayOptions.IsOutOfPositionToHero)
            {
                if (hero == null)
                    return false;
                if (player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
                    return false;
            }

            if (displayOptions.IsReg && playerIsFish) return false;
            if (displayOptions.IsFish && !playerIsFish) return false;
            // With a hero, this fails only when the hero's BB stack is outside the range; without
            // one, it fails only when the range is narrowed from zero-to-infinity.
            if ((hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB)) && (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf)) return false;
            // The same rule as above for the hero's stack in M, written as an if and else.
            if (hero == null)
            {
                if (!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf)
                    return false;
            }
            else if (!displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM)) return false;

            // ActsLastPreflop takes the player first for the in-position check and the hero first
            // for the out-of-position check.
            if (displayOptions.IsInPositionToHeroPreflop && (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, player, hero))) return false;
            if (displayOptions.IsOutOfPositionToHeroPreflop)
            {
                if (hero == null) return false;
                if (!StraddleHelper.ActsLastPreflop(hand.HasStraddle, hero, player)) return false;
            }

            if (displayOptions.IsZoom && hand.IsZoom == false)
                return false;

            if (displayOptions.IsPacific && hand.Room != Rooms.Pacific) return false;
            if (!displayOptions.Ante.Contains(hand.Ante)) return false;

            // Uses the opportunities count for the options' own filter id, or the context id when
            // the options have none.
            if (displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId) == false)
                return false;

            // The effective stack versus the hero is the smaller initial stack; e.g. player 40 BB
            // and hero 25 BB tests 25. A missing hero fails only when the range is narrowed.
            if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB)))) return false;
            if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM)))) return false;
            if (!displayOptions.Chipsum.Contains(hand.Chipsum)) return false;

            // A null room list or PokerGame places no restriction on the hand.
            if (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)) return false;
            if (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)) return false;
            if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific) return false;
            if (displayOptions.PokerGame != null && displayOptions.PokerGame != hand.PokerGame) return false;

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // Estimated-position variant: options that cannot hit at hand start, or that depend on
            // other filters, are rejected first.
            if (!displayOptions.CanHitOnHandStart()) return false;
            if (displayOptions.IsIgnored) return false;
            if (displayOptions.FiltersToHit.Count != 0) return false;
            if (!displayOptions.InitialPlayersRange.Contains((double)hand.ActivePlayersCount)) return false;
            if (!displayOptions.BBRange.Contains(hand.BBAmount)) return false;

            // Uses the player's estimated position in the next hand instead of its current
            // position.
            if ((displayOptions.Position & player.EstimatedPositionInNextHand) <= 0)
                return false;

            // Unlike HitsInitialOptions, no sitting-out test: any present hero must be inside
            // HerosPosition.
            if ((hero != null || displayOptions.HerosPosition != AnyHeroPosition)
                && (hero == null || (displayOptions.HerosPosition & hero.EstimatedPositionInNextHand) <= 0)) return false;

            // Stack figures come from dividing the estimated next-hand stack by this hand's M or
            // BB amount and passing the result through RoundDeviation; e.g. 1500 chips with a 50
            // BB amount gives 30 before rounding.
            if (!displayOptions.InitialStacksizeInMRange.Contains((player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())) return false;
            if (!displayOptions.InitialStacksizeInBBRange.Contains((player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())) return false;
            if (!displayOptions.EffInitialStacksizeInBBRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation())) return false;
            if (!displayOptions.EffInitialStacksizeInMRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation())) return false;
            if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount).RoundDeviation()))) return false;
            if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M).RoundDeviation()))) return false;

            // The same hero stack rule as in HitsInitialOptions, nested: it fails only when the
            // range is narrowed and the hero is missing or outside it.
            if (hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains((hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()))
                if (!displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf)
                    return false;

            if (hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains((hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()))
                if (!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf)
                    return false;

            if (!displayOptions.HandsRange.Contains(handsCount)) return false;

            // Position to hero uses both estimated positions and the estimated active player
            // count, but the current hand's straddle flag.
            if (displayOptions.IsInPositionToHero)
                if (hero == null || !player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle))
                    return false;
            if (displayOptions.IsOutOfPositionToHero)
            {
                if (hero == null) return false;
                if (player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)) return false;
            }

            if (displayOptions.IsReg && playerIsFish) return false;
            if (displayOptions.IsFish && !playerIsFish) return false;

            // Preflop position here compares the order of the estimated position values rather
            // than calling StraddleHelper: in position needs the player's value below the hero's,
            // out of position needs it above. Equal values fail both.
            if (displayOptions.IsInPositionToHeroPreflop && (hero == null || player.EstimatedPositionInNextHand >= hero.EstimatedPositionInNextHand)) return false;
            if (displayOptions.IsOutOfPositionToHeroPreflop)
            {
                if (hero == null) return false;
                if (player.EstimatedPositionInNextHand <= hero.EstimatedPositionInNextHand) return false;
            }

            if (displayOptions.IsZoom && hand.IsZoom == false)
                return false;

            if (displayOptions.IsPacific && hand.Room != Rooms.Pacific) return false;
            if (!displayOptions.Ante.Contains(hand.Ante)) return false;
            if (displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId) == false)
                return false;
            if (!displayOptions.Chipsum.Contains(hand.Chipsum)) return false;
            if (displayOptions.IncludingRooms != null && displayOptions.IncludingRooms.Contains(hand.Room) == false) return false;
            if (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room) == true) return false;
            if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific) return false;

            // This check reads the player's current first-to-act flag and effective stacks, not
            // estimated next-hand figures.
            if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf && (!player.IsFirstToActInHand || !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))) return false;

            if (displayOptions.PlayerPostedStraddle && !player.PostedStraddle) return false;
            if (displayOptions.HeroPostedStraddle && (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero)) return false;
            if (displayOptions.HandHasStraddle && !hand.HasStraddle) return false;
            if (displayOptions.HandHasNotStraddle && hand.HasStraddle) return false;
            if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle) return false;
            if (displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero) return false;

            if (displayOptions.PokerGame != null && displayOptions.PokerGame != hand.PokerGame) return false;

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
        {
            // Null options place no restriction and pass; ignored options, or no dynamic data,
            // fail.
            if (options == null) return true;
            if (options.IsIgnored || data == null) return false;
            
            // In OR mode at least one listed id must be among the player's hit filter ids,
            // otherwise all must be; e.g. filters {3,7} with hit {7} pass in OR mode and fail in
            // AND mode.
            if (options.FiltersToHit.Count > 0)
            {
                if (options.IsIncludingFiltersOR)
                {
                    if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
                else
                {
                    if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
            }

            // In OR mode any hit excluded id rejects, otherwise only all of them together do; e.g.
            // excluding {3,7} with hit {7} rejects in OR mode and passes in AND mode.
            if (options.ExcludingFilters.Count > 0)
            {
                if (options.IsExcludingFiltersOR)
                {
                    if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
                else
                {
                    if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                        return false;
                }
            }

            // A folded player is hidden when either these options or the global HUD setting asks
            // for it.
            if (options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded)
                if (data.IsFolded) return false;

            if (options.IsPlayerDid3bet && !data.Did3betPreflop) return false;

            if (options.IsPlayerDidCall3bet)
                if (!data.Called3betPreflop) return false;

            if (options.IsPlayerDidCallOpenRaise)
                if (!data.CalledOpenRaisePreflop) return false;

            if (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop) return false;

            if (options.IsHuOnFlop && !data.IsHeadsUpOnFlop) return false;

            // Each street can be switched off on its own; a current street other than these four
            // is not filtered here.
            if (!options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop) return false;
            if (!options.ShowOnFlop && data.CurrentStreet == Streets.Flop) return false;
            if (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn) return false;
            if (!options.ShowOnRiver && data.CurrentStreet == Streets.River) return false;

            // A 2-to-10 range counts as unrestricted and accepts any players-left count, even one
            // outside it.
            if (!options.PlayersLeftRange.Contains((double)data.PlayersLeftCount) && !options.PlayersLeftRange.IsFrom2To10) return false;

            // When the range is narrowed, a null BB figure fails; otherwise the BB or M figure is
            // tested as IsEffStackOnFirstActionInBB picks.
            if (!options.EffStackOnFirstActionRange.IsZeroToInf
                && (data.EffStackOnFirstActionInBB == null || !options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value))) return false;

            // The last check: its range result is returned directly, since nothing follows it.
            if (!options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
            {
                if (data.EffStackOnFirstActionAmongVpipedInBB == null)
                    return false;

                return options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB
                    ? data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value);
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // With no filter id on the options and none from the context there is nothing to
            // count, so the check passes.
            if (displayOptions.OpportuniesFilterId == 0)
                if (contextFilterId == 0)
                    return true;

            // An unrestricted opportunities range passes without reading any stat data.
            if (displayOptions.Opportunities.IsZeroToInf)
                return true;

            // Missing stat data counts as zero opportunities; e.g. a 0-to-5 range passes and a
            // 10-to-infinity range fails.
            if (gameTypeStatData == null)
                return displayOptions.Opportunities.Contains(0);

            // The options' own filter id takes precedence; e.g. an id of 0 with a context id of 12
            // reads the opportunities for 12.
            return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId));
        }
    }
}

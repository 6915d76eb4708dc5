/*
 * Accumulates one filtered statistic as case and opportunity counters, along with per-hero counts,
 * win and showdown counts, profit totals with a running mean and spread, and optional child
 * breakdowns: preflop and postflop diagrams, board groups, next actions and bet sizings. Update
 * folds in a single CheckFilterData result, while AddData merges another StatData. When this
 * object has no child of a kind yet, it takes a clone of the source's child. Child containers stay
 * null until a Get… helper creates them, and the StatValue properties turn pairs of counters into
 * ratios through StatValueHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using JetBrains.Annotations;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The ProtoMember numbers define the protobuf wire format, so changing or reusing one breaks
    /// reading data written with the old numbering.
    /// </summary>
    [ProtoContract]
    public class StatData
    {
        /// <summary>
        /// Counts checks whose HitCaseOpp.Case was true; Opportunities counts those with Opp true,
        /// and StatValue is Cases over Opportunities.
        /// </summary>
        [ProtoMember(1)]
        public int Cases;
        [ProtoMember(2)]
        public int Opportunities;

        /// <summary>
        /// Stays null until GetPreflopDiagramData, AddData or Clone fills it; readers must allow
        /// for null.
        /// </summary>
        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;
        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;

        /// <summary>
        /// Raised only for checks flagged IsVsHero; the same counts are also kept per hero id in
        /// StatVsHeroDatas.
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;
        [ProtoMember(6)]
        public int VsHeroOpps;


        /// <summary>
        /// Holds at most one entry per BoardGroupId, since both Update and AddData look up an
        /// existing entry before adding one.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;

        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        /// <summary>
        /// These three counters move only on case hits, so Cases is the denominator for the won and
        /// showdown ratios.
        /// </summary>
        [ProtoMember(10)]
        public int WonHandCases;
        [ProtoMember(11)]
        public int WentToSdCases;
        [ProtoMember(12)]
        public int WonHandAtSdCases;

        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Sum of ActionProfit over case hits that have a hit action; Average and Dispersion are
        /// the running mean and the standard deviation (the square root of the variance) of that
        /// profit.
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;
        [ProtoMember(15)]
        public float ActionProfitAverage;
        [ProtoMember(16)]
        public float ActionProfitDispersion;
        /// <summary>
        /// Summed for every case hit, including checks without a hit action, so it can differ from
        /// ActionProfit.
        /// </summary>
        [ProtoMember(17)]
        public float AmountWon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;[MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// One entry per HeroId, each holding that hero's own case and opportunity counts.
        /// </summary>
        [ProtoMember(18)]
        public List<StatVsHeroData> StatVsHeroDatas;

        #region increment
        /// <summary>
        /// Copies every counter and clones each child that is present; children that are null stay
        /// null in the copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Clone()
        {
            StatData data = new StatData
            {
                Cases = Cases,
                Opportunities = Opportunities,
                PreflopDiagramData = PreflopDiagramData?.Clone(),
                PostflopDiagramData = PostflopDiagramData?.Clone(),
                VsHeroCases = VsHeroCases,
                VsHeroOpps = VsHeroOpps,
                BoardStatDatas =  BoardStatDatas?.ToList(x => x.Clone( )),
                NextActionsStatDatas = NextActionsStatDatas?.Clone(),
                WonHandCases = WonHandCases,
                WentToSdCases = WentToSdCases,
                WonHandAtSdCases = WonHandAtSdCases,
                BetSizingDataSet = BetSizingDataSet?.Clone(),
                ActionProfit = ActionProfit,
                ActionProfitAverage = ActionProfitAverage,
                ActionProfitDispersion = ActionProfitDispersion,
                AmountWon = AmountWon,
                StatVsHeroDatas = StatVsHeroDatas?.ToList(x => x.Clone())
            };

            return data;
        }

        /// <summary>
        /// Merges another StatData into this one and returns this, so calls can be chained.
        /// Counters are summed, the profit mean and spread are pooled, and children are merged by
        /// key or cloned when this side has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData AddData(StatData statData)
        {
            ActionProfit += statData.ActionProfit;
            AmountWon += statData.AmountWon;

            // Guards the division below: when both sides have zero cases, the mean and spread are
            // left as they are.
            if (statData.Cases + Cases > 0)
            {
                // Case-weighted mean, for example 3 cases averaging 2 plus 1 case averaging 6
                // gives (2·3 + 6·1) / 4 = 3.
                float newProfitAverage = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * Cases)
                                         / (statData.Cases + Cases);

                // Must run before ActionProfitAverage is overwritten, because it needs this side's
                // old mean as well as the new one.
                ActionProfitDispersion = ComputeDispersionAfterInsert(ActionProfitDispersion, ActionProfitAverage, Cases,
                    statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases, newProfitAverage);
                ActionProfitAverage = newProfitAverage;
            }
            // Cases is raised only after the pooling above, which weights this side by its count
            // before the merge.
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;

            
            WonHandAtSdCases += statData.WonHandAtSdCases;

            // Per-hero merge: entries are matched by HeroId, an existing one is incremented, and
            // an unmatched one is added as a clone so the source's objects are never shared.
            if (statData.StatVsHeroDatas != null)
            {
                if (StatVsHeroDatas == null)
                {
                    StatVsHeroDatas = statData.StatVsHeroDatas.ToList(x => x.Clone());
                }
                else
                {
                    foreach (StatVsHeroData other in statData.StatVsHeroDatas)
                    {
                        StatVsHeroData existsVsHeroData = StatVsHeroDatas.FirstOrDefault(x => x.HeroId == other.HeroId);
                        if (existsVsHeroData != null)
                        {
                            existsVsHeroData.Increment(other);
                        }
                        else
                        {
                            StatVsHeroDatas.Add(other.Clone());
                        }
                    }
                }
            }

            // Each diagram is either merged in place or, when this side has none, cloned from the
            // source.
            if (statData.PreflopDiagramData != null)
            {
                if (this.PreflopDiagramData == null)
                {
                    this.PreflopDiagramData = statData.PreflopDiagramData.Clone();
                }
                else
                {
                    PreflopDiagramData.AddData(statData.PreflopDiagramData);
                }
            }

            if (statData.PostflopDiagramData != null)
            {
                if (this.PostflopDiagramData == null)
                {
                    this.PostflopDiagramData = statData.PostflopDiagramData.Clone();
                }
                else
                {
                    PostflopDiagramData.AddData(statData.PostflopDiagramData);
                }
            }

            // Board groups are matched by BoardGroupId with a linear search for each incoming
            // entry; unmatched ones are cloned in.
            if (statData.BoardStatDatas != null)
            {
                if (BoardStatDatas == null)
                {
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (BoardGroupStatData otherBoardStatData in statData.BoardStatDatas)
                    {
                        BoardGroupStatData boardStatData =
                            BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
                        if (boardStatData != null)
                        {
                            boardStatData.AddData(otherBoardStatData);
                        }
                        else
                        {
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        }
                    }
                }
            }

            // Same rule as the other children: merge when present, otherwise keep a clone.
            if (statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas != null)
                {
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
                }
                else
                {
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                }
            }

            if (statData.BetSizingDataSet != null)
            {
                if (this.BetSizingDataSet != null)
                {
                    this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
                }
                else
                {
                    this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
                }
            }

            return this;
        }

        /// <summary>
        /// Pooled standard deviation of two groups. n(σ²+μ²) is each group's sum of squares, and
        /// subtracting 2m·Σnμ and adding N·m² turns their total into Σ(x−m)², which is then divided
        /// by N and rooted. For example, groups {0} and {2} with m = 1 give sqrt((0+4−4+2)/2) = 1.
        /// The caller must ensure cases1 + cases2 &gt; 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float ComputeDispersionAfterInsert(double dispersion1, double average1, int cases1, double dispersion2, double average2, int cases2, double newAverage)
        {
            return (float) Math.Sqrt((1d / (cases1 + cases2)) * (Math.Pow(dispersion1, 2) * cases1 + Math.Pow(average1, 2) * cases1  +
                                                                 Math.Pow(dispersion2, 2) * cases2 + Math.Pow(average2, 2) * cases2 - 2d * newAverage * (cases1 * average1 +
                                                                        cases2 * average2) + (cases1 + cases2) * Math.Pow(newAverage, 2) ));
        }

        /// <summary>
        /// Adds only the seven integer counters, leaving profit values and all children untouched;
        /// the private bool overload further down raises Cases and Opportunities for a single
        /// check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }


        /// <summary>
        /// Records one check result. Nothing at all changes unless the check was an opportunity.
        /// Most breakdowns also need a hit action, whereas the win and showdown counters and the
        /// Cases and Opportunities counters are updated for every opportunity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Update(CheckFilterData checkData, bool insert = true, bool allowDuplicatesInDiagram = false)
        {
            if (!checkData.HitCaseOpp.Opp)
            {
                return this;
            }

            // Counted on any case hit, before and apart from the hit-action branch.
            if (checkData.HitCaseOpp.Case)
            {
                AmountWon += (float) checkData.AmountWon;
            }

            // Diagrams, board groups, next actions, bet sizings and vs-hero counts are all skipped
            // when no action was hit, while the counters at the end still run.
            if (checkData.HitedAction != null)
            {
                if (checkData.HitCaseOpp.Case)
                {
                    ActionProfit += (float) checkData.ActionProfit;

                    // Checks with an Unknown action type add to the profit sum but leave the mean
                    // and spread unchanged.
                    if (checkData.HitedAction.Type != ActionTypes.Unknown)
                    {
                        // Cases is raised only at the end of Update, so zero here means this is
                        // the first case; the mean starts from the profit total and the spread
                        // from zero.
                        if (Cases == 0)
                        {
                            ActionProfitAverage = ActionProfit;
                            ActionProfitDispersion = 0;
                        }
                        else
                        {
                            // Passes the case count from before this check; the out argument
                            // writes the new mean straight into ActionProfitAverage after the old
                            // mean has been read by value.
                            ActionProfitDispersion =
                                ComputeDispersionAfterIncrement(ActionProfitDispersion, Cases, checkData.ActionProfit,
                                    ActionProfitAverage, out ActionProfitAverage);
                        }
                    }
                }

                // Preflop hand diagrams are built only for Hold'em hands where the player's cards
                // are known and the hit action type is known.
                if (checkData.IsPreflopFilter && checkData.Hand.IsTexasHoldem && checkData.PlayerInHand.IsCardsKnown &&
                    checkData.HitedActionType != ActionTypes.Unknown)
                {
                    // A case is always recorded. A non-case opportunity is recorded only when
                    // LastHerosActionTypeInFilter has a value that differs from the hit action
                    // type and the filter's BuildSecondDiagram is set.
                    bool skipDiagram = !checkData.HitCaseOpp.Case &&
                                       (!checkData.LastHerosActionTypeInFilter.HasValue ||
                                        checkData.LastHerosActionTypeInFilter == checkData.HitedActionType ||
                                        !checkData.Filter.BuildSecondDiagram);

                    if (!skipDiagram)
                    {
                        // Picks sizing entries that were cases or whose option action type is
                        // Unknown or Call; the query is lazy and is enumerated by both Any and
                        // foreach.
                        IEnumerable<int> betSizingIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.Unknown || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);

                        // Adds the hand to the preflop diagram under one sizing id, flagging
                        // whether the hit action was a raise and whether the next villain action
                        // was a raise or bet.
                        Action<int> betSizingAction = id =>
                        {
                            PreflopDiagramDataMemoryLight diagram = GetPreflopDiagramData();

                            diagram.AddHand(checkData.PlayerInHand.PocketCardsHoldem, checkData.Hand.IdInDatabase, insert,
                                checkData.IsVsHero, checkData.Hand.DatePlayed.ToDateHash(),
                                checkData.HitedActionType == ActionTypes.Raise, id, checkData.ActionProfit,
                                checkData.NextVillainsActionType == ActionTypes.Raise ||
                                checkData.NextVillainsActionType == ActionTypes.Bet, checkData.HeroId, allowDuplicatesInDiagram);
                        };

                        // With no matching sizing the hand is still added once under id 0, so each
                        // recorded hand appears at least once.
                        if (!betSizingIds.Any())
                        {
                            betSizingAction.Invoke(0);
                        }
                        else
                        {
                            foreach (int id in betSizingIds)
                            {
                                betSizingAction.Invoke(id);
                            }
                        }
                    }
                }

                // Runs for every preflop check with a hit action, even when the diagram was
                // skipped or the game is not Hold'em, and creates the preflop diagram if it is
                // missing.
                if (checkData.IsPreflopFilter)
                {
                    // Raise counts include only spots where a raise was possible or was made, so
                    // spots with no raise option do not dilute the raise ratio.
                    if (checkData.HitedAction.IsRaisePossible ||
                        checkData.HitedAction.Type == ActionTypes.Raise)
                    {
                        GetPreflopDiagramData()
                            .IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                    }

                    GetPreflopDiagramData()
                        .IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
                }

                // Postflop diagrams need hit groups and a Hit result; unlike the preflop branch,
                // sizing ids here come only from entries that were cases.
                if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
                {
                    IEnumerable<int> betSizingIds = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);
                    Action<int> actionForSizing = id =>
                    {
                        PostflopDiagramDataMemoryLight diagram = GetPostflopDiagramData();
                        diagram.AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups,
                            insert, checkData.IsVsHero, checkData.HitedBoardGroups,
                            checkData.Hand.DatePlayed.ToDateHash(), id,
                            checkData.ActionProfit, checkData.NextVillainsActionType == ActionTypes.Raise ||
                                                    checkData.NextVillainsActionType == ActionTypes.Bet, checkData.HeroId,
                            allowDuplicatesInDiagram);
                    };

                    if (!betSizingIds.Any())
                    {
                        actionForSizing.Invoke(0);
                    }
                    else
                    {
                        foreach (int id in betSizingIds)
                        {
                            actionForSizing.Invoke(id);
                        }
                    }
                }

                // Every hit board group gets an entry, and its Opportunites is raised on every
                // pass because Update has already returned when Opp is false.
                if (checkData.HitedBoardGroups != null)
                {
                    foreach (ushort hitedBoardGroup in checkData.HitedBoardGroups)
                    {
                        BoardGroupStatData boardStatData =
                            GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);
                        boardStatData.Cases += (ushort) (checkData.HitCaseOpp.Case ? 1 : 0);
                        boardStatData.Opportunites += (ushort) (checkData.HitCaseOpp.Opp ? 1 : 0);

                        // Fetched before the checks below, so the next-action container is created
                        // even for opportunities that never increment it.
                        NextHerosActionsStatData nextActionData = boardStatData.GetNextHerosActionsStatData();

                        if (checkData.HitCaseOpp.Case)
                        {
                            boardStatData.ActionProfit += checkData.ActionProfit;
                        }

                        if (!checkData.NextHerosActionType.HasValue)
                        {
                            continue;
                        }

                        if (checkData.HitCaseOpp.Case)
                        {
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);

                            // Each analog type of the next action is also counted with the flag
                            // false, but Raise is counted only when
                            // NextHerosAction.IsRaisePossible.
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes()
                                .ForEach(x =>
                                {
                                    if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                    {
                                        nextActionData.Increment(x, false, true);
                                    }
                                });
                        }
                    }
                }

                // Stat-level next-action counts are taken only on case hits with a known action
                // type: the first argument true marks the hero's next action and false the
                // villain's.
                if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.Unknown)
                {
                    NextActionStatDataSet nextActionData = GetNextActionStatDatas();

                    if (checkData.NextHerosActionType.HasValue)
                    {
                        nextActionData.Increment(true, checkData.NextHerosActionType.Value, true, true);

                        checkData.NextHerosActionType.Value.GetAnalogActionTypes()
                            .ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                {
                                    nextActionData.Increment(true, x, false, true);
                                }
                            });
                    }

                    if (checkData.NextVillainsActionType.HasValue)
                    {
                        // After a raise or bet answered by a villain Check or Bet, the villain
                        // side records Fold with the flag true and Call and Raise with it false,
                        // instead of the villain's actual action.
                        if ((checkData.HitedAction.Type == ActionTypes.Raise ||
                             checkData.HitedAction.Type == ActionTypes.Bet) &&
                            (checkData.NextVillainsActionType == ActionTypes.Check ||
                             checkData.NextVillainsActionType == ActionTypes.Bet))
                        {
                            nextActionData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionData.Increment(false, ActionTypes.Call, false, true);
                            nextActionData.Increment(false, ActionTypes.Raise, false, true);
                        }
                        else
                        {
                            nextActionData.Increment(false, checkData.NextVillainsActionType.Value,
                                true, true);

                            checkData.NextVillainsActionType.Value.GetAnalogActionTypes()
                                .ForEach(x =>
                                {
                                    if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                                    {
                                        nextActionData.Increment(false, x, false, true);
                                    }
                                });
                        }
                    }
                    else if (!(checkData.HitedAction.Type == ActionTypes.Call &&
                               checkData.HitedAction.IsAlmostAllin))
                    {
                        // With no next villain action, the same Fold, Call and Raise pattern is
                        // recorded, except after a hit Call that IsAlmostAllin, where nothing is
                        // recorded for the villain.
                        nextActionData.Increment(false, ActionTypes.Fold, true, true);
                        nextActionData.Increment(false, ActionTypes.Call, false, true);
                        nextActionData.Increment(false, ActionTypes.Raise, false, true);
                    }
                }

                // Every sizing entry is passed on with its own Case and Opp flags, whatever the
                // case state of the check.
                if (checkData.BetSizingData.Count > 0)
                {
                    foreach (BetSizingCheckData betSizingData in checkData.BetSizingData)
                    {
                        GetOrCreateBetSizingDataSet().Increment(betSizingData.Id, betSizingData.Case, betSizingData.Opp,
                            checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                    }
                }

                if (checkData.IsVsHero)
                {
                    IncrementVsHeroData(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp, checkData.HeroId);
                }
            }

            // Win and showdown counters move on any case hit, including checks without a hit
            // action; won at showdown needs both flags.
            if (checkData.HitCaseOpp.Case)
            {
                WonHandCases += (ushort) (checkData.PlayerInHand.IsWinner ? 1 : 0);
                WentToSdCases += (ushort) (checkData.PlayerInHand.WentToSd ? 1 : 0);
                WonHandAtSdCases += (ushort) ((checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd) ? 1 : 0);
            }

            // Raised last, because the profit branch above relies on Cases still holding the count
            // from before this check.
            IncrementExpressionsVariables(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }

        /// <param name="oldDispersion">initial dispersion</param>
        /// <param name="cases">initial amount of cases</param>
        /// <param name="hitedActionProfit">profit of action that was added</param>
        /// <param name="currentAverage">initial average</param>
        /// <param name="newAverageOut">new average</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float ComputeDispersionAfterIncrement(double oldDispersion, int cases, double hitedActionProfit, double currentAverage, out float newAverageOut)
        {
            // Mean after adding one value, e.g. 2 cases averaging 1 plus a profit of 4 gives (1·2
            // + 4) / 3 = 2.
            newAverageOut = (float)(1d / (cases + 1) * (currentAverage * cases + hitedActionProfit));
            double diff = (double)newAverageOut - currentAverage;

            // Uses Σ(x−new)² = n·(σ² + (old−new)²) + (x−new)². Continuing the example with values
            // 0 and 2 (σ = 1) and adding 4 gives sqrt((2·(1+1) + 4) / 3) = sqrt(8/3) ≈ 1.63.
            return (float) Math.Sqrt((1d / (cases + 1)) * (cases * (oldDispersion * oldDispersion + diff * diff) + Math.Pow(hitedActionProfit - newAverageOut, 2)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementExpressionsVariables(bool @case, bool opp)
        {
            Cases += @case ? 1 : 0;
            Opportunities += opp ? 1 : 0;
        }

        /// <summary>
        /// Raises both the totals and the matching hero entry, creating that entry with 0/1 counts
        /// the first time a hero id is seen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementVsHeroData(bool @case, bool opp, byte heroId)
        {
            VsHeroCases += (ushort) (@case ? 1 : 0);
            VsHeroOpps += (ushort) (opp ? 1 : 0);

            List<StatVsHeroData> vsHeroDatas = GetStatVsHeroDatas();

            StatVsHeroData existsVsHeroData = vsHeroDatas.FirstOrDefault(x => x.HeroId == heroId);
            if (existsVsHeroData != null)
            {
                existsVsHeroData.Increment(@case ? 1 : 0, opp ? 1 : 0);
            }
            else
            {
                vsHeroDatas.Add(new StatVsHeroData
                {
                    HeroId = heroId,
                    Cases = @case ? 1 : 0,
                    Opps = opp ? 1 : 0
                });
            }
        }

        [NotNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<StatVsHeroData> GetStatVsHeroDatas()
        {
            return StatVsHeroDatas ?? (StatVsHeroDatas = new List<StatVsHeroData>());
        }
        #endregion

        #region getters
        /// <summary>
        /// Looks only at the two counters; profit values and children may still hold data when this
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            return Cases == 0 && Opportunities == 0;
        }

        /// <summary>
        /// True when neither diagram exists or every existing one reports empty; a non-empty
        /// preflop diagram returns false without checking the postflop one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDiagramDataEmpty()
        {
            if (this.PreflopDiagramData != null && !this.PreflopDiagramData.IsEmpty())
            {
                return false;
            }

            if (this.PostflopDiagramData == null)
            {
                return true;
            }

            return this.PostflopDiagramData.IsEmpty();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetUngroupedHands()
        {
            return new List<int>();
        }

        /// <summary>
        /// Lazily creates the preflop diagram, so callers always get an instance back and it stays
        /// attached to this object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            if (this.PreflopDiagramData == null)
            {
                this.PreflopDiagramData = new PreflopDiagramDataMemoryLight();
            }
            return this.PreflopDiagramData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            if (this.PostflopDiagramData == null)
            {
                this.PostflopDiagramData = new PostflopDiagramDataMemoryLight();
            }
            return this.PostflopDiagramData;
        }



        /// <summary>
        /// Percentage rather than a fraction, e.g. 3 cases over 12 opportunities gives 25.0; null
        /// when there are no opportunities.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? StatValueDouble()
        {
            if (Opportunities > 0)
            {
                return ((double)Cases / Opportunities)*100;
            }

            return null;
        }

        /// <summary>
        /// The ratio properties pair a counter with its base: cases over opportunities, won or
        /// showdown over cases, and won at showdown over showdown.
        /// </summary>
        public StatValue StatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(Cases, Opportunities); }
        }

        public StatValue WonHandStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandCases, Cases); }
        }

        public StatValue WentToSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WentToSdCases, Cases); }
        }

        public StatValue WonAtSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases); }
        }

        public StatValue VsHeroStatValueTotal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps); }
        }

        /// <summary>
        /// Hero id 0 returns the overall vs-hero value, and a hero without an entry gets the
        /// helper's 0/0 value instead of null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue VsHeroStatValue(byte heroId)
        {
            if (heroId == 0)
            {
                return VsHeroStatValueTotal;
            }

            StatValue heroStatValue =
                this.StatVsHeroDatas?.FirstOrDefault(x => x.HeroId == heroId)?.StatValue;

            if (heroStatValue == null)
            {
                return StatValueHelper.GetStatValue(0, 0);
            }

            return heroStatValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AvailableHandsCount()
        {
            return 0;
        }
        #endregion

        #region property getters
        /// <summary>
        /// Creates the list on first use, unlike GetBoardGroupStatData below, which returns null
        /// without creating anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            if (BoardStatDatas == null)
            {
                BoardStatDatas = new List<BoardGroupStatData>();
            }
            return BoardStatDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet GetNextActionStatDatas()
        {
            if (NextActionsStatDatas == null)
            {
                NextActionsStatDatas = new NextActionStatDataSet();
            }
            return NextActionsStatDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            if (BoardStatDatas == null)
            {
                return null;
            }
            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        /// <summary>
        /// Lazily creates the bet-sizing set; Update calls it for each sizing entry, so it exists
        /// after any check that had one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            if (this.BetSizingDataSet == null)
            {
                this.BetSizingDataSet = new BetSizingDataSet();
            }
            return this.BetSizingDataSet;
        }

        /// <summary>
        /// Returns null when there is no postflop diagram or when the filter yields no group ids
        /// for the chosen game (Omaha or Hold'em). Otherwise the proxy is built from those groups
        /// and given a back reference to this StatData.
        /// </summary>
        [CanBeNull]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, bool isOmaha, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
        {
            if (this.PostflopDiagramData == null)
            {
                return null;
            }
            List<int> idList = isOmaha
                ? filter.GetPostflopGroupsIdsOmaha()
                : filter.GetPostflopGroupsIdsHoldem();

            if (idList.Count > 0)
            {
                PostflopDiagramDataProxy proxy =
                    PostflopDiagramData.GetDataForGroups(idList, handFilter, toSort, excludeIfFacedRaiseOrBet);
                proxy.StatData = this;

                return proxy;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Plain value type holding a day count, case and opportunity counts and a ushort mask.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            public int Days;
            public int Cases;
            public int Opps;
            public ushort LatestDateMask; 
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in the preflop diagram: its cell of the 13x13 grid and how it was played.
    /// </summary>
    [ProtoContract]
    public struct PreflopCellHandData
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public byte CellNmb;
        [ProtoMember(3)] public bool IsRaise;
        [ProtoMember(4)] public ushort DateHash;
        [ProtoMember(5)] public int BetSizingId;
        [ProtoMember(6)] public float ActionProfit;
        /// <summary>A villain raised or bet after the action.</summary>
        [ProtoMember(7)] public bool FacedRaiseOrBet;
        [ProtoMember(8)] public bool IsVsHero;
        [ProtoMember(9)] public byte HeroId;
    }

    /// <summary>
    /// The hands of a preflop stat by grid cell, raised or called, kept in date order (the newest
    /// last), with the raise and call counts of the stat.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight : ICloneable<PreflopDiagramDataMemoryLight>
    {
        [ProtoMember(1)]
        public List<PreflopCellHandData> PreflopCellDatas = new List<PreflopCellHandData>();

        [ProtoMember(2)] public int RaiseCases;
        [ProtoMember(3)] public int RaiseOpps;
        [ProtoMember(4)] public int CallCases;
        [ProtoMember(5)] public int CallOpps;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight()
        {
        }

        public bool IsEmpty() => PreflopCellDatas.Count == 0;

        public void IncrementRaiseStat(bool isCase, bool isOpp)
        {
            RaiseCases += isCase ? 1 : 0;
            RaiseOpps += isOpp ? 1 : 0;
        }

        public void IncrementCallStat(bool isCase, bool isOpp)
        {
            CallCases += isCase ? 1 : 0;
            CallOpps += isOpp ? 1 : 0;
        }

        /// <param name="insert">true: put the hand in date order; false: append it (hands known to come in date order).</param>
        /// <param name="allowDuplicates">false: a hand already held under the same bet sizing is not added again.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHand(PocketCardsHoldem cards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId,
            double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowDuplicates)
        {
            var data = new PreflopCellHandData
            {
                HandId = handId, CellNmb = (byte)cards.GetPreflopCellNmb(), IsRaise = isRaise, DateHash = dateHash, BetSizingId = betSizingId,
                ActionProfit = (float)actionProfit, FacedRaiseOrBet = facedRaiseOrBet, IsVsHero = isVsHero, HeroId = heroId
            };
            if (!allowDuplicates && PreflopCellDatas.Any(x => x.HandId == handId && x.BetSizingId == betSizingId))
                return;

            if (insert)
                PreflopCellDatas.Insert(PreflopCellDatas.FindLastIndex(x => x.DateHash <= dateHash) + 1, data);
            else
                PreflopCellDatas.Add(data);
        }

        /// <summary>
        /// Adds the other diagram's counts and the hands this one lacks, keeping date order.
        /// </summary>
        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight data)
        {
            RaiseCases += data.RaiseCases;
            RaiseOpps += data.RaiseOpps;
            CallCases += data.CallCases;
            CallOpps += data.CallOpps;
            var held = new HashSet<(int, int)>(PreflopCellDatas.Select(x => (x.HandId, x.BetSizingId)));
            PreflopCellDatas = PreflopCellDatas.Concat(data.PreflopCellDatas.Where(x => held.Add((x.HandId, x.BetSizingId))))
                .OrderBy(x => x.DateHash).ToList();
            return this;
        }

        public PreflopDiagramDataMemoryLight Clone() => new PreflopDiagramDataMemoryLight().AddData(this);

        /// <param name="isRaise">null: all hands; true: raised hands; false: called ones.</param>
        public IEnumerable<int> GetHandsIdsAll(bool? isRaise)
        {
            return PreflopCellDatas.Where(x => isRaise == null || x.IsRaise == isRaise).Select(x => x.HandId).Distinct();
        }

        /// <summary>
        /// The hand ids of each cell, raised and called apart.
        /// </summary>
        /// <param name="isSolver">Only the hands of the bet sizing solverIdx.</param>
        /// <param name="distinctHands">A hand held under several bet sizings is listed once.</param>
        /// <param name="rangeToIntersect">When set, only the cells it holds (169 flags).</param>
        /// <param name="excludeIfFacedRaiseOrBet">Leave out hands where a villain raised or bet after the action.</param>
        /// <param name="newestFirst">Hand ids of a cell from the newest.</param>
        /// <param name="heroId">Not 0: only the hands against that hero.</param>
        public PreflopDiagramDataProxy GetDataProxy(bool isSolver, int solverIdx, bool distinctHands, bool[] rangeToIntersect,
            bool excludeIfFacedRaiseOrBet, bool newestFirst, byte heroId)
        {
            var proxy = new PreflopDiagramDataProxy();
            IEnumerable<PreflopCellHandData> hands = PreflopCellDatas.Where(x => (!isSolver || x.BetSizingId == solverIdx)
                && (rangeToIntersect == null || rangeToIntersect[x.CellNmb]) && !(excludeIfFacedRaiseOrBet && x.FacedRaiseOrBet)
                && (heroId == 0 || x.IsVsHero && x.HeroId == heroId));
            if (newestFirst)
                hands = hands.Reverse();
            foreach (PreflopCellHandData hand in hands)
            {
                List<int> cell = (hand.IsRaise ? proxy.RaiseHands : proxy.CallHands).GetOrCreate(hand.CellNmb);
                if (!distinctHands || !cell.Contains(hand.HandId))
                    cell.Add(hand.HandId);
            }

            return proxy;
        }
    }

    /// <summary>
    /// The hand ids of a preflop diagram by cell number.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();
        public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();

        /// <summary>
        /// The raised or called hands of the cell; an empty list when there are none.
        /// </summary>
        public List<int> GetHands(bool isRaise, byte cellNmb)
        {
            return (isRaise ? RaiseHands : CallHands).TryGetValue(cellNmb, out List<int> hands) ? hands : new List<int>();
        }
    }
}

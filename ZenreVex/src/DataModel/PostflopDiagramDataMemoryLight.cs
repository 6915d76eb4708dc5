using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in one group of the postflop diagram.
    /// </summary>
    [ProtoContract]
    public struct PostflopCellHandData
    {
        [ProtoMember(1)] public int HandId;
        /// <summary>The FilterGroup the player's hand fell into.</summary>
        [ProtoMember(2)] public int FilterGroupId;
        [ProtoMember(3)] public List<ushort> BoardGroups;
        [ProtoMember(4)] public ushort DateHash;
        [ProtoMember(5)] public int BetSizingId;
        [ProtoMember(6)] public float ActionProfit;
        /// <summary>A villain raised or bet after the action.</summary>
        [ProtoMember(7)] public bool FacedRaiseOrBet;
        [ProtoMember(8)] public bool IsVsHero;
        [ProtoMember(9)] public byte HeroId;
    }

    /// <summary>
    /// The hands of a postflop stat by the diagram group (hand strength) they fell into, in date
    /// order (the newest last).
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight : ICloneable<PostflopDiagramDataMemoryLight>
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> HandsIds = new List<PostflopCellHandData>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataMemoryLight()
        {
        }

        public bool IsEmpty() => HandsIds.Count == 0;

        /// <summary>
        /// Adds the hand once for each group it fell into.
        /// </summary>
        /// <param name="insert">true: put the hand in date order; false: append it (hands known to come in date order).</param>
        /// <param name="allowDuplicates">false: a hand already held in the group under the same bet sizing is not added again.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHand(int handId, List<int> groupsIds, bool insert, bool isVsHero, List<ushort> boardGroups, ushort dateHash,
            int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowDuplicates)
        {
            foreach (int groupId in groupsIds)
            {
                if (!allowDuplicates && HandsIds.Any(x => x.HandId == handId && x.FilterGroupId == groupId && x.BetSizingId == betSizingId))
                    continue;

                var data = new PostflopCellHandData
                {
                    HandId = handId, FilterGroupId = groupId, BoardGroups = boardGroups, DateHash = dateHash, BetSizingId = betSizingId,
                    ActionProfit = (float)actionProfit, FacedRaiseOrBet = facedRaiseOrBet, IsVsHero = isVsHero, HeroId = heroId
                };
                if (insert)
                    HandsIds.Insert(HandsIds.FindLastIndex(x => x.DateHash <= dateHash) + 1, data);
                else
                    HandsIds.Add(data);
            }
        }

        /// <summary>
        /// Adds the hands this diagram lacks, keeping date order.
        /// </summary>
        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight data)
        {
            var held = new HashSet<(int, int, int)>(HandsIds.Select(x => (x.HandId, x.FilterGroupId, x.BetSizingId)));
            HandsIds = HandsIds.Concat(data.HandsIds.Where(x => held.Add((x.HandId, x.FilterGroupId, x.BetSizingId))))
                .OrderBy(x => x.DateHash).ToList();
            return this;
        }

        public PostflopDiagramDataMemoryLight Clone() => new PostflopDiagramDataMemoryLight().AddData(this);

        /// <summary>
        /// The hands of each of the groups, in the groups' order.
        /// </summary>
        /// <param name="handFilter">When set, only the hands it accepts.</param>
        /// <param name="toSort">Hands of a group from the newest.</param>
        /// <param name="excludeIfFacedRaiseOrBet">Leave out hands where a villain raised or bet after the action.</param>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupsIds, Func<PostflopCellHandData, bool> handFilter = null,
            bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
        {
            var proxy = new PostflopDiagramDataProxy { GroupsIds = groupsIds };
            foreach (int groupId in groupsIds)
            {
                IEnumerable<PostflopCellHandData> hands = HandsIds.Where(x => x.FilterGroupId == groupId
                    && !(excludeIfFacedRaiseOrBet && x.FacedRaiseOrBet) && (handFilter == null || handFilter(x)));
                proxy.Hands[groupId] = (toSort ? hands.Reverse() : hands).ToList();
            }

            return proxy;
        }
    }

    /// <summary>
    /// The hands of a postflop diagram by group, for the stat they come from.
    /// </summary>
    public class PostflopDiagramDataProxy
    {
        public StatData StatData;
        public List<int> GroupsIds;
        public Dictionary<int, List<PostflopCellHandData>> Hands = new Dictionary<int, List<PostflopCellHandData>>();
    }
}

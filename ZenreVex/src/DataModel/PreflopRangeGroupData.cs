/*
 * Gathers hand ids under one preflop range group and records every preflop hand number added into
 * IntersectionRange. Both AddPreflopHand overloads update the range and the id list together.
 */
using ZenreVex.Model;
using ZenreVex.Poker.Entities;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    public class PreflopRangeGroupData
    {
        public List<int> HandIds { get; set; }

        /// <summary>
        /// Counts ids, not distinct preflop hand numbers, so one number added with three ids counts
        /// 3.
        /// </summary>
        public int HandsCount => HandIds.Count;

        public PreflopRangeGroup Group;
        public PreflopRangeHoldem IntersectionRange;

        public PreflopRangeGroupData(PreflopRangeGroup group)
        {
            Group = group;
            HandIds = new List<int>();
            IntersectionRange = new PreflopRangeHoldem();
        }

        public void AddPreflopHand(int handNumber, int handId)
        {
            IntersectionRange.AddHandNumber(handNumber);
            HandIds.Add(handId);
        }

        public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
        {
            IntersectionRange.AddHandNumber(preflopHandNumber);
            HandIds.AddRange(handIds);
        }
    }
}

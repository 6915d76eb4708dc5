using ZenreVex.Model;
using ZenreVex.Poker.Entities;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    public class PreflopRangeGroupData
    {
        public List<int> HandIds { get; set; }

        public int HandsCount => HandIds.Count;

        public PreflopRangeGroup Group;
        public PreflopRangeHoldem IntersectionRange;

        public void AddPreflopHand(int handNumber, int handId)
        {
            // Both overloads expect IntersectionRange and HandIds to be set before use; neither is
            // created here, so a fresh instance throws on the first add.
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

using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A condition on the acting player's stat: the value of the filter FilterId (in percent) lies
    /// in Range, counted only with at least MinOpportuniesCount opportunities.
    /// </summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;
        [ProtoMember(2)]
        public Range Range;
        [ProtoMember(3)]
        public int MinOpportuniesCount;

        public string GetDescription()
        {
            return Range.GetDescription(FilterId.GetFilter()?.Name, 1) + (MinOpportuniesCount > 0 ? $" (≥ {MinOpportuniesCount})" : "");
        }
    }
}

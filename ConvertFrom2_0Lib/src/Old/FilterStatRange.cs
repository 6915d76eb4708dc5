using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>A stat of another filter that must lie in Range. Tags chosen here (no first-commit file fixes them).</summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)] public int FilterId;
        [ProtoMember(2)] public Range Range;
        [ProtoMember(3)] public int MinOpportuniesCount;
    }
}

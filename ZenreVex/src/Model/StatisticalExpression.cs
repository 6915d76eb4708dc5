using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// An expression over statistics, as the user typed it.
    /// </summary>
    [ProtoContract]
    public class StatisticalExpression
    {
        [ProtoMember(1)]
        public string Value;
    }
}

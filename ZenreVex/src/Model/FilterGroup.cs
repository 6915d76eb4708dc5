using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A group of the postflop diagram: the hands of one game on one street that meet a
    /// hand-strength card (e.g. top pair, flush draw).
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1, IsRequired = true)]
        public Streets Street;
        [ProtoMember(2)]
        public bool IsOmaha;
        [ProtoMember(3)]
        public HandStrengthCard Card = new HandStrengthCard();
    }
}

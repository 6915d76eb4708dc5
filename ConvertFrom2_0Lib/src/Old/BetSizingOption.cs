using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A 2.0 bet sizing option. It is carried over by serialising it and reading it back as
    /// ZenreVex.Model.BetSizingOption, so every tag equals the one of the same field there.
    /// </summary>
    [ProtoContract]
    public class BetSizingOption
    {
        [ProtoMember(1)] public int IdShort;
        [ProtoMember(2)] public string Description;
        [ProtoMember(3, IsRequired = true)] public ActionTypes ActionType;
        [ProtoMember(5, IsRequired = true)] public HandStage HandStage;
        [ProtoMember(6)] public Range AmountRange;
        [ProtoMember(7, IsRequired = true)] public bool ToPot;
        [ProtoMember(8)] public bool InBB;
        [ProtoMember(9)] public bool ToPrevAction;
        [ProtoMember(10)] public Range StacksizeToXRange;
        [ProtoMember(11)] public bool IsAllin;
        [ProtoMember(12)] public bool NotAllin;
    }
}

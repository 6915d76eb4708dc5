using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Base of the polymorphic protobuf parts: page item and cell contents, hand-strength card items.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1, typeof(HandStrengthCard))]
    [ProtoInclude(2, typeof(HandStrengthCardCell))]
    [ProtoInclude(3, typeof(HandStrengthCardOperator))]
    [ProtoInclude(10, typeof(StatsTable))]
    [ProtoInclude(11, typeof(TextCellContent))]
    [ProtoInclude(12, typeof(StatCellContent))]
    [ProtoInclude(13, typeof(BadgeCellContent))]
    [ProtoInclude(14, typeof(PostflopDiagramCellContent))]
    [ProtoInclude(15, typeof(PreflopDiagramOptions))]
    [ProtoInclude(16, typeof(HandsContainer))]
    public abstract class ProtoObject
    {
    }
}

using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer
    {
        /// <summary>
        /// A property to satisfy IFilterContainer, which is how StatsTableCell.ContentFilterId
        /// reads it.
        /// </summary>
        [ProtoMember(1)]
        public int FilterId { get; set; }
        [ProtoMember(2)]
        public bool IsVertical;
        [ProtoMember(3)]
        public bool ShowPercents;
        [ProtoMember(4)]
        public bool ShowHandsCount;
        [ProtoMember(5)]
        public bool ShowWeakHandsPercent;
        [ProtoMember(6)]
        public bool IndicatorsHasEqualSizes;
        [ProtoMember(7)]
        public bool DivideValuesByWtsd;
    }
}

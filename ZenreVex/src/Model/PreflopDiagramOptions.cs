using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer
    {
        /// <summary>
        /// IFilterContainer member; ContentFilterId finds it when this object is a cell's content.
        /// </summary>
        [ProtoMember(1)]
        public int FilterId { get; set; }
        /// <summary>
        /// Id of a PreflopDiagramSize.
        /// </summary>
        [ProtoMember(2)]
        public int SizeId;
    }
}

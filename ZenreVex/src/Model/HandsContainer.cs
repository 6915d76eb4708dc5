using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A list of the hands that hit a filter.
    /// </summary>
    [ProtoContract]
    public class HandsContainer : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }
    }
}

using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BadgeCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId;
        [ProtoMember(2)]
        public bool IsPopupAssigned;
        [ProtoMember(3)]
        public int AssignedPopupId;

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            EntityId = badge.Id;
        }

        /// <summary>
        /// Resolved from EntityId on every read; only the id is stored, not the badge.
        /// </summary>
        public Badge Badge => EntityId.GetEntity<Badge>();
    }
}

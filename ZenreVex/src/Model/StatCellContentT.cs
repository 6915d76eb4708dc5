using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatCellContent<T> : StatCellContent where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        /// <summary>
        /// The type argument decides which StatsTableCell lookup finds this EntityId.
        /// </summary>
        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }
    }
}

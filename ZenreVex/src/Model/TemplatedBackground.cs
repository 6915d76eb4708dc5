using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named cell background that cells refer to by id.
    /// </summary>
    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
        [ProtoMember(1)]
        public string Background;
    }
}

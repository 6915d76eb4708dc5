using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named border that cells refer to by id.
    /// </summary>
    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
        [ProtoMember(1)]
        public BorderOptions BorderOptions = new BorderOptions();
    }
}

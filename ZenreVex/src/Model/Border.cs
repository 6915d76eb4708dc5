using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The border drawn around a page item.
    /// </summary>
    [ProtoContract]
    public class Border : BorderOptions
    {
    }
}

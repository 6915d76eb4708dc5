using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat the program computes itself (stack sizes and the like).
    /// </summary>
    [ProtoContract]
    public class SystemStatCellContent : StatCellContent
    {
    }
}

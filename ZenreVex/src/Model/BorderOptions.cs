using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A border's colour and the width of each drawn edge.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(Border))]
    public class BorderOptions
    {
        [ProtoMember(1)]
        public string Color;
        [ProtoMember(2)]
        public double EdgeValue;
    }
}

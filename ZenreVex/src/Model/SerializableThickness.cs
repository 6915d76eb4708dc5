using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A Thickness that protobuf can store.
    /// </summary>
    [ProtoContract]
    public class SerializableThickness
    {
        [ProtoMember(1)]
        public double Left;
        [ProtoMember(2)]
        public double Top;
        [ProtoMember(3)]
        public double Right;
        [ProtoMember(4)]
        public double Bottom;

        /// <summary>
        /// Parameterless constructor for protobuf-net; all four sides start at zero.
        /// </summary>
        public SerializableThickness()
        {
        }

        public SerializableThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// The argument order left, top, right, bottom matches Thickness, so a round trip keeps
        /// each side.
        /// </summary>
        public Thickness ToThickness() => new Thickness(Left, Top, Right, Bottom);
    }
}

using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour the user marks players with; a marker also says whether its players are regulars.
    /// </summary>
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id;

        [ProtoMember(2)]
        public string Name;

        /// <summary>
        /// "#AARRGGBB"; null for "no marker".
        /// </summary>
        [ProtoMember(3)]
        public string Color;

        [ProtoMember(4)]
        public bool IsReg;

        /// <summary>
        /// The name, as lists show it (empty for the "no marker" entry).
        /// </summary>
        public override string ToString() => Name;
    }
}

using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>Conditions on the street's start: players still in and the pot (in BB).</summary>
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public Range InitialPlayersCountRange;
        [ProtoMember(2)]
        public Range InitialPotRange;
    }
}

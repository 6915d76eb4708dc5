using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The ranges a player's base stats (players table) must lie in: hands, VPIP, PFR, limp (percents).
    /// </summary>
    [ProtoContract]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range Hands = Range.ZeroToInf;
        [ProtoMember(2)]
        public Range Vpip = Range.ZeroTo100;
        [ProtoMember(3)]
        public Range Pfr = Range.ZeroTo100;
        [ProtoMember(4)]
        public Range Limp = Range.ZeroTo100;

        public bool Contains(BaseStats stats) =>
            stats != null && Hands.Contains(stats.Hands) && Vpip.Contains(stats.Vpip) && Pfr.Contains(stats.Pfr) && Limp.Contains(stats.Limp);
    }
}

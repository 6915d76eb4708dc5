using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>The bet-sizing groups a filter's stats are split into.</summary>
    [ProtoContract]
    public class ConfigBetSizing
    {
        [ProtoMember(1)]
        public bool DoNotCalculateBetSizingStats;
        [ProtoMember(2)]
        public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();
    }
}

using System.Collections.Generic;

namespace ZenreVex.Import
{
    /// <summary>What a hand gives to its players' statistics: one PlayerCheckData per player dealt in.</summary>
    public class BuildStatsHandData
    {
        public List<PlayerCheckData> PlayerDatas = new List<PlayerCheckData>();
    }
}

using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's statistics in one game type as the views read them: each filter's StatData by the
    /// filter's id (PlayerStatisticsData.GetGameTypeDataFull).
    /// </summary>
    public class GameTypeStatData
    {
        public short GameTypeId;
        public byte HeroId;
        public int HandsCount;
        public Dictionary<int, StatData> StatDatas = new Dictionary<int, StatData>();

        /// <summary>Null when the player never had an opportunity of the filter.</summary>
        public StatData GetStatData(int filterId) => StatDatas.TryGetValue(filterId, out var data) ? data : null;

        public int GetOpportunities(int filterId) => GetStatData(filterId)?.Opportunities ?? 0;
    }
}

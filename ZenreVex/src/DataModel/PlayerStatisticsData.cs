using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's (or an alias's) statistics: per game type the hands, the result and each filter's
    /// StatData by the filter's short id; the same per hero for that hero's hands against the player;
    /// the winnings and the report data. One row of player_pdi: pdi (PdiToBytes), pdi_map
    /// (PdiMapToBytes), winnings_summary, hands_count (TotalHandsCount).
    /// </summary>
    public class PlayerStatisticsData : PlayerReportData
    {
        public NicknameRoom Player;
        public int AliasId;
        public List<NicknameRoom> AliasPlayers;
        public bool IsChangedByAutoImport;
        public PlayerWinningsSummary WinnningsSummary = new PlayerWinningsSummary();
        public int TotalHandsCount;
        public List<GameTypeData> GameTypeDatas = new List<GameTypeData>();

        /// <summary>GetGameTypeDataFull's copies by filter id, kept up to date by the UpdateCached* calls.</summary>
        private readonly Dictionary<(short, byte), GameTypeStatData> fullDatas = new Dictionary<(short, byte), GameTypeStatData>();

        /// <summary>
        /// An alias is keyed by its id; without one (AliasId 0) the single player is the key.
        /// </summary>
        public PlayerAliasKey PlayerAliasKey => AliasId != 0 ? new PlayerAliasKey { AliasId = AliasId } : PlayerAliasKey.FromSinglePlayer(Player);

        private static PreparedFiltersRepository Filters => Workflow.Get<PreparedFiltersRepository>();

        #region storage

        /// <summary>
        /// HeroId 0 holds the player's own data; any other id holds that hero's hands against him.
        /// </summary>
        private GameTypeData FindData(int gameTypeId, int heroId) => GameTypeDatas.FirstOrDefault(x => x.GameTypeId == gameTypeId && x.HeroId == heroId);

        private GameTypeData GetDataOrCreate(int gameTypeId, int heroId)
        {
            var data = FindData(gameTypeId, heroId);
            if (data == null)
                GameTypeDatas.Add(data = new GameTypeData { GameTypeId = (short)gameTypeId, HeroId = (byte)heroId });
            return data;
        }

        public GameTypeData GetGameTypeDateOrCreate(int gameTypeId) => GetDataOrCreate(gameTypeId, 0);

        public GameTypeData GetHerosGameTypeDateOrCreate(int gameTypeId, int heroId) => GetDataOrCreate(gameTypeId, heroId);

        public StatData GetFilterStatDataOrCreateByShortId(short filterShortId, int gameTypeId) =>
            GetGameTypeDateOrCreate(gameTypeId).GetStatDataOrCreate(filterShortId);

        public StatData GetHerosFilterStatDataOrCreate(int filterId, int gameTypeId, int heroId) =>
            GetHerosGameTypeDateOrCreate(gameTypeId, heroId).GetStatDataOrCreate(Filters.GetShortId(filterId));

        /// <summary>The stored StatData of the filter; null when the player has none.</summary>
        public StatData FindFilterStatData(int filterId, int gameTypeId)
        {
            var data = FindData(gameTypeId, 0);
            // StatDatas is keyed by the filter's short id; only the player's own data (hero 0) is
            // searched.
            return data != null && data.StatDatas.TryGetValue(Filters.GetShortId(filterId), out var stat) ? stat : null;
        }

        public void UpdateFilterStat(StatData statData, CheckFilterData checkData) => statData.Update(checkData);

        public void UpdateCachedFilterStatData(short filterShortId, int gameTypeId, CheckFilterData checkData) =>
            UpdateCached(gameTypeId, 0, checkData);

        public void UpdateCachedHerosFilterStatData(int filterId, int gameTypeId, int heroId, CheckFilterData checkData) =>
            UpdateCached(gameTypeId, heroId, checkData);

        private void UpdateCached(int gameTypeId, int heroId, CheckFilterData checkData)
        {
            // The cached copy is a clone, so each update of the stored data must be repeated here;
            // before the first read there is no copy, and GetFull builds one from the stored data.
            if (fullDatas.TryGetValue(((short)gameTypeId, (byte)heroId), out var full))
                full.StatDatas.GetOrCreate(checkData.Filter.Id).Update(checkData);
        }

        /// <summary>
        /// Cash winnings only; AddData adds tournament winnings separately.
        /// </summary>
        public void IncrementCashWinData(PlayerStatisticsWinData winData)
        {
            var data = WinnningsSummary.CashWinData;
            data.NetWon += winData.NetWon;
            data.AllinEv += winData.AllinEv;
            data.NetWonInBB += winData.NetWonInBB;
            data.AllinEvInBB += winData.AllinEvInBB;
            data.NetWonFromHero += winData.NetWonFromHero;
            data.HandsCount += winData.HandsCount;
        }

        #endregion

        #region reading

        public GameTypeStatData GetGameTypeDataFull(int gameTypeId) => GetFull(gameTypeId, 0);

        public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeId, int heroId) => GetFull(gameTypeId, heroId);

        /// <summary>A copy of the game type's statistics by filter id, made once and then kept up to date.</summary>
        private GameTypeStatData GetFull(int gameTypeId, int heroId)
        {
            // Same lock as AddData, which merges GameTypeDatas and clears the cache.
            lock (this)
            {
                var key = ((short)gameTypeId, (byte)heroId);
                if (!fullDatas.TryGetValue(key, out var full))
                {
                    var data = FindData(gameTypeId, heroId);
                    // Made even with no stored data: an empty copy with 0 hands.
                    full = new GameTypeStatData { GameTypeId = key.Item1, HeroId = key.Item2, HandsCount = data?.HandsCount ?? 0 };
                    if (data != null)
                        foreach (var pair in data.StatDatas)
                        {
                            // A short id mapped to 0, or a missing filters repository, leaves the
                            // entry out.
                            int filterId = Filters?.GetFilterId(pair.Key) ?? 0;
                            if (filterId != 0)
                                full.StatDatas[filterId] = pair.Value.Clone();
                        }
                    fullDatas[key] = full;
                }
                return full;
            }
        }

        public int GetHandsCount(int gameTypeId) => FindData(gameTypeId, 0)?.HandsCount ?? 0;

        public int GetHerosHandsCount(int gameTypeId, int heroId) => FindData(gameTypeId, heroId)?.HandsCount ?? 0;

        /// <summary>The game type of most of the player's hands; 0 without hands.</summary>
        public short GetMajorGameTypeId() => GameTypeDatas.Where(x => x.HeroId == 0).OrderByDescending(x => x.HandsCount).FirstOrDefault()?.GameTypeId ?? 0;

        /// <summary>The configured game type of most of the player's cash (or tournament) hands; null when none.</summary>
        public GameTypeOption GetMajorGameType(bool isTourney) => GameTypeDatas.Where(x => x.HeroId == 0).OrderByDescending(x => x.HandsCount)
            .Select(x => ConfigGameTypes.I.FindGameType(x.GameTypeId)).FirstOrDefault(x => x?.GameType != null && x.GameType.IsTourney == isTourney);

        #endregion

        /// <summary>Adds the other player's statistics and winnings (an alias sums its players).</summary>
        public void AddData(PlayerStatisticsData other, bool addReportData)
        {
            lock (this)
            {
                TotalHandsCount += other.TotalHandsCount;
                foreach (var data in other.GameTypeDatas)
                    GetDataOrCreate(data.GameTypeId, data.HeroId).AddData(data);
                IncrementCashWinData(other.WinnningsSummary.CashWinData);
                WinnningsSummary.TournamentsWinData.Add(other.WinnningsSummary.TournamentsWinData);
                // The copies were cloned from the old counts, so they are dropped and rebuilt on
                // the next read.
                fullDatas.Clear();
            }
            if (addReportData)
                AddReportData(other);
        }

        #region player_pdi

        /// <summary>
        /// Only these two fields go into the pdi column; report data and winnings have columns of
        /// their own.
        /// </summary>
        [ProtoContract]
        private class Pdi
        {
            [ProtoMember(1)] public int TotalHandsCount;
            [ProtoMember(2)] public List<GameTypeData> GameTypeDatas = new List<GameTypeData>();
        }

        public byte[] PdiToBytes() => ProtoHelper.SerializeToBytes(new Pdi { TotalHandsCount = TotalHandsCount, GameTypeDatas = GameTypeDatas });

        public byte[] PdiMapToBytes() => ProtoHelper.SerializeToBytes(new PlayerReportData { CashDatas = CashDatas, TourneysDatas = TourneysDatas, TournamentSummaries = TournamentSummaries });

        /// <summary>The statistics of a player_pdi row; a null column leaves its part empty.</summary>
        public static PlayerStatisticsData FromBytes(NicknameRoom player, byte[] pdi, byte[] pdiMap, byte[] winningsSummary)
        {
            var psd = new PlayerStatisticsData { Player = player };
            if (pdi != null)
            {
                var data = Deserialize<Pdi>(pdi);
                psd.TotalHandsCount = data.TotalHandsCount;
                // The deserialized list replaces the field; a new object has no cached copies to
                // reset.
                psd.GameTypeDatas = data.GameTypeDatas;
            }
            if (pdiMap != null)
                psd.AddReportData(Deserialize<PlayerReportData>(pdiMap));
            if (winningsSummary != null)
                psd.WinnningsSummary = Deserialize<PlayerWinningsSummary>(winningsSummary);
            return psd;
        }

        private static T Deserialize<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                return Serializer.Deserialize<T>(stream);
        }

        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// What the reports read of a player: one ReportHandData per hand (cash and tournament hands apart,
    /// each in date order) and his tournament results. Stored in player_pdi.pdi_map.
    /// </summary>
    [ProtoContract]
    public class PlayerReportData
    {
        [ProtoMember(1)]
        public List<ReportHandData> CashDatas = new List<ReportHandData>();
        [ProtoMember(2)]
        public List<ReportHandData> TourneysDatas = new List<ReportHandData>();
        [ProtoMember(3)]
        public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries();

        public bool HasCashDatas() => CashDatas.Count > 0;

        public bool HasTourneyDatas() => TourneysDatas.Count > 0;

        public void Add(ReportHandData data)
        {
            var list = data.IsTourney ? TourneysDatas : CashDatas;
            list.Insert(list.FindLastIndex(x => x.Date <= data.Date) + 1, data);
        }

        public void AddReportData(PlayerReportData other)
        {
            CashDatas = CashDatas.Concat(other.CashDatas).OrderBy(x => x.Date).ToList();
            TourneysDatas = TourneysDatas.Concat(other.TourneysDatas).OrderBy(x => x.Date).ToList();
            TournamentSummaries.AddData(other.TournamentSummaries);
        }
    }
}

using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// What a build found: the players that match the report (with their hands in its game type)
    /// and, for a custom filter or popup report, the stats of its filters summed over them
    /// (by filter id).
    /// </summary>
    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public int PlayersFound;
        [ProtoMember(2)]
        public List<RangeReportPlayer> Players = new List<RangeReportPlayer>();
        [ProtoMember(3)]
        public Dictionary<int, StatData> StatDatas = new Dictionary<int, StatData>();
    }

    [ProtoContract]
    public class RangeReportPlayer
    {
        [ProtoMember(1)]
        public string Nickname;
        [ProtoMember(2)]
        public Rooms Room;
        [ProtoMember(3)]
        public int Hands;

        public NicknameRoom Player => new NicknameRoom(Nickname, Room);

        public override string ToString() => $"{Nickname} ({Room}) {Hands}";
    }
}

using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A range-research report: which players of the database to gather (base-stat ranges, a
    /// boolean statistical expression, reg / fish, colour marker, room, alias) for one game type,
    /// and what to show of them (the popup profile, or a custom filter / custom popup whose stats
    /// are built from the players' hands).
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();
        [ProtoMember(2)]
        public StatisticalExpression Expression = new StatisticalExpression();
        [ProtoMember(3)]
        public bool IsReg;
        [ProtoMember(4)]
        public bool IsFish;
        [ProtoMember(5)]
        public Guid ColorMarkerId;
        [ProtoMember(6)]
        public int GameTypeOptionId;
        [ProtoMember(7)]
        public int PopupProfileId;
        [ProtoMember(8)]
        public Rooms? Room;
        [ProtoMember(9)]
        public int AliasId;
        [ProtoMember(10)]
        public Filter CustomFilter;
        [ProtoMember(11)]
        public Popup CustomPopup;

        public bool IsCustomFilterReport => CustomFilter != null;

        public bool IsCustomPopupReport => CustomPopup != null;
    }
}

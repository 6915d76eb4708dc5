using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class UserInfo
    {
        /// <summary>
        /// 0 for an empty entry.
        /// </summary>
        [ProtoMember(1)]
        public long Uuid;
        [ProtoMember(2)]
        public string SShowID;

        /// <summary>
        /// PokerMaster players are named by their show ID.
        /// </summary>
        public string Nickname => SShowID;
    }
}

using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// A room-state message, as received by one account.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange
    {
        /// <summary>
        /// Uuid of the account that received the message.
        /// </summary>
        [ProtoMember(1)]
        public long Uuid;
        [ProtoMember(2)]
        public HandStateInfo HandStateInfo;

        public long GameNumber => HandStateInfo.FullGameNumber;
    }
}

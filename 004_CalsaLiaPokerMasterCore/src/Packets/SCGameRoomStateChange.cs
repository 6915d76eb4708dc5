namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// A room-state message, as received by one account.
    /// </summary>
    public class SCGameRoomStateChange
    {
        /// <summary>
        /// Uuid of the account that received the message.
        /// </summary>
        public long Uuid;
        public HandStateInfo HandStateInfo;

        public long GameNumber => HandStateInfo.FullGameNumber;
    }
}

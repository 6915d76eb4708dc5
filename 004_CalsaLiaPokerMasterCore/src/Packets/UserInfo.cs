namespace CalsaLia.PokerMasterCore.Packets
{
    public class UserInfo
    {
        /// <summary>
        /// 0 for an empty entry.
        /// </summary>
        public long Uuid;
        public string SShowID;

        /// <summary>
        /// PokerMaster players are named by their show ID.
        /// </summary>
        public string Nickname => SShowID;
    }
}

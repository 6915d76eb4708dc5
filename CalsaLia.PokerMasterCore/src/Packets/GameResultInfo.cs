using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Pot results of a finished hand. HandStateInfo.StGameResultInfo carries it.
    /// </summary>
    [ProtoContract]
    public class GameResultInfo
    {
        /// <summary>
        /// Tag 1 is the wire contract. Renumbering breaks reading messages already sent.
        /// </summary>
        [ProtoMember(1)]
        public GamePotResultInfo[] StGamePotResultInfo;
    }
}

using System.Collections.Generic;
using System.Linq;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class HandStateInfo
    {
        [ProtoMember(1)]
        public long FullGameNumber;
        [ProtoMember(2)]
        public HandStates HandState;
        [ProtoMember(3)]
        public TableInfo TableInfo;
        /// <summary>
        /// Null when the message carries no street.
        /// </summary>
        [ProtoMember(4)]
        public Street? Street;
        /// <summary>
        /// Plain string of two-character cards.
        /// </summary>
        [ProtoMember(5)]
        public string Board;
        [ProtoMember(6)]
        public bool HasStraddle;
        /// <summary>
        /// Set once pots are settled.
        /// </summary>
        [ProtoMember(7)]
        public GameResultInfo StGameResultInfo;
        /// <summary>
        /// Created up front so that FindPlayer and FindHero can enumerate it when a message carries
        /// no player entries.
        /// </summary>
        [ProtoMember(8)]
        public List<PMPlayerHandStateInfo> PlayerHandStateInfos = new List<PMPlayerHandStateInfo>();

        /// <summary>
        /// Lazy sequence that skips entries flagged IsEmpty. It is re-evaluated on every use.
        /// </summary>
        public IEnumerable<PMPlayerHandStateInfo> PlayerHandStateInfosNotEmpty => PlayerHandStateInfos.Where(x => !x.IsEmpty);

        /// <summary>
        /// Exact, case-sensitive nickname match among non-empty entries only. Returns null when
        /// nothing matches.
        /// </summary>
        public PMPlayerHandStateInfo FindPlayer(string nickname)
        {
            return PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Unlike FindPlayer, this also searches entries flagged IsEmpty. Returns null when no
        /// entry matches.
        /// </summary>
        public PMPlayerHandStateInfo FindHero(long uuid)
        {
            return PlayerHandStateInfos.FirstOrDefault(x => x.IsHero(uuid));
        }
    }
}

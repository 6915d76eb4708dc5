using System.Collections.Generic;
using System.Linq;
using JalriVo;

namespace CalsaLia.PokerMasterCore.Packets
{
    public class HandStateInfo
    {
        public long FullGameNumber;
        public HandStates HandState;
        public TableInfo TableInfo;
        /// <summary>
        /// Null when the message carries no street.
        /// </summary>
        public Street? Street;
        /// <summary>
        /// Plain string of two-character cards.
        /// </summary>
        public string Board;
        public bool HasStraddle;
        /// <summary>
        /// Set once pots are settled.
        /// </summary>
        public GameResultInfo StGameResultInfo;
        public List<PMPlayerHandStateInfo> PlayerHandStateInfos = new List<PMPlayerHandStateInfo>();

        public IEnumerable<PMPlayerHandStateInfo> PlayerHandStateInfosNotEmpty => PlayerHandStateInfos.Where(x => !x.IsEmpty);

        public PMPlayerHandStateInfo FindPlayer(string nickname)
        {
            return PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.Nickname == nickname);
        }

        public PMPlayerHandStateInfo FindHero(long uuid)
        {
            return PlayerHandStateInfos.FirstOrDefault(x => x.IsHero(uuid));
        }
    }
}

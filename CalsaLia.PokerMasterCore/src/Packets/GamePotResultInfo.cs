using System.Linq;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One pot: its winners and, by the same index, what each won.
    /// </summary>
    [ProtoContract]
    public class GamePotResultInfo
    {
        [ProtoMember(1)]
        public UserInfo[] StUserWiner;
        [ProtoMember(2)]
        public long[] LUserPots;

        /// <summary>
        /// Same winners winning the same amounts.
        /// </summary>
        public bool IsDuplicate(GamePotResultInfo other)
        {
            return other != null
                   && (LUserPots ?? new long[0]).SequenceEqual(other.LUserPots ?? new long[0])
                   && (StUserWiner ?? new UserInfo[0]).Select(x => x?.Uuid).SequenceEqual((other.StUserWiner ?? new UserInfo[0]).Select(x => x?.Uuid));
        }
    }
}

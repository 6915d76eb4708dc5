using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's stored statistics in one game type: the hands, the result in big blinds and each
    /// filter's StatData by the filter's short id (PreparedFiltersRepository). HeroId 0: the player's
    /// own hands; else the hands of that hero against the player.
    /// </summary>
    [ProtoContract]
    public class GameTypeData
    {
        [ProtoMember(1)]
        public short GameTypeId;
        [ProtoMember(2)]
        public byte HeroId;
        [ProtoMember(3)]
        public int HandsCount;
        [ProtoMember(4)]
        public double AmountWonInBB;
        [ProtoMember(5)]
        public Dictionary<short, StatData> StatDatas = new Dictionary<short, StatData>();

        public GameTypeData IncrementHandsCount()
        {
            HandsCount++;
            return this;
        }

        public GameTypeData IncrementAmountWon(double amountInBB)
        {
            AmountWonInBB += amountInBB;
            return this;
        }

        public StatData GetStatDataOrCreate(short filterShortId) => StatDatas.GetOrCreate(filterShortId);

        public GameTypeData AddData(GameTypeData other)
        {
            HandsCount += other.HandsCount;
            AmountWonInBB += other.AmountWonInBB;
            foreach (var pair in other.StatDatas)
                GetStatDataOrCreate(pair.Key).AddData(pair.Value);
            return this;
        }
    }
}

using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>One player's part of a hand for his statistics: what he won and his checks of the filters.</summary>
    public class PlayerCheckData
    {
        public NicknameRoom Player;
        /// <summary>Net result in the hand's currency (chips in tournaments).</summary>
        public double AmountWon;
        /// <summary>The checks of the filters whose situation came up for him, by filter id.</summary>
        public Dictionary<int, CheckFilterData> FilterDatas = new Dictionary<int, CheckFilterData>();
    }
}

/*
 * Pairs a player with an action type and amount ranges; ToString shows the raise-to range for
 * raises, otherwise the amount-on range.
 */
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Live {
    public class PossibleHandAction {
        public PlayerInfo PlayerInfo;
        public Range AmountToRange;
        public Range AmountOnRange;
        public ActionTypes Type;

        public override string ToString() {
            return $"{PlayerInfo} {Type} {(Type == ActionTypes.Raise ? AmountToRange : AmountOnRange)}";
        }
    }
}

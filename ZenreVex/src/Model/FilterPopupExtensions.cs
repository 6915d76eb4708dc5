using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public static class FilterPopupExtensions
    {
        /// <summary>
        /// Whether the player's last action in the filter (over its streets in order) is aggressive:
        /// true for a raise or bet, false for a call, null when it is anything else or the filter
        /// has no action of the player.
        /// </summary>
        public static bool? IsLastPlayersActionRaise(this Filter filter)
        {
            var last = filter.Streets.OrderBy(x => x.Street).SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).LastOrDefault(x => x.IsPlayersAction);
            switch (last?.Type)
            {
                case ActionTypes.Raise:
                case ActionTypes.Bet:
                    return true;
                case ActionTypes.Call:
                    return false;
                default:
                    return null;
            }
        }
    }
}

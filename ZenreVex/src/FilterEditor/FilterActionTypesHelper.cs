using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Maps a filter action to the poker action it stands for, whoever makes it.
    /// </summary>
    public static class FilterActionTypesHelper
    {
        public static ActionTypes GetActionType(FilterActionTypes type)
        {
            switch (type)
            {
                case FilterActionTypes.PlayerFold:
                case FilterActionTypes.VillainFold:
                    return ActionTypes.Fold;
                case FilterActionTypes.PlayerCheck:
                case FilterActionTypes.VillainCheck:
                    return ActionTypes.Check;
                case FilterActionTypes.PlayerCall:
                case FilterActionTypes.VillainCall:
                    return ActionTypes.Call;
                case FilterActionTypes.PlayerBet:
                case FilterActionTypes.VillainBet:
                    return ActionTypes.Bet;
                // Every other value maps to Raise, including both raise types.
                default:
                    return ActionTypes.Raise;
            }
        }

        public static bool IsPlayersAction(FilterActionTypes type)
        {
            // This depends on enum order: every player action must be declared at or below
            // PlayerRaise, and every villain action above it.
            return type <= FilterActionTypes.PlayerRaise;
        }
    }
}

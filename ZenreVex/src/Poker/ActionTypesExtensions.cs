using System;
using System.Collections.Generic;
using JalriVo;

namespace ZenreVex.Poker
{
    public static class ActionTypesExtensions
    {
        /// <summary>
        /// The other choices the player had at the same decision: facing a bet fold, call and raise;
        /// unopened check and bet.
        /// </summary>
        public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold: return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Call: return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Raise: return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                case ActionTypes.Check: return new List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Bet: return new List<ActionTypes> { ActionTypes.Check };
                default: return new List<ActionTypes>();
            }
        }

        /// <summary>True when both are choices of one decision (Fold/Call/Raise or Check/Bet).</summary>
        public static bool IsAnalogueTo(this ActionTypes type, ActionTypes other) =>
            type == other || other.GetAnalogActionTypes().Contains(type);

        /// <summary>The stamp letter: F, X (check), C, B, R; P for a post.</summary>
        public static string ToShortAbr(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold: return "F";
                case ActionTypes.Check: return "X";
                case ActionTypes.Call: return "C";
                case ActionTypes.Bet: return "B";
                case ActionTypes.Raise: return "R";
                case ActionTypes.Post: return "P";
                default: return "?";
            }
        }

        public static string ToLongAbbr(this ActionTypes type) => type.ToString();

        /// <summary>Third-person form: "Raises", "Calls", ...</summary>
        public static string ToLongAbbrWithS(this ActionTypes type) => type + "s";

        public static ActionTypes ToActionTypes(this ActionType type)
        {
            switch (type)
            {
                case ActionType.Fold: return ActionTypes.Fold;
                case ActionType.Check: return ActionTypes.Check;
                case ActionType.Call: return ActionTypes.Call;
                case ActionType.Bet: return ActionTypes.Bet;
                case ActionType.Raise: return ActionTypes.Raise;
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>Only the five betting actions have a live counterpart; Post and Unknown throw.</summary>
        public static ActionType ToActionType(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold: return ActionType.Fold;
                case ActionTypes.Check: return ActionType.Check;
                case ActionTypes.Call: return ActionType.Call;
                case ActionTypes.Bet: return ActionType.Bet;
                case ActionTypes.Raise: return ActionType.Raise;
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}

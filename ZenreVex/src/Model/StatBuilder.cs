using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Builds a preflop filter as a sentence: each action property appends an action to one row,
    /// each modifier narrows the last action (e.g. VillainRaises.FirstNonFoldAction.FromBTN).
    /// </summary>
    public class StatBuilder
    {
        public Filter Filter { get; }

        /// <summary>
        /// Always the first row of the preflop street built in the constructor.
        /// </summary>
        private ActionRow Row => Filter.Streets[0].ActionRows[0];
        /// <summary>
        /// Enumerable.Last throws on an empty row, so a modifier used before any action fails.
        /// </summary>
        private ActionInFilter Last => Row.Actions.Last();

        private StatBuilder(string name)
        {
            Filter = new Filter { Name = name };
            Filter.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop, ActionRows = new List<ActionRow> { new ActionRow() } });
        }

        public static StatBuilder Create(string name) => new StatBuilder(name);

        private StatBuilder Add(ActionInFilter action)
        {
            Row.Actions.Add(action);
            return this;
        }

        private StatBuilder From(Positions positions)
        {
            // The position is replaced, not combined: FromBTN followed by FromSB leaves only SB.
            Last.Positions = positions;
            return this;
        }

        /// <summary>
        /// Reading one of these properties appends an action, so every evaluation adds another one,
        /// a debugger watch included.
        /// </summary>
        public StatBuilder VillainRaises => Add(ActionInFilter.Build().Villain.Raise.Build());
        public StatBuilder PlayerFolds => Add(ActionInFilter.Build().Player.Fold.Build());
        public StatBuilder PlayerCalls => Add(ActionInFilter.Build().Player.Call.Build());
        public StatBuilder PlayerRaises => Add(ActionInFilter.Build().Player.Raise.Build());

        public StatBuilder FirstNonFoldAction
        {
            get
            {
                Last.SetPar(ActionParameters.IsFirstNonFoldActionOnStreet);
                return this;
            }
        }

        public StatBuilder FromBTN => From(Positions.BTN);
        public StatBuilder FromSB => From(Positions.SB);
        public StatBuilder FromBB => From(Positions.BB);
    }
}

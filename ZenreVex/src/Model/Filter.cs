using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat definition: per street the rows of actions to find in a hand, the hole cards
    /// (preflop range, hand-strength card), hand options, board groups and bet-sizing groups.
    /// </summary>
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();
        [ProtoMember(2)]
        public List<int> GroupsIds = new List<int>();
        [ProtoMember(3)]
        public HandStrengthFilter HandStregth = new HandStrengthFilter();
        [ProtoMember(4)]
        public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
        [ProtoMember(5)]
        public List<int> BoardGroupsIds = new List<int>();
        [ProtoMember(6)]
        public ConfigBetSizing BetSizing = new ConfigBetSizing();
        [ProtoMember(7, IsRequired = true)]
        public bool BuildSecondDiagram = true;
        [ProtoMember(8)]
        public bool IsAutoDescriptionHidden;
        [ProtoMember(9)]
        public bool IsUpdatedIn3_2_1_177;

        public IEnumerable<ActionInFilter> GetAllActions()
        {
            return Streets.SelectMany(x => x.ActionRows).SelectMany(x => x.Actions);
        }

        /// <summary>The last street the filter looks at (preflop when it has none).</summary>
        public Poker.Streets GetLastStreet()
        {
            return Streets.Count == 0 ? Poker.Streets.Preflop : Streets.Max(x => x.Street);
        }

        public bool IsPreflopFilter() => GetLastStreet() == Poker.Streets.Preflop;

        public bool DependsOnBoard() => BoardGroupsIds.Count > 0 || HandStregth != null && HandStregth.DependsOnBoard();

        /// <summary>The filter restricts the player's hole cards (range or hand values).</summary>
        public bool DependsOnHoleCardsPs() => HandStregth != null && HandStregth.DependsOnHoleCards();

        /// <summary>The filter's own postflop groups, or those the postflop diagram settings give its last street.</summary>
        public List<int> GetPostflopGroupsIdsHoldem() => GroupsIds.Count > 0 ? GroupsIds : GetDefaultGroupsIds(false);

        public List<int> GetPostflopGroupsIdsOmaha() => GroupsIds.Count > 0 ? GroupsIds : GetDefaultGroupsIds(true);

        private List<int> GetDefaultGroupsIds(bool isOmaha)
        {
            var config = ConfigPostflopDiagram.I;
            switch (GetLastStreet())
            {
                case Poker.Streets.Flop: return isOmaha ? config.FlopGroupsOmaha : config.FlopGroups;
                case Poker.Streets.Turn: return isOmaha ? config.TurnGroupsOmaha : config.TurnGroups;
                case Poker.Streets.River: return isOmaha ? config.RiverGroupsOmaha : config.RiverGroups;
                default: return new List<int>();
            }
        }
    }
}

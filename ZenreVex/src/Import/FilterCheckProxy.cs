using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A filter, or the card of a postflop group, made ready to be checked against hands: the
    /// hand-strength expression, the hand options and the parameters of every action are read once.
    /// </summary>
    public class FilterCheckProxy
    {
        /// <summary>Null for a group's card.</summary>
        public readonly Filter Filter;
        public readonly short ShortId;
        public readonly HandStrengthProxy HandStrength;
        public readonly HandOptionsParametersOverlayHelper HandOptions;
        /// <summary>The street the filter's player action is looked for on (the group's street).</summary>
        public readonly Streets LastStreet;
        /// <summary>The filter's board groups: its statistics are split by them.</summary>
        public List<FilterGroupProxy> BoardGroups = new List<FilterGroupProxy>();

        public FilterCheckProxy(Filter filter, short shortId)
        {
            Filter = filter;
            ShortId = shortId;
            HandStrength = new HandStrengthProxy(filter.HandStregth?.Card);
            HandOptions = new HandOptionsParametersOverlayHelper(filter.HandOptions ?? new Dictionary<HandOptionParameters, double>()).Build();
            LastStreet = filter.GetLastStreet();
            foreach (var action in filter.GetAllActions())
                action.PrepareToOverlapCheking();
        }

        public FilterCheckProxy(FilterGroup group)
        {
            HandStrength = new HandStrengthProxy(group.Card);
            LastStreet = group.Street;
        }

        public bool IsPreflopFilter => LastStreet == Streets.Preflop;
    }
}

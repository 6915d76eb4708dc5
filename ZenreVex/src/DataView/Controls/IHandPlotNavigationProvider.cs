using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.Controls
{
    /// <summary>Steps through the hands of the list a hand plot was opened from.</summary>
    public interface IHandPlotNavigationProvider
    {
        bool HasPrevious { get; }
        bool HasNext { get; }
        /// <summary>The previous hand (null when none or it can't be read); it becomes the current one.</summary>
        Hand Previous();
        Hand Next();
    }

    /// <summary>Over hands already loaded.</summary>
    public class HandPlotNavigationProvider : IHandPlotNavigationProvider
    {
        private readonly List<Hand> hands;
        private int index;

        public HandPlotNavigationProvider(List<Hand> hands, int index)
        {
            this.hands = hands;
            this.index = index;
        }

        public bool HasPrevious => index > 0;
        public bool HasNext => index < hands.Count - 1;
        public Hand Previous() => HasPrevious ? hands[--index] : null;
        public Hand Next() => HasNext ? hands[++index] : null;
    }

    /// <summary>Over hand ids; each hand is read from the database when reached.</summary>
    public class HandPlotNavigationProviderLazy : IHandPlotNavigationProvider
    {
        private readonly List<int> handIds;
        private readonly HandsCache handsCache;
        private int index;

        public HandPlotNavigationProviderLazy(List<int> handIds, int index, HandsCache handsCache)
        {
            this.handIds = handIds;
            this.index = index;
            this.handsCache = handsCache;
        }

        public bool HasPrevious => index > 0;
        public bool HasNext => index < handIds.Count - 1;
        public Hand Previous() => HasPrevious ? handsCache.GetHand(handIds[--index]) : null;
        public Hand Next() => HasNext ? handsCache.GetHand(handIds[++index]) : null;
    }
}

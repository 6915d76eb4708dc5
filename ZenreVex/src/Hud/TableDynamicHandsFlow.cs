using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The dynamic hands of one table in the order they come: the hand being played, its game
    /// number, and whether the hero has folded in it.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        private readonly object _sync = new object();
        private Hand _lastHand;

        /// <summary>The game number of the hand being played; -1 before the first.</summary>
        public long СurrentGamenumber { get; private set; } = -1;

        /// <summary>The hero has folded in the hand being played.</summary>
        public bool IsHerosFoldHappened { get; private set; }

        public void OnDynamicHandReceived(Hand hand)
        {
            lock (_sync)
            {
                if (hand.GameNumber != СurrentGamenumber)
                {
                    СurrentGamenumber = hand.GameNumber;
                    IsHerosFoldHappened = false;
                }

                if (hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                    IsHerosFoldHappened = true;
                _lastHand = hand;
            }
        }

        public Hand GetLastHand()
        {
            lock (_sync)
                return _lastHand;
        }
    }
}

using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>Hands read from the database by id, kept once read.</summary>
    public class HandsCache
    {
        private readonly Dictionary<int, Hand> hands = new Dictionary<int, Hand>();

        /// <summary>Null when there is no such hand or it doesn't parse.</summary>
        public Hand GetHand(int handId)
        {
            lock (hands)
            {
                if (!hands.TryGetValue(handId, out Hand hand))
                {
                    hand = HandsFromDatabaseProvider.GetHand(handId);
                    if (hand != null)
                        hands[handId] = hand;
                }
                return hand;
            }
        }
    }
}

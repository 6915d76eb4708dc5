/*
 * Prism event type with an object payload, declared for publishing only.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterKeyNotFound : CompositePresentationEvent<object>
    {
    }
}

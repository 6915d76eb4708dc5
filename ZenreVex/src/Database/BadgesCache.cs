using System.Collections.Generic;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// The ids of the badges each player earns in a game type, evaluated once and kept.
    /// </summary>
    public class BadgesCache : KeyValueCache<PlayerGameTypeId, List<int>>
    {
        public BadgesCache() : base(new BadgesLoader())
        {
        }
    }
}

using System.Collections.Generic;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// Knows which hero plays behind each PokerMaster account Uuid seen in the traffic.
    /// </summary>
    public class PokerMasterSessionService
    {
        private readonly Dictionary<long, string> _heronames = new Dictionary<long, string>();
        private readonly object _lock = new object();

        /// <summary>
        /// Records the hero name of an account, replacing any earlier one.
        /// </summary>
        public void SetHeroname(long uuid, string heroname)
        {
            lock (_lock)
            {
                _heronames[uuid] = heroname;
            }
        }

        /// <summary>
        /// Null when the account is unknown.
        /// </summary>
        public string FindHeroname(long uuid)
        {
            lock (_lock)
            {
                return _heronames.TryGetValue(uuid, out var heroname) ? heroname : null;
            }
        }
    }
}

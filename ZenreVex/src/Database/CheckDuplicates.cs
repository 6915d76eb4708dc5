using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells whether a hand (room, game number) is stored already. The stored game numbers are
    /// read at Reset (or at the first check); a hand answered as new counts as stored from then
    /// on, since the import writes it right away though its COPY commits only at the end.
    /// </summary>
    public class CheckDuplicates
    {
        private readonly GamenumbersDatabaseProvider gamenumbersProvider = new GamenumbersDatabaseProvider();
        private Dictionary<Rooms, HashSet<long>> gamenumbers;

        public void Reset()
        {
            var loaded = gamenumbersProvider.GetGamenumbers();
            lock (this)
                gamenumbers = loaded;
        }

        public bool DoesHandsExistsInDb(Rooms room, long gameNumber)
        {
            if (gamenumbers == null)
                Reset();
            lock (this)
            {
                if (!gamenumbers.TryGetValue(room, out var numbers))
                    gamenumbers.Add(room, numbers = new HashSet<long>());
                return !numbers.Add(gameNumber);
            }
        }
    }
}

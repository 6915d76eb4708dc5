using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// What the imported hands tell about each tournament (buy-in, game, table size, bounty,
    /// starting stack), by tournament id; kept as one large_objects entry.
    /// </summary>
    public class TournamentInfoRepository
    {
        private const string ObjectName = "tournament_infos";

        private Dictionary<long, TournamentInfo> tournaments = new Dictionary<long, TournamentInfo>();
        private TaskCompletionSource<bool> loaded = new TaskCompletionSource<bool>();
        private bool hasChanges;

        public bool IsLoading { get; private set; }

        public void Load()
        {
            IsLoading = true;
            try
            {
                var data = LargeObjectsTableHelper.Load(ObjectName);
                var list = data == null ? new List<TournamentInfo>() : JsonConvert.DeserializeObject<List<TournamentInfo>>(Encoding.UTF8.GetString(data));
                lock (this)
                {
                    // Tournaments imported meanwhile are kept.
                    foreach (var info in tournaments.Values)
                        list.RemoveAll(x => x.Id == info.Id);
                    tournaments = list.Concat(tournaments.Values).ToDictionary(x => x.Id);
                }
            }
            finally
            {
                IsLoading = false;
                loaded.TrySetResult(true);
            }
        }

        /// <summary>
        /// Completes when the running (or a finished) Load has ended.
        /// </summary>
        public Task WaitUntilLoadedAsync() => loaded.Task;

        /// <summary>
        /// Null for a tournament without imported hands.
        /// </summary>
        public TournamentInfo Get(long tournamentId)
        {
            lock (this)
                return tournaments.TryGetValue(tournamentId, out var info) ? info : null;
        }

        /// <summary>
        /// Adds what a tournament hand tells; the starting stack is taken from the first hand seen.
        /// </summary>
        public void ImportHand(Hand hand)
        {
            lock (this)
            {
                if (!tournaments.TryGetValue(hand.TournamentInfo.TournamentId, out var info))
                {
                    tournaments.Add(hand.TournamentInfo.TournamentId, info = new TournamentInfo { Id = hand.TournamentInfo.TournamentId });
                    if (hand.BBAmount > 0 && hand.Players.Count > 0)
                        info.InitialStacksizeInBb = hand.Players.Max(x => x.InitialStacksize) / hand.BBAmount;
                }
                info.Room = hand.Room;
                info.BuyIn = hand.TournamentInfo.BuyInWithRake;
                info.Rake = hand.TournamentInfo.Rake;
                info.Currency = hand.TournamentInfo.Currency;
                info.IsOmaha = hand.IsOmaha;
                info.IsLimit = hand.IsLimit;
                info.TableSize = System.Math.Max(info.TableSize, hand.TableSize);
                info.HasBounty |= hand.Players.Any(x => x.TournamentInfo?.Bounty > 0);
                hasChanges = true;
            }
        }

        /// <summary>
        /// Stores the tournaments when hands were imported since the last save.
        /// </summary>
        public void SaveChanges()
        {
            string json;
            lock (this)
            {
                if (!hasChanges)
                    return;
                json = JsonConvert.SerializeObject(tournaments.Values.ToList());
                hasChanges = false;
            }
            LargeObjectsTableHelper.Save(ObjectName, Encoding.UTF8.GetBytes(json));
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players with built statistics (player_pdi): hands and winnings of each, for the players
    /// list and the reports. Kept up to date with the players that the imports build: read again
    /// when a manual import stops, and from PsdCache for each auto-imported hand.
    /// </summary>
    public class PlayersRepository
    {
        private Dictionary<NicknameRoom, PlayerHandsData> players = new Dictionary<NicknameRoom, PlayerHandsData>();

        public PlayersRepository()
        {
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(a => Load());
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(Update);
        }

        public bool IsLoaded { get; private set; }

        public int PlayersCount
        {
            get
            {
                lock (this)
                    return players.Count;
            }
        }

        public int CashHandsCount
        {
            get
            {
                lock (this)
                    return players.Values.Sum(x => x.WinningsSummary.CashWinData.HandsCount);
            }
        }

        public int TourneyHandsCount
        {
            get
            {
                lock (this)
                    return players.Values.Sum(x => x.WinningsSummary.TournamentsWinData.HandsCount);
            }
        }

        public bool CashHandsMoreThanTournaments => CashHandsCount > TourneyHandsCount;

        public void Load()
        {
            var loaded = new Dictionary<NicknameRoom, PlayerHandsData>();
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT nickname, room_id, winnings_summary, hands_count FROM player_pdi"))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var player = new NicknameRoom(reader.GetString(0), (Rooms)reader.GetInt32(1));
                    loaded[player] = new PlayerHandsData
                    {
                        Player = player,
                        WinningsSummary = reader.IsDBNull(2)
                            ? new PlayerWinningsSummary()
                            : Serializer.Deserialize<PlayerWinningsSummary>(new MemoryStream((byte[])reader.GetValue(2))),
                        HandsCount = reader.IsDBNull(3) ? 0 : reader.GetInt32(3)
                    };
                }
            lock (this)
            {
                players = loaded;
                IsLoaded = true;
            }
        }

        /// <summary>
        /// Takes the hands and winnings of the hand's players from their statistics (players without built hands are left out).
        /// </summary>
        private void Update(Hand hand)
        {
            foreach (var player in hand.Players)
            {
                var psd = Workflow.Get<PsdCache>()?.GetPsd(player.Nickname.ToNicknameRoom(hand.Room));
                if (psd == null || psd.TotalHandsCount == 0)
                    continue;
                PlayerHandsData data;
                lock (psd)
                    data = new PlayerHandsData { Player = psd.Player, WinningsSummary = psd.WinnningsSummary.Clone(), HandsCount = psd.TotalHandsCount };
                lock (this)
                    players[psd.Player] = data;
            }
        }

        /// <summary>
        /// Null for a player without built statistics.
        /// </summary>
        public PlayerHandsData GetPlayer(NicknameRoom player)
        {
            lock (this)
                return players.TryGetValue(player, out var data) ? data : null;
        }

        public IEnumerable<PlayerHandsData> GetAllPlayers()
        {
            lock (this)
                return players.Values.ToList();
        }

        public int GetPlayersCount() => PlayersCount;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Statistics of the players from the hands played at one table window only (the HUD's table
    /// statistics mode), zoom pools apart. Filled from the auto-imported hands (PsdChanged); a
    /// player's statistics are dropped when he leaves an anonymous table (nicknames don't carry over
    /// there), and on other tables once he has been missing from LeftHandsToForget hands in a row.
    /// </summary>
    public class TablesPsdCache
    {
        public const int LeftHandsToForget = 10;

        private readonly object _sync = new object();
        private readonly Dictionary<(IntPtr hwnd, bool isZoom), Dictionary<string, PlayerStatisticsData>> _tables =
            new Dictionary<(IntPtr, bool), Dictionary<string, PlayerStatisticsData>>();
        private readonly Dictionary<(IntPtr hwnd, string nickname), int> _missedHands = new Dictionary<(IntPtr, string), int>();

        public PlayerStatisticsData FindPsd(TablePsdCacheId id, string nickname)
        {
            lock (_sync)
                return _tables.TryGetValue((id.TableHwnd, id.IsZoom), out var players) && players.TryGetValue(nickname, out var psd) ? psd : null;
        }

        /// <summary>Adds a player's checks of one hand played at the table.</summary>
        public void AddHand(TablePsdCacheId id, Hand hand, PlayerCheckData playerData)
        {
            PlayerStatisticsData psd;
            lock (_sync)
            {
                if (!_tables.TryGetValue((id.TableHwnd, id.IsZoom), out var players))
                    _tables.Add((id.TableHwnd, id.IsZoom), players = new Dictionary<string, PlayerStatisticsData>());
                if (!players.TryGetValue(playerData.Player.Nickname, out psd))
                    players.Add(playerData.Player.Nickname, psd = new PlayerStatisticsData { Player = playerData.Player });
            }

            lock (psd)
                BuildStatsHelper.UpdateFiltersData(psd, playerData, hand, true);
        }

        public void RemoveLeavedPlayers(IntPtr tableHwnd, List<string> nicknames)
        {
            lock (_sync)
                foreach (var players in TablesOf(tableHwnd))
                    foreach (var nickname in players.Keys.Except(nicknames).ToList())
                        players.Remove(nickname);
        }

        public void CheckLeavedPlayers(IntPtr tableHwnd, List<string> nicknames)
        {
            lock (_sync)
                foreach (var players in TablesOf(tableHwnd))
                    foreach (var nickname in players.Keys.ToList())
                    {
                        if (nicknames.Contains(nickname))
                        {
                            _missedHands.Remove((tableHwnd, nickname));
                            continue;
                        }

                        _missedHands.TryGetValue((tableHwnd, nickname), out var missed);
                        _missedHands[(tableHwnd, nickname)] = ++missed;
                        if (missed >= LeftHandsToForget)
                        {
                            players.Remove(nickname);
                            _missedHands.Remove((tableHwnd, nickname));
                        }
                    }
        }

        /// <summary>Forgets a closed table.</summary>
        public void RemoveTable(IntPtr tableHwnd)
        {
            lock (_sync)
            {
                _tables.Remove((tableHwnd, false));
                _tables.Remove((tableHwnd, true));
                foreach (var key in _missedHands.Keys.Where(x => x.hwnd == tableHwnd).ToList())
                    _missedHands.Remove(key);
            }
        }

        /// <summary>
        /// A player's own statistics changed by an auto-imported hand (alias records repeat the same
        /// checks and are left out): the checks count for the table the hand was played at.
        /// </summary>
        public void OnPsdChanged(PsdChangedEventArgs e)
        {
            if (e.Hand == null || e.PlayerCheckData == null || e.Psd == null || e.Psd.AliasId != 0)
                return;

            try
            {
                var hwnd = e.Hand.InitTableHwnd().TableHwnd;
                if (hwnd != IntPtr.Zero)
                    AddHand(new TablePsdCacheId { TableHwnd = hwnd, IsZoom = e.Hand.IsZoom }, e.Hand, e.PlayerCheckData);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in TablesPsdCache.OnPsdChanged", ex);
            }
        }

        private IEnumerable<Dictionary<string, PlayerStatisticsData>> TablesOf(IntPtr tableHwnd) =>
            _tables.Where(x => x.Key.hwnd == tableHwnd).Select(x => x.Value).ToList();
    }
}

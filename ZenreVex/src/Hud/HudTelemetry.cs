using System.Collections.Generic;
using System.Linq;
using ZenreVex.Telemetry;

namespace ZenreVex.Hud
{
    /// <summary>
    /// HUD usage reported with the closing event: how many tables carried a HUD at most and
    /// most often. The HUD reports each change of its table count.
    /// </summary>
    public static class HudTelemetry
    {
        private static readonly Dictionary<int, int> timesPerTablesCount = new Dictionary<int, int>();

        public static void OnTablesCountChanged(int tablesCount)
        {
            lock (timesPerTablesCount)
            {
                timesPerTablesCount.TryGetValue(tablesCount, out int times);
                timesPerTablesCount[tablesCount] = times + 1;
            }
        }

        public static Dictionary<string, string> GetProperties()
        {
            lock (timesPerTablesCount)
            {
                var properties = new Dictionary<string, string>();
                if (timesPerTablesCount.Count > 0)
                {
                    properties[TeleMetrics.MaxTablesCount] = timesPerTablesCount.Keys.Max().ToString();
                    properties[TeleMetrics.MostOftenTablesCount] = timesPerTablesCount.OrderByDescending(x => x.Value).First().Key.ToString();
                }

                return properties;
            }
        }
    }
}

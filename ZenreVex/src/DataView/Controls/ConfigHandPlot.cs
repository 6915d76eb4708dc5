using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView.Controls
{
    /// <summary>Hand plot settings.</summary>
    [Serializable]
    [ProtoContract]
    public class ConfigHandPlot : SingleFileObject<ConfigHandPlot>
    {
        private static ConfigHandPlot instance;
        private HandPlotOptions options;

        [ProtoMember(1)]
        public bool ShowAmountsInBb = true;

        [ProtoMember(2)]
        public bool ShowPlayersStats = true;

        public static ConfigHandPlot I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigHandPlot().Load()); }

        /// <summary>The options the next hand plot window opens with (one instance, so a player set here is seen by it).</summary>
        public HandPlotOptions ToHandPlotOptions()
        {
            if (options == null)
                options = new HandPlotOptions();
            options.ShowAmountsInBb = ShowAmountsInBb;
            options.ShowPlayersStats = ShowPlayersStats;
            return options;
        }
    }

    public class HandPlotOptions
    {
        public bool ShowAmountsInBb;
        public bool ShowPlayersStats;
        /// <summary>The player drawn highlighted and put on the preferred seat.</summary>
        public string HighlightedPlayer;
    }
}

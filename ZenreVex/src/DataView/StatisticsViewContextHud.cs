using ZenreVex.Hud;

namespace ZenreVex.DataView
{
    public partial class StatisticsViewContext
    {
        // Held as object: TableHudManager holds WPF fields, and a field of its type would keep a host
        // without WPF (the tests under Mono) from loading the context at all.
        private object tableHudManager;

        /// <summary>The HUD of the table the view is on (HUD panels and menu); null elsewhere.</summary>
        public TableHudManager TableHudManager
        {
            get => (TableHudManager)tableHudManager;
            set => tableHudManager = value;
        }
    }
}

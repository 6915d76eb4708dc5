using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The tabbed pages of a HUD or popup profile.
    /// </summary>
    [ProtoContract]
    public class Popup
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages = new List<StatPage>();
        [ProtoMember(2)]
        public string Background;
        [ProtoMember(3)]
        public PopupTabsPlacement TabsPlacement;
        [ProtoMember(4)]
        public bool IsSmallerTabsSize;

        public Popup()
        {
        }

        public Popup(IEnumerable<StatPage> statPages)
        {
            StatPages = statPages.ToList();
        }

        public List<StatPageItem> GetAllStatPageItems() => StatPages.SelectMany(x => x.StatPageItems).ToList();

        /// <summary>
        /// The cells of every stats table on every page.
        /// </summary>
        public List<StatsTableCell> GetAllCells() =>
            GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().SelectMany(x => x.Cells).ToList();
    }
}

using System;
using System.Linq;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One element placed on a page: a stats table, a preflop diagram or a hands list.
    /// </summary>
    [ProtoContract]
    public class StatPageItem
    {
        [ProtoMember(1)]
        private double x;
        [ProtoMember(2)]
        private double y;
        [ProtoMember(3)]
        private double width;
        [ProtoMember(4)]
        private double height;
        [ProtoMember(5)]
        public DisplayOptions DisplayOptions;
        [ProtoMember(6)]
        public BorderOptions Border;
        [ProtoMember(7)]
        public bool IsDisplayOptionsHidden;
        [ProtoMember(8)]
        public ProtoObject Content;
        /// <summary>
        /// The item's identity from the editor (StatPageItemViewModel.IdInPage) to the HUD, which keeps
        /// the places dragged there by it; a new item gets its own.
        /// </summary>
        [ProtoMember(9)]
        public Guid IdInPage = Guid.NewGuid();

        public Rect Bounds
        {
            get { return new Rect(x, y, width, height); }
            set { x = value.X; y = value.Y; width = value.Width; height = value.Height; }
        }

        public int? ContentFilterId => (Content as IFilterContainer)?.FilterId;

        /// <summary>
        /// Items with nothing but text show even where statistics are prohibited.
        /// </summary>
        public bool ShouldBeShownIfStatisticsProhibited => Content is StatsTable table && table.Cells.All(c => c.Content == null || c.IsTextual);

        public DisplayOptions GetOrCreateDisplayOptions() => DisplayOptions ?? (DisplayOptions = new DisplayOptions());

        /// <summary>
        /// A table with a cell meant for the hero is shown on the hero too.
        /// </summary>
        public bool ShowOnHero() => Content is StatsTable table && table.Cells.Any(c => c.ShowOnlyOnHero);
    }
}

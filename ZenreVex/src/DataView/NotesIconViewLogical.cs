/*
 * Builds a notes icon view for a stat cell. It passes the stat data's alias key and game type
 * option, along with the context, into a new view model.
 */
using ZenreVex.DataModel;
using System.Windows;

namespace ZenreVex.DataView
{
    public class NotesIconViewLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData statData;
        private readonly StatisticsViewContext Context;

        public NotesIconViewLogical(StatisticsViewData statData, StatisticsViewContext context)
        {
            this.statData = statData;
            Context = context;
        }

        /// <summary>
        /// The icon gets a fixed height of 15 and a minimum width of 20, and SetProperties then
        /// runs on the new view.
        /// </summary>
        public override FrameworkElement GetRootView() => SetProperties(new NotesIconManualView()
        {
            DataContext = new NotesIconManualViewModel(statData.PlayerAliasKey, statData.GameTypeOption, Context),
            Height = 15,
            MinWidth = 20
        });

        public override string ToString() => "NI";
    }
}

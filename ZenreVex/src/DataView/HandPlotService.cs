/*
 * Opens a hand plot window for one hand and gives it a navigation provider so the window can step
 * through the hands around it. OpenFromHandViewProps first sets the highlighted player on the hand
 * plot options. For a marked-hands list it builds an eager provider over full Hand objects.
 * Otherwise it builds a lazy provider over database ids, backed by a new HandsCache.
 * OpenHandPlotWindow then creates the view model, places the window to fit the monitor and shows
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView.Controls;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandPlotService
    {
        #region Methods       
        public static void OpenFromHandViewProps(HandViewProps props)
        {
            if (props == null)
            {
                throw new ArgumentNullException(nameof(props));
            }
            IHandPlotNavigationProvider navigationProvider = null;
            ConfigHandPlot.I.ToHandPlotOptions().HighlightedPlayer = props.ProvidePlayerInFocus();
            // The marked-hands branch casts the provider to a list of HandViewProps; other
            // contexts go through GetReplayerHandList and ids instead.
            if (props.Context != null && props.Context.IsMarkedHandsList)
            {
                var handsCollection = (props.Context.ReplayerHandListProvider as IList<HandViewProps>).Select(x => x.Hand).ToList();
                int handIndex = handsCollection.IndexOf(props.Hand);
                // If the opened hand is not in the list, it is put at the front and selected, so
                // navigation always starts on it; for example, opening C from [A, B] gives [C, A,
                // B] at index 0.
                if (handIndex == -1)
                {
                    handIndex = 0;
                    handsCollection.Insert(0, props.Hand);
                }
                navigationProvider = new HandPlotNavigationProvider(handsCollection, handIndex);
            }
            else
            {
                var handIds = props.Context?.ReplayerHandListProvider?.GetReplayerHandList(props.Hand).Select(x => x.HandId)
                    .ToList();
                // With no context or provider the chain yields null, so an empty list is used and
                // the hand becomes a one-item list.
                if (handIds == null)
                {
                    handIds = new List<int>();
                }
                var index = handIds.IndexOf(props.Hand.IdInDatabase);
                // Same front-insert rule as above, matched by database id.
                if (index == -1)
                {
                    handIds.Insert(0, props.Hand.IdInDatabase);
                    index = 0;
                }
                navigationProvider = new HandPlotNavigationProviderLazy(handIds, index, new HandsCache());
            }
            OpenHandPlotWindow(props.Hand, navigationProvider);
        }

        public static void OpenHandPlotWindow(ParseAndProcess.Hand hand,
            IHandPlotNavigationProvider navigationProvider)
        {
            HandPlotWindowViewModel viewModel = new HandPlotWindowViewModel(hand, 
                                                      navigationProvider, null, Workflow.Get<PlayersBaseStatsRepository>(), ConfigHandPlot.I.ToHandPlotOptions());
            var handPlotWindow = new HandPlotWindow();
            handPlotWindow.DataContext = viewModel;

            WindowPositionHelper.AdjustPositionToFitMonitor(ZenreVex.Common.WindowsPositionHelper.SetOpenToFitWorkingArea(handPlotWindow)).Show();
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One report: the player's cash or tournament hands that pass the applied filter, grouped by
    /// the report's policy into rows, sorted by its sorter. Built on Update, off the UI thread.
    /// </summary>
    public class ReportViewModel : ObservableObject
    {
        private readonly IActiveReportFilterProvider filterProvider;
        private CancellationTokenSource updating;
        private ObservableCollection<WinningsReportRow> rows = new ObservableCollection<WinningsReportRow>();

        public ReportViewModel(string title, bool isTourney, IReportGroupPolicy policy, ICustomSorter sorter, IActiveReportFilterProvider filterProvider)
        {
            Title = title;
            IsTourney = isTourney;
            Policy = policy;
            Sorter = sorter;
            this.filterProvider = filterProvider;
        }

        public string Title { get; }

        public bool IsTourney { get; }

        public IReportGroupPolicy Policy { get; }

        public ICustomSorter Sorter { get; }

        public PlayerStatisticsData Psd { get; set; }

        /// <summary>The rows match the current Psd and filter.</summary>
        public bool IsUpdated { get; set; }

        public ObservableCollection<WinningsReportRow> Rows
        {
            get => rows;
            private set
            {
                rows = value;
                RaisePropertyChanged();
            }
        }

        public WinningsReportRow Total { get; private set; }

        /// <summary>
        /// Rebuilds the rows; an update still running is cancelled, and a cancelled one leaves the
        /// rows and IsUpdated alone.
        /// </summary>
        public async Task Update()
        {
            CancelUpdating();
            // Kept both in the field and in a local. After a later Update replaces the field, this
            // call still checks its own source.
            var cancellation = updating = new CancellationTokenSource();
            // Psd and the filter are read before Task.Run, so changes made after this point do not
            // affect this build.
            var psd = Psd;
            var filter = filterProvider?.ActiveFilter;
            var built = await Task.Run(() => BuildRows(psd, filter, cancellation.Token));
            // A cancelled build may stop partway. Its result is dropped, so partial rows are never
            // shown.
            if (cancellation.IsCancellationRequested)
                return;

            Total = built.Item2;
            Rows = new ObservableCollection<WinningsReportRow>(built.Item1);
            RaisePropertyChanged(nameof(Total));
            // Only a completed update sets this; nothing here clears it.
            IsUpdated = true;
        }

        public void CancelUpdating()
        {
            updating?.Cancel();
        }

        private Tuple<List<WinningsReportRow>, WinningsReportRow> BuildRows(PlayerStatisticsData psd, ReportFilter filter, CancellationToken token)
        {
            var groups = new Dictionary<object, WinningsReportRow>();
            var total = new WinningsReportRow { Title = "Total" };
            if (psd != null)
            {
                // With no active filter, every hand counts.
                var helper = filter == null ? null : new ReportFilterHelper(filter, psd, IsTourney);
                List<ReportHandData> hands;
                // The hands are copied under a lock on psd, then read outside it.
                lock (psd)
                    hands = (IsTourney ? psd.TourneysDatas : psd.CashDatas).ToList();
                foreach (var hand in hands)
                {
                    // Checked per hand. The break returns partial rows, which Update then drops.
                    if (token.IsCancellationRequested)
                        break;
                    if (helper != null && !helper.ProcessReportHandData(hand))
                        continue;
                    // The group object is both the dictionary key and the row title, so its
                    // equality decides which hands share a row.
                    var group = Policy.GetGroup(hand);
                    if (!groups.TryGetValue(group, out var row))
                        groups.Add(group, row = new WinningsReportRow { Title = group });
                    row.Add(hand);
                    total.Add(hand);
                }
            }

            var list = groups.Values.ToList();
            // Without a sorter, the rows are left unsorted.
            if (Sorter != null)
                list.Sort(Sorter.Compare);
            return Tuple.Create(list, total);
        }
    }
}

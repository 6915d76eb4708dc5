using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public partial class ReportHandDataFilterViewModel
    {
        /// <summary>
        /// Every edit of a setting republishes the filter to the observer (none while SetModel loads).
        /// </summary>
        public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver observer) : base(model, true)
        {
            changeObserver = observer;
            AvailableRooms = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms?>()).ToList();
            PropertyChanged += dlg_PropertyChanged;
        }
    }
}

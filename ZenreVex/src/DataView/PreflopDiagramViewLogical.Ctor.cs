using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.Poker.Entities;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramViewLogical
    {
        /// <summary>
        /// The cells (and, with restrictions, the range groups) are filled here from the player's
        /// data for the diagram's filter, so the view builds from them.
        /// </summary>
        /// <param name="isSolver">take the solver's hands (solverIdx) instead of the player's</param>
        /// <param name="rangeToIntersect">only the hands within this range count (range research)</param>
        public PreflopDiagramViewLogical(PreflopDiagramOptions options, StatisticsViewData data, StatisticsViewContext ctx,
            bool isSolver = false, int solverIdx = 0, PreflopRangeHoldem rangeToIntersect = null)
        {
            _options = options;
            _data = data;
            _ctx = ctx;
            _isSolver = isSolver;
            _solverIdx = solverIdx;
            _rangeToIntersect = rangeToIntersect;
            _size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(options.SizeId);
            Cells = new List<PreflopDiagramCellRenderData>();
            FillCalledHandsAndRaiseHands();
        }
    }
}

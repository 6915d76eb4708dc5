/*
 * Plain holder for one drawn preflop diagram cell: the hand ids it covers, a nullable raise flag
 * and its cell number.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellDrawnElement
    {
        public List<Int32> HandsIds;
        public Boolean? IsRaiseCell;
        public Int32 CellNmb;

        public PreflopDiagramCellDrawnElement(List<int> handsIds, bool? isRaiseCell, int cellNmb)
        {
            HandsIds = handsIds;
            IsRaiseCell = isRaiseCell;
            CellNmb = cellNmb;
        }
    }
}

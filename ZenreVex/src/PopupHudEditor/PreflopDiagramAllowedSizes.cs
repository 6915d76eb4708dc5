using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The fixed sizes a preflop diagram can take, in ascending edge order. The edge is the side
    /// of the whole 13x13 grid, a multiple of 13; larger sizes add grid lines and card markers.
    /// </summary>
    public static class PreflopDiagramAllowedSizes
    {
        public static readonly List<PreflopDiagramSize> Sizes = new List<PreflopDiagramSize>
        {
            Size(0, 104, false, false),
            Size(1, 130, false, false),
            Size(2, 156, true, false),
            Size(3, 182, true, false),
            Size(4, 208, true, false),
            Size(5, 260, true, true),
            Size(6, 325, true, true),
            Size(7, 390, true, true),
        };

        /// <summary>
        /// An unknown id gives the smallest size.
        /// </summary>
        public static PreflopDiagramSize GetPreflopDiagramSize(int id)
        {
            return Sizes.FirstOrDefault(x => x.Id == id) ?? Sizes[0];
        }

        public static PreflopDiagramSize GetNearestSize(double edge)
        {
            return Sizes.OrderBy(x => Math.Abs(x.Edge - edge)).First();
        }

        private static PreflopDiagramSize Size(int id, double edge, bool showGridLines, bool showCardMarkers)
        {
            return new PreflopDiagramSize { Id = id, Edge = edge, ShowGridLines = showGridLines, ShowCardMarkers = showCardMarkers };
        }
    }
}

/*
 * Orders winnings report rows by the game type stored in each row's Title. The first key is the
 * big blind amount, then table size, then the no-limit, pot-limit, limit, Zoom and cap flags. Each
 * key is checked only when all earlier keys are equal, and SortDirection flips every result.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Common;
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [UsedImplicitly]
    public class ResultsReportSorter : ICustomSorter
    {
        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            ReportGameType xR = x.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
            ReportGameType yR = y.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();

            // Descending negates each comparison instead of swapping x and y.
            var sortMultiplyer = SortDirection == ListSortDirection.Ascending ? 1 : -1;

            if (xR.BBAmount != yR.BBAmount)
                return xR.BBAmount > yR.BBAmount ? sortMultiplyer : -sortMultiplyer;

            if (xR.TableSize != yR.TableSize)
                return xR.TableSize > yR.TableSize ? sortMultiplyer : -sortMultiplyer;

            // In ascending order the row with the flag set sorts after the one without. For
            // example, a no-limit row against a non-no-limit row returns 1.
            if (xR.IsNoLimit != yR.IsNoLimit)
                return xR.IsNoLimit ? sortMultiplyer : -sortMultiplyer;

            if (xR.IsPotLimit != yR.IsPotLimit)
                return xR.IsPotLimit ? sortMultiplyer : -sortMultiplyer;

            if (xR.IsLimit != yR.IsLimit)
                return xR.IsLimit ? sortMultiplyer : -sortMultiplyer;

            if (xR.IsZoom != yR.IsZoom)
                return xR.IsZoom ? sortMultiplyer : -sortMultiplyer;

            if (xR.IsCap != yR.IsCap)
                return xR.IsCap ? sortMultiplyer : -sortMultiplyer;

            // Rows that match on all seven keys compare as equal, so their order is left to the
            // sort.
            return 0;
        }
    }
}

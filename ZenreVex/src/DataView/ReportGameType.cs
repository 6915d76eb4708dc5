/*
 * Describes the game a report hand was played in and renders it as a short label.
 * FromReportHandData copies the hand's flags. It treats a hand that is neither limit nor pot limit
 * as no limit, and a hand that began with two players as heads-up. ToString builds the label from
 * those fields.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opponent game type.
    /// </summary>
    public struct ReportGameType
    {
        #region Fields

        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;

        public int TableSize;
        public int BBAmount;
        public Currencies Currency;
        public bool HasStraddle;
        public bool IsOmaha;

        #endregion

        #region Static Methods

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            var tourney = data.IsTourney;

            ReportGameType gameType = new ReportGameType
            {
                IsNoLimit = !data.IsLimit && !data.IsPotLimit,
                IsLimit = data.IsLimit,
                IsPotLimit = data.IsPotLimit,
                IsCash = !tourney,
                IsTourney = tourney,
                IsCap = data.IsCap,
                IsZoom = data.IsZoom,
                TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize,
                BBAmount = data.BBAmount,
                Currency = data.Currency,
                HasStraddle = data.HasStraddle,
                IsOmaha = data.IsOmaha
            };

            return gameType;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Limit labels divide BBAmount by 100 with integer division and double that for the
            // second bet, so 250 gives "LIM 2/4" with the currency abbreviation. Omaha is always
            // labelled PL. Other games show NL or PL with the raw BBAmount. A table size of 2
            // reads "HU", otherwise for example "6max".
            string gameType = IsLimit
                                  ? $"LIM {BBAmount / 100}{Currency.ToAbbreviation()}/{BBAmount / 100 * 2}{Currency.ToAbbreviation()}, {(TableSize == 2 ? "HU" : TableSize + "max")}"
                                  : IsOmaha
                                        ? $"Omaha PL {BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : "")}, {(TableSize == 2 ? "HU" : TableSize + "max")}"
                                        : $"{(IsNoLimit ? "NL " : (IsLimit ? "LIM " : "PL "))}{BBAmount}{Currency.ToAbbreviation()}{(HasStraddle ? ", Straddle" : "")}, {(TableSize == 2 ? "HU" : TableSize + "max")}";

            // Cap and fast-table tags are appended after the base label.
            if (IsCap)
                gameType += ", CAP";
            if (IsZoom)
                gameType += ", Fast";

            return gameType;
        }

        #endregion
    }
}

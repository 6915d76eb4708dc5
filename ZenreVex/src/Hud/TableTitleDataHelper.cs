using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What a poker client's table window title tells about the table: its name (the title up to the
    /// first " - " or " / "), tournament, zoom, game and currency.
    /// </summary>
    public class TableTitleDataHelper
    {
        public readonly Rooms Room;

        public TableTitleDataHelper(Rooms room)
        {
            Room = room;
        }

        /// <summary>
        /// Reads the live window title, whereas GetData works on any title string.
        /// </summary>
        public virtual string GetTitle(IntPtr tableHwnd) => WinApiHelper.GetWindowTitle(tableHwnd);

        public TableTitleData GetData(string title)
        {
            var name = title;
            // Each cut works on the already-cut name, so the name ends at whichever separator
            // comes first: "A / B - C" becomes "A". A separator at index 0 cuts nothing.
            foreach (var separator in new[] { " - ", " / " })
            {
                var i = name.IndexOf(separator, StringComparison.Ordinal);
                if (i > 0)
                    name = name.Substring(0, i);
            }

            // A tournament's buy-in is written as "$10+$1" (buy-in + fee).
            var buyIn = Regex.Match(title, @"[$€£₹]?(\d+(?:\.\d+)?)\+[$€£₹]?\d+(?:\.\d+)?");

            // Only the buy-in group is kept, parsed with '.' as the decimal point: "$10+$1" gives
            // 10. Flags match case-insensitive substrings anywhere in the title. "No Limit" and
            // "Pot Limit" are not Limit unless "Fixed Limit" is also present. € is checked before
            // £ and ₹, and no sign means dollars.
            return new TableTitleData
            {
                BuyIn = buyIn.Success ? double.Parse(buyIn.Groups[1].Value, CultureInfo.InvariantCulture) : 0,
                TableName = name.Trim(),
                IsTourney = Contains(title, "Tournament") || Contains(title, "Tourney") || Contains(title, "Sit & Go") || Contains(title, "SNG"),
                IsZoom = Contains(title, "Zoom") || Contains(title, "Fast") || Contains(title, "Rush") || Contains(title, "Snap"),
                IsOmaha = Contains(title, "Omaha") || Contains(title, "PLO"),
                IsPotLimit = Contains(title, "Pot Limit") || Contains(title, "PLO"),
                IsLimit = Contains(title, "Limit") && !Contains(title, "No Limit") && !Contains(title, "Pot Limit")
                    || Contains(title, "Fixed Limit"),
                Currency = title.Contains("€") ? Currencies.Euro : title.Contains("£") ? Currencies.Pound : title.Contains("₹") ? Currencies.IndianRupee : Currencies.Dollar
            };
        }

        private static bool Contains(string title, string part) => title.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public class TableTitleData
    {
        public string TableName;
        public bool IsTourney, IsZoom, IsOmaha, IsLimit, IsPotLimit;
        public Currencies Currency;
        /// <summary>A tournament's buy-in without the fee; 0 when the title has none.</summary>
        public double BuyIn;
    }

    public static class TableTitleDataHelperFactory
    {
        public static TableTitleDataHelper GeTableTitleDataHelper(Rooms room) => new TableTitleDataHelper(room);
    }
}

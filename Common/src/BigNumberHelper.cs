using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Short form of a whole number: below 1000 as it is, then thousands "k" and millions "M"
    /// with at most one decimal (1500 gives "1.5k", 2000000 gives "2M").
    /// </summary>
    public static class BigNumberHelper
    {
        public static string GetFormatted(int value)
        {
            int abs = Math.Abs(value);
            if (abs < 1000)
                return value.ToString(CultureInfo.InvariantCulture);
            if (abs < 1000000)
                return Math.Round(value / 1000.0, 1).ToString(CultureInfo.InvariantCulture) + "k";
            return Math.Round(value / 1000000.0, 1).ToString(CultureInfo.InvariantCulture) + "M";
        }
    }
}

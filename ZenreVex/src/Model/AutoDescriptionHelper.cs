using System;
using System.Reflection;
using System.Text.RegularExpressions;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>Texts of parameters and ranges for the generated descriptions.</summary>
    public static class AutoDescriptionHelper
    {
        /// <summary>The parameter's name split into words ("IsFirstRaiseOnStreet" -> "Is first raise on street").</summary>
        public static string GetDescription<T>(T par) where T : struct, Enum => SplitWords(par.ToString());

        /// <summary>
        /// The range described under the resx string named fieldName in resxType (the field name
        /// split into words when there is none).
        /// </summary>
        public static string GetRangeDescription(Range range, string fieldName, Type resxType)
        {
            string label = resxType.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string;
            return range.GetDescription(label ?? SplitWords(fieldName), 2);
        }

        public static string SplitWords(string name)
        {
            string words = Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
            return words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
        }
    }
}

/*
 * Extension methods that classify a single char by plain comparisons against fixed ranges or
 * character sets, with no culture or Unicode category lookup.
 */
using System.Runtime.CompilerServices;

namespace Common
{
    public static class CharExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPointOrComma(this char c)
        {
            return c == '.' || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNonZeroDigit(this char c)
        {
            // Unlike IsDigit, this excludes '0'.
            return '1' <= c && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigit(this char c)
        {
            return '0' <= c && c <= '9';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitOrComma(this char c)
        {
            return '0' <= c && c <= '9' || c == ',';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitPointOrComma(this char c)
        {
            // Same digit range as IsDigit, plus the point and comma accepted by IsPointOrComma.
            return '0' <= c && c <= '9' || c.IsPointOrComma();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardRank(this char c)
        {
            // The digit range starts at '2', so '0' and '1' are rejected; the letters must be
            // uppercase.
            return '2' <= c && c <= '9' || c == 'A' || c == 'K' || c == 'Q' || c == 'J' || c == 'T';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCardSuit(this char c)
        {
            // Only lowercase letters match, so 'H' or 'S' return false.
            return c == 'h' || c == 'c' || c == 's' || c == 'd';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCurrencyChar(this char c)
        {
            // Exactly these four symbols count; any other currency sign returns false.
            return c == '$' || c == '£' || c == '€' || c == '¥';
        }
    }
}

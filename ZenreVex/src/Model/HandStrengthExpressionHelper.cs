using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// Evaluates a boolean expression of True/False (any case), ! (not), &amp; (and), | (or) and
    /// parentheses; ! binds tightest, then &amp;, then |. Whitespace is ignored; an empty expression
    /// is true.
    /// </summary>
    public static class HandStrengthExpressionHelper
    {
        public static bool Evaluate(string expression)
        {
            // Only spaces are removed. Literals are matched in lower case, so "TRUE" and "True"
            // both parse.
            string s = expression.Replace(" ", "").ToLowerInvariant();
            if (s.Length == 0)
                return true;
            int pos = 0;
            bool result = ParseOr(s, ref pos);
            // Input left over after a full expression, such as "true)", is an error rather than
            // being ignored.
            if (pos != s.Length)
                throw new FormatException($"Unexpected '{s[pos]}' at {pos} in \"{expression}\"");
            return result;
        }

        private static bool ParseOr(string s, ref int pos)
        {
            bool value = ParseAnd(s, ref pos);
            while (pos < s.Length && s[pos] == '|')
            {
                pos++;
                // |= is used rather than ||, because the right operand must still be parsed so
                // that pos moves past it.
                value |= ParseAnd(s, ref pos);
            }
            return value;
        }

        private static bool ParseAnd(string s, ref int pos)
        {
            bool value = ParseUnary(s, ref pos);
            while (pos < s.Length && s[pos] == '&')
            {
                pos++;
                value &= ParseUnary(s, ref pos);
            }
            return value;
        }

        private static bool ParseUnary(string s, ref int pos)
        {
            if (pos >= s.Length)
                throw new FormatException("Unexpected end of expression \"" + s + "\"");
            if (s[pos] == '!')
            {
                pos++;
                // The recursion allows stacked negation, so "!!true" is true.
                return !ParseUnary(s, ref pos);
            }
            if (s[pos] == '(')
            {
                pos++;
                bool value = ParseOr(s, ref pos);
                if (pos >= s.Length || s[pos] != ')')
                    throw new FormatException("Missing ')' in \"" + s + "\"");
                pos++;
                return value;
            }
            foreach (var literal in new[] { "true", "false" })
            {
                // A literal matches only in full; "tru" at the end compares unequal and falls
                // through to the throw.
                if (string.CompareOrdinal(s, pos, literal, 0, literal.Length) == 0)
                {
                    pos += literal.Length;
                    return literal == "true";
                }
            }
            throw new FormatException($"Unexpected '{s[pos]}' at {pos} in \"{s}\"");
        }
    }
}

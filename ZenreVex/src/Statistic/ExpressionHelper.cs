using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Statistic
{
    /// <summary>
    /// Evaluates a StatisticalExpression over a player's statistics. Syntax: <c>[12]</c> is the stat
    /// of the filter with id 12 in percent (NaN when the player has no opportunities of it); numbers
    /// such as <c>3</c> or <c>2.5</c>; <c>+ - * /</c> and parentheses; comparisons
    /// <c>&lt; &lt;= &gt; &gt;= == !=</c>, which are false when a side is NaN; <c>&amp;&amp; || !</c>
    /// on booleans. Precedence from loosest: ||, &amp;&amp;, comparison, + -, * /, unary ! -.
    /// E.g. <c>[12] &gt; 30 &amp;&amp; ([14] - [12]) / 2 &lt; 5</c>. The result is a double or a bool.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// Two-character operators come before the single-character class, so "&lt;=" is one token;
        /// a lone "=" matches nothing. Group 1 is the token without its leading whitespace.
        /// </summary>
        private static readonly Regex Token = new Regex(@"\s*(\[\d+\]|\d+(\.\d+)?|&&|\|\||<=|>=|==|!=|[-+*/()<>!])");

        /// <summary>The result (a double or a bool); throws FormatException on a malformed expression.</summary>
        public static object Evaluate(StatisticalExpression expression, GameTypeStatData data)
        {
            var parser = new Parser(Tokenize(expression.Value), data);
            object result = parser.Or();
            // Without this check trailing tokens would be dropped silently: "1 2" would give 1.
            if (parser.Pos != parser.Tokens.Count)
                throw new FormatException($"Unexpected '{parser.Tokens[parser.Pos]}' in \"{expression.Value}\"");
            return result;
        }

        /// <summary>The result, or null when there is no expression or it is malformed (or its numbers overflow).</summary>
        public static object TryEvaluate(StatisticalExpression expression, GameTypeStatData data)
        {
            try
            {
                return expression?.Value == null ? null : Evaluate(expression, data);
            }
            catch (Exception)
            {
                // Every exception is caught, so an id too large for int, which makes int.Parse
                // throw OverflowException, also gives null.
                return null;
            }
        }

        /// <summary>The ids of the filters the expression refers to.</summary>
        public static IEnumerable<int> GetFilterIds(StatisticalExpression expression) =>
            expression?.Value == null
                ? Enumerable.Empty<int>()
                : Regex.Matches(expression.Value, @"\[(\d+)\]").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));

        private static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            int pos = 0;
            // Stops once only whitespace is left, so trailing spaces are allowed. An empty or
            // blank string gives no tokens, which Unary then rejects.
            while (!string.IsNullOrWhiteSpace(s.Substring(pos)))
            {
                Match m = Token.Match(s, pos);
                // Match(s, pos) searches on past pos, so a later match would skip unknown
                // characters. Requiring it at pos rejects them: in "1 # 2" the match at " 2" is
                // not at pos.
                if (!m.Success || m.Index != pos)
                    throw new FormatException($"Unexpected character at {pos} in \"{s}\"");
                tokens.Add(m.Groups[1].Value);
                // m.Length includes the whitespace before the token.
                pos += m.Length;
            }
            return tokens;
        }

        private class Parser
        {
            public readonly List<string> Tokens;
            public int Pos;
            private readonly GameTypeStatData data;

            public Parser(List<string> tokens, GameTypeStatData data)
            {
                Tokens = tokens;
                this.data = data;
            }

            private bool Take(string token)
            {
                if (Pos >= Tokens.Count || Tokens[Pos] != token)
                    return false;
                Pos++;
                return true;
            }

            /// <summary>
            /// Booleans and numbers never convert into each other: "[1] + ([2] &gt; 3)" throws.
            /// </summary>
            private static bool Bool(object o) => o is bool b ? b : throw new FormatException($"A boolean expected, not {o}");

            private static double Number(object o) => o is double d ? d : throw new FormatException($"A number expected, not {o}");

            public object Or()
            {
                object left = And();
                while (Take("||"))
                {
                    // Both operands are always evaluated, with no short-circuit, so a non-boolean
                    // on the right throws even when the left already decides.
                    bool right = Bool(And());
                    left = Bool(left) || right;
                }
                return left;
            }

            private object And()
            {
                object left = Comparison();
                while (Take("&&"))
                {
                    bool right = Bool(Comparison());
                    left = Bool(left) && right;
                }
                return left;
            }

            private object Comparison()
            {
                object left = Sum();
                string op = Pos < Tokens.Count ? Tokens[Pos] : null;
                // Only one comparison is taken per level. In "1 < 2 < 3" the second "<" is left
                // over, and Evaluate throws.
                if (op != "<" && op != "<=" && op != ">" && op != ">=" && op != "==" && op != "!=")
                    return left;
                Pos++;
                double a = Number(left), b = Number(Sum());
                // Either side NaN makes every comparison false, "!=" included, although NaN != x
                // is true in plain C#; so a stat with no opportunities passes no test.
                if (double.IsNaN(a) || double.IsNaN(b))
                    return false;
                switch (op)
                {
                    case "<": return a < b;
                    case "<=": return a <= b;
                    case ">": return a > b;
                    case ">=": return a >= b;
                    case "==": return a == b;
                    default: return a != b;
                }
            }

            private object Sum()
            {
                object left = Product();
                while (Pos < Tokens.Count && (Tokens[Pos] == "+" || Tokens[Pos] == "-"))
                {
                    string op = Tokens[Pos++];
                    double right = Number(Product());
                    // Left-associative: "8 - 2 - 1" is 5.
                    left = op == "+" ? Number(left) + right : Number(left) - right;
                }
                return left;
            }

            private object Product()
            {
                object left = Unary();
                while (Pos < Tokens.Count && (Tokens[Pos] == "*" || Tokens[Pos] == "/"))
                {
                    string op = Tokens[Pos++];
                    double right = Number(Unary());
                    // Division by zero throws nothing: 1 / 0 is infinity and 0 / 0 is NaN, which
                    // then fails every comparison.
                    left = op == "*" ? Number(left) * right : Number(left) / right;
                }
                return left;
            }

            private object Unary()
            {
                // "!" takes only the next unary operand, so "![12] > 30" applies "!" to a number
                // and throws; "!([12] > 30)" is needed.
                if (Take("!"))
                    return !Bool(Unary());
                // Unary minus binds tighter than "*": "-2 * 3" is (-2) * 3.
                if (Take("-"))
                    return -Number(Unary());
                if (Take("("))
                {
                    object value = Or();
                    if (!Take(")"))
                        throw new FormatException("Missing ')'");
                    return value;
                }
                if (Pos >= Tokens.Count)
                    throw new FormatException("Unexpected end of expression");
                string token = Tokens[Pos++];
                if (token[0] == '[')
                    return data?.GetStatData(int.Parse(token.Trim('[', ']'), CultureInfo.InvariantCulture))?.StatValueDouble() ?? double.NaN;
                if (char.IsDigit(token[0]))
                    return double.Parse(token, CultureInfo.InvariantCulture);
                throw new FormatException($"Unexpected '{token}'");
            }
        }
    }
}

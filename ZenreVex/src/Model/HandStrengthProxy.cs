using System.Collections.Generic;
using System.Text;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand-strength card as a boolean expression over its cells: each cell is a key "[n]" in
    /// Exression (e.g. "[0]&amp;!([1]|[2])") and in Cells, so a checker replaces the keys with
    /// True/False and evaluates the string.
    /// </summary>
    public class HandStrengthProxy
    {
        public readonly string Exression;
        public readonly Dictionary<string, HandStrengthCardCell> Cells = new Dictionary<string, HandStrengthCardCell>();

        public HandStrengthProxy(HandStrengthCard card)
        {
            Exression = card == null ? string.Empty : Write(card);
        }

        public bool IsSingleCellExpression => Cells.Count == 1 && Cells.ContainsKey(Exression);

        private string Write(HandStrengthCard card)
        {
            var sb = new StringBuilder();
            foreach (var item in card.Items)
            {
                if (item is HandStrengthCardOperator op)
                    sb.Append(op.ToExpression());
                else if (item is HandStrengthCard nested)
                    sb.Append('(').Append(Write(nested)).Append(')');
                else if (item is HandStrengthCardCell cell)
                {
                    string key = "[" + Cells.Count + "]";
                    Cells.Add(key, cell);
                    sb.Append(key);
                }
            }
            return sb.ToString();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public static class FilterDescriptionExtensions
    {
        public static Run WithFontOptions(this Run run, FontOptions options)
        {
            run.FontSize = options.FontSize;
            // A null Foreground falls back to the default colour; a name BrushConverter can't
            // parse throws.
            run.Foreground = (Brush)new BrushConverter().ConvertFromString(options.Foreground ?? FontOptions.Default.Foreground);
            run.FontWeight = options.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Underline is only ever set, never cleared, on the run passed in.
            if (options.IsUnderlined)
                run.TextDecorations = TextDecorations.Underline;
            return run;
        }

        /// <summary>
        /// One line per parameter: a *Left/*Right pair as one range, a flag (1/0) as its text or
        /// "Not" text, any other value as "text = value".
        /// </summary>
        public static IEnumerable<Inline> GetDescription<T>(this Dictionary<T, double> pars, Func<T, string> describe) where T : struct, Enum
        {
            var font = ConfigFilterDescription.I.DetailsFont;
            // Names ending in Left or Right share a group, so XLeft and XRight both fall under
            // "X". Groups come in the order their first key appears.
            foreach (var group in pars.GroupBy(x => Regex.Replace(x.Key.ToString(), "(Left|Right)$", "")))
            {
                var first = group.First();
                string label = Regex.Replace(describe(first.Key), " (left|right)$", "");
                // Any parameter whose value is exactly 1 or 0 reads as a flag, even one that isn't
                // meant as one.
                string text;
                // The key differs from the name only when a suffix was stripped, so this branch is
                // always a Left/Right range.
                if (group.Key != first.Key.ToString())
                {
                    double? left = null, right = null;
                    foreach (var par in group)
                    {
                        if (par.Key.ToString().EndsWith("Left"))
                            left = par.Value;
                        else
                            right = par.Value;
                    }
                    // A missing bound is left open: XLeft = 20 alone reads as 20 to infinity.
                    text = new Range(left ?? 0, right ?? double.PositiveInfinity).GetDescription(label, 2);
                }
                else if (first.Value == 1 || first.Value == 0)
                    text = (first.Value == 0 ? Properties.Common.Not + " " : "") + label;
                else
                    text = label + " = " + first.Value;
                yield return new Run(text).WithFontOptions(font);
            }
        }

        /// <summary>
        /// The filter's name (when withName) and, unless hidden, each street with its actions and the hand
        /// options.
        /// </summary>
        public static TextBlock GetDescriptionView(this Filter filter, bool withName = false)
        {
            var d = ConfigFilterDescription.I;
            var tb = new TextBlock();
            var inlines = new List<Inline>();
            if (withName)
                inlines.Add(new Run(filter.Name).WithFontOptions(d.Header1));
            if (!filter.IsAutoDescriptionHidden)
            {
                // Streets whose rows hold no action are left out entirely.
                foreach (var street in filter.Streets.Where(x => x.ActionRows.Any(r => r.Actions.Count > 0)))
                {
                    inlines.Add(new Run(street.Street.ToString()).WithFontOptions(d.Header1));
                    inlines.AddRange(street.ActionRows.SelectMany(r => r.Actions).SelectMany(a => a.GetDescriptionInlines()));
                }
                inlines.AddRange(filter.HandOptions.GetDescription(x => AutoDescriptionHelper.GetDescription(x)));
            }
            for (int i = 0; i < inlines.Count; i++)
            {
                // Line breaks go only between inlines, never before the first or after the last.
                if (i > 0)
                    tb.Inlines.Add(new LineBreak());
                tb.Inlines.Add(inlines[i]);
            }
            return tb;
        }
    }
}

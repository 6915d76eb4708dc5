using System.Windows.Documents;
using Common;

namespace ZenreVex.Common
{
    public static class HandsViewExtensions
    {
        /// <summary>As WithFontOptions, the foreground brush taken from (and kept in) the cache.</summary>
        public static Run WithFontOptions(this Run run, FontOptions options, BrushCache brushCache)
        {
            run.FontSize = options.FontSize;
            // A null foreground falls back to the default colour.
            run.Foreground = brushCache.GetBrush(options.Foreground ?? FontOptions.Default.Foreground);
            run.FontWeight = options.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            // This only adds an underline. When IsUnderlined is false, the run's existing
            // decorations are left as they are.
            if (options.IsUnderlined)
                run.TextDecorations = System.Windows.TextDecorations.Underline;
            return run;
        }
    }
}

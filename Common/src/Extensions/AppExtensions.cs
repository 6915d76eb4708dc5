using System.Windows.Controls;
using System.Windows.Documents;

namespace Common
{
    public static class AppExtensions
    {
        /// <summary>
        /// Appends the inlines to the text block, for building it in one expression.
        /// </summary>
        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }
    }
}

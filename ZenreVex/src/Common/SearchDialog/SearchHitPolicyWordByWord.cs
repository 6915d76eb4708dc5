using System.Linq;
using Common;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchHitPolicyWordByWord : ISearchHitPolicy
    {
        private string oldSearchedText;
        private string[] oldSplittedSearchedText;

        /// <summary>
        /// Lower number means a better hit: 0 when the lowered text starts with searchedText, 1
        /// when it contains it elsewhere, 2 when every word of a multi-word search appears
        /// somewhere, else int.MaxValue.
        /// </summary>
        public int GetHitSearchedTextPriority(string text, string searchedText)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return int.MaxValue;
            }

            text = text.ToLower();

            if (text.Contains(searchedText))
            {
                if (text.StartsWith(searchedText))
                {
                    return 0;
                }

                return 1;
            }

            // The split words are cached per search string, so repeated calls with the same search
            // reuse them.
            if (oldSearchedText != searchedText)
            {
                oldSearchedText = searchedText;
                oldSplittedSearchedText = searchedText.Split(' ').NotEqual("").ToArray();
            }

            // A single word gives no extra hit here, since the whole search string was already
            // tested above.
            if (oldSplittedSearchedText.Length > 1 && oldSplittedSearchedText.All(x => text.Contains(x)))
            {
                return 2;
            }

            return int.MaxValue;
        }
    }
}

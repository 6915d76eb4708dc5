using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchHelper
    {
        /// <summary>
        /// The items whose text contains the searched text (case-insensitive), or all its words:
        /// those starting with it first, then other whole-text matches, then word matches; at
        /// most maxCount.
        /// </summary>
        public static List<T> SearchByContain<T>(string searchedText, IEnumerable<T> items, Func<T, string> getText, int maxCount)
        {
            if (string.IsNullOrWhiteSpace(searchedText))
                return new List<T>();
            string text = searchedText.Trim().ToLower();
            var policy = new SearchHitPolicyWordByWord();
            return items.Select(x => new { Item = x, Priority = policy.GetHitSearchedTextPriority(getText(x), text) })
                .Where(x => x.Priority != int.MaxValue)
                .OrderBy(x => x.Priority)
                .Take(maxCount)
                .Select(x => x.Item)
                .ToList();
        }
    }
}

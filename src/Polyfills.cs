using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// .NET 6's Enumerable.MaxBy, missing on net48.
    /// </summary>
    internal static class EnumerablePolyfills
    {
        /// <summary>
        /// The first element with the largest key; default when the sequence is empty.
        /// </summary>
        internal static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            TSource best = default;
            TKey bestKey = default;
            bool any = false;
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (!any || Comparer<TKey>.Default.Compare(key, bestKey) > 0)
                {
                    best = item;
                    bestKey = key;
                    any = true;
                }
            }
            return best;
        }
    }
}

namespace System
{
    /// <summary>
    /// .NET Core's string.Contains(string, StringComparison), missing on net48.
    /// </summary>
    internal static class StringPolyfills
    {
        internal static bool Contains(this string s, string value, StringComparison comparison) => s.IndexOf(value, comparison) >= 0;
    }
}

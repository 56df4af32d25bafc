// Replacement for the PointMap map library's sequence extensions, written for this project from its callers.
using System;
using System.Collections.Generic;

namespace PointMap
{
    /// <summary>Single-element extremes of a sequence by a key.</summary>
    public static class EnumerableExtensions
    {
        /// <summary>The first item with the smallest key; an empty sequence throws InvalidOperationException.</summary>
        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return ExtremeBy(source, selector, -1);
        }

        /// <summary>The first item with the largest key; an empty sequence throws InvalidOperationException.</summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector)
        {
            return ExtremeBy(source, selector, 1);
        }

        private static T ExtremeBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, int sign)
        {
            var comparer = Comparer<TKey>.Default;
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                var best = e.Current;
                var bestKey = selector(best);
                while (e.MoveNext())
                {
                    var key = selector(e.Current);
                    if (sign * comparer.Compare(key, bestKey) > 0)
                    {
                        best = e.Current;
                        bestKey = key;
                    }
                }

                return best;
            }
        }
    }
}

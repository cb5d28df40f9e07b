/*
 * Lazily yields only the first element of a sequence for each distinct selected key.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Web.Extensions
{
    public static class IEnumerable
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {

                // HashSet.Add returns false for a repeated key, so later duplicates are skipped.
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }

            }
        }
    }
}

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Helpers
{
    /// <summary>
    /// Emptiness checks. Null counts as empty.
    /// </summary>
    public static class CollectionHelper
    {
        public static bool IsNullOrEmpty(this IEnumerable collection)
        {
            if (collection == null)
                return true;
            // A new enumerator starts before the first element, so no Reset is needed; iterator
            // and query enumerators throw NotSupportedException on Reset.
            var enumerator = collection.GetEnumerator();
            using (enumerator as IDisposable)
                return !enumerator.MoveNext();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            // Count() may walk the whole sequence just to test for emptiness.
            if (collection == null || collection.Count() == 0)
                return true;
            return false;
        }

        public static bool IsNullOrEmpty<T>(this T[] collection)
        {
            if (collection == null || collection.Length == 0)
                return true;
            return false;
        }
    }
}

using System;
using System.Collections.Generic;

namespace POSApp.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A null sequence is treated as empty, so the action never runs.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            if (list == null) return;
            foreach (T element in list)
            {
                action(element);
            }
        }

        /// <summary>
        /// Returns true for a null collection as well as for an empty one.
        /// </summary>
        public static bool IsNullOrEmpty(this System.Collections.ICollection obj)
        {
            return obj == null || obj.Count == 0;
        }
    }
}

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

        /// <summary>
        /// Adds the items one by one (each raises its own change notification); a null source adds
        /// nothing. The items are copied first, so a collection can be added to itself.
        /// </summary>
        public static void AddRange<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, IEnumerable<T> items)
        {
            if (items == null) return;
            foreach (T item in new List<T>(items))
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Removes count items starting at index, like List.RemoveRange.
        /// </summary>
        public static void RemoveRange<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, int index, int count)
        {
            for (int i = 0; i < count; i++)
            {
                collection.RemoveAt(index);
            }
        }
    }
}

// Stand-in for Prism 4 (Microsoft.Practices.Prism): AddRange for Collection<T>, such as ObservableCollection<T>.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one at a time, so an ObservableCollection raises a change for each item.
        /// Returns the collection, as Prism's does.
        /// </summary>
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            foreach (T item in items)
                collection.Add(item);
            return collection;
        }
    }
}

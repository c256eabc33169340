using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp
{
    /// <summary>
    /// An ObservableCollection that can be built from any sequence.
    /// </summary>
    public class ObservableCollectionExt<T> : ObservableCollection<T>
    {
        public ObservableCollectionExt()
        {
        }

        public ObservableCollectionExt(IEnumerable<T> collection) : base(collection ?? new List<T>())
        {
        }
    }
}

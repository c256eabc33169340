// Stand-in for Prism 4 (Microsoft.Practices.Prism): a named place in the UI that shows views.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        /// <summary>
        /// The views being shown. Each enumeration reads a copy, so views can be removed from the
        /// region while looping over it.
        /// </summary>
        IEnumerable<object> ActiveViews { get; }

        void Add(object view);

        /// <summary>Adds the view under a name that GetView finds; a name already in use throws.</summary>
        void Add(object view, string viewName);

        void Remove(object view);

        /// <summary>Shows a view that was added before; a view not in the region throws.</summary>
        void Activate(object view);

        /// <summary>The view added under the name, or null.</summary>
        object GetView(string viewName);
    }
}

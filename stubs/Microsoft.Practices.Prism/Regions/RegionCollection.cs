// Stand-in for Prism 4 (Microsoft.Practices.Prism): the regions a RegionManager has created, by name.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

        public IRegion this[string regionName]
        {
            get
            {
                if (!regions.TryGetValue(regionName, out IRegion region))
                    throw new KeyNotFoundException("The region manager has no region named '" + regionName + "'.");
                return region;
            }
        }

        public bool ContainsRegionWithName(string regionName)
        {
            return regions.ContainsKey(regionName);
        }

        internal void Register(string regionName, IRegion region)
        {
            // A duplicate name overwrites the earlier region here; Prism throws ArgumentException
            // instead.
            regions[regionName] = region;
        }
    }
}

// Stand-in for Prism 4 (Microsoft.Practices.Prism): the regions of a region manager, by name.
namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionCollection
    {
        /// <summary>Throws KeyNotFoundException when no region has the name.</summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }
}

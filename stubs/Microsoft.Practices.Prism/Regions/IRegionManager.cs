// Stand-in for Prism 4 (Microsoft.Practices.Prism): gives access to the regions that the shell and its views declare.
namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }
}

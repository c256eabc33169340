// Stand-in for Prism 4 (Microsoft.Practices.Prism): the list of modules a bootstrapper loads.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleCatalog
    {
    }
}

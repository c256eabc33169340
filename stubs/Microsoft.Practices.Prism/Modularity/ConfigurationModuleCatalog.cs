// Stand-in for Prism 4 (Microsoft.Practices.Prism): the module catalog read from the application configuration.
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// Lists no modules: the app defines no Prism module, and its views and view models come
    /// from the MEF catalog instead.
    /// </summary>
    public class ConfigurationModuleCatalog : IModuleCatalog
    {
    }
}

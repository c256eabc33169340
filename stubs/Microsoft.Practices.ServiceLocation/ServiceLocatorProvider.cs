// Stand-in for Microsoft.Practices.ServiceLocation (Common Service Locator): the delegate ServiceLocator.Current calls.
namespace Microsoft.Practices.ServiceLocation
{
    public delegate IServiceLocator ServiceLocatorProvider();
}

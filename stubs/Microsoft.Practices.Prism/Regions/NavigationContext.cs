// Stand-in for Prism 4 (Microsoft.Practices.Prism): what INavigationAware members receive about a navigation.
namespace Microsoft.Practices.Prism.Regions
{
    public class NavigationContext
    {
    }
}

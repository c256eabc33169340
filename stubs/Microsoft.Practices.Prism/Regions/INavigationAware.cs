// Stand-in for Prism 4 (Microsoft.Practices.Prism): lets a view take part in region navigation.
namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Only navigation by RequestNavigate calls these, and the app never navigates that way:
    /// Add, Activate and Remove on a region do not call them.
    /// </summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}

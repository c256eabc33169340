/*
 * A view model that adds nothing to what ViewModelBase gives it.
 */
namespace POSApp.ViewModels
{
    public class CategoryViewModel : ViewModelBase
    {
    }
}

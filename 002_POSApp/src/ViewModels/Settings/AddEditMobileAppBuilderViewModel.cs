using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditMobileAppBuilderViewModel))]
    public class AddEditMobileAppBuilderViewModel : ViewModelBase
    {
    }
}

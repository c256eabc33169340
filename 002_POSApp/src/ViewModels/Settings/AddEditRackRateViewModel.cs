using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditRackRateViewModel))]
    public class AddEditRackRateViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(InventoryManagementViewModel))]
    public class InventoryManagementViewModel : ViewModelBase
    {
    }
}

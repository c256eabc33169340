using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddInventoryItemPopupViewModel))]
    public class AddInventoryItemPopupViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(EditInventoryItemPopupViewModel))]
    public class EditInventoryItemPopupViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(InventoryAuditViewModel))]
    public class InventoryAuditViewModel : ViewModelBase
    {
    }
}

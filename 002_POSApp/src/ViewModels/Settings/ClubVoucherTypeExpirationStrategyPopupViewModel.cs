using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClubVoucherTypeExpirationStrategyPopupViewModel))]
    public class ClubVoucherTypeExpirationStrategyPopupViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddDiscountPopupViewModel))]
    public class AddDiscountPopupViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClassTypeClubSaleStrategyPopupViewModel))]
    public class ClassTypeClubSaleStrategyPopupViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(LateFeeViewViewModel))]
    public class LateFeeViewViewModel : ViewModelBase
    {
    }
}

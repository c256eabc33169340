using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AdditionalSettingsViewModel))]
    public class AdditionalSettingsViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(RuleManagementViewModel))]
    public class RuleManagementViewModel : ViewModelBase
    {
    }
}

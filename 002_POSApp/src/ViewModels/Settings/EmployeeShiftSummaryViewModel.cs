using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(EmployeeShiftSummaryViewModel))]
    public class EmployeeShiftSummaryViewModel : ViewModelBase
    {
    }
}

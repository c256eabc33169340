using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClassRateAddEditViewModel))]
    public class ClassRateAddEditViewModel : ViewModelBase
    {
    }
}

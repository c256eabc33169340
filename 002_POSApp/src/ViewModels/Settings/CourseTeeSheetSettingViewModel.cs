using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CourseTeeSheetSettingViewModel))]
    public class CourseTeeSheetSettingViewModel : ViewModelBase
    {
    }
}

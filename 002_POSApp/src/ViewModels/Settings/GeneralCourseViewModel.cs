using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(GeneralCourseViewModel))]
    public class GeneralCourseViewModel : ViewModelBase
    {
    }
}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CourseUserViewModel))]
    public class CourseUserViewModel : ViewModelBase
    {
    }
}

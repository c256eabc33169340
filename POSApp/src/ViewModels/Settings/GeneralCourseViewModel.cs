using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the general course information screen: the identifiers of the selected club and
    /// course, listed so that each can be copied.
    /// </summary>
    [Export(typeof(GeneralCourseViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GeneralCourseViewModel : ViewModelBase
    {
        public ObservableCollection<CourseData> CourseDataList
        {
            get { return GetPropertyValue<ObservableCollection<CourseData>>(); }
            set { SetPropertyValue(value); }
        }

        public GeneralCourseViewModel()
        {
            var course = ApplicationData.Instance.SelectedCourse;
            CourseDataList = new ObservableCollection<CourseData>
            {
                new CourseData { Name = "Club Id", Data = course?.Club?.ClubId.ToString() },
                new CourseData { Name = "Course Id", Data = course?.ID.ToString() },
            };
        }
    }
}

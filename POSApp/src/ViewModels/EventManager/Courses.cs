/*
 * Defines a selectable course entry whose IsSelected and CourseName setters raise change
 * notifications through the Bindable base. It also defines a plain SelectedCourse holder that
 * pairs a numeric course id with a list of hole-group strings.
 */
using System.Collections.Generic;

namespace POSApp.ViewModels.EventManager
{
    public class Courses : Bindable
    {
        private bool isSelected;
        private string _CourseName;

        public string CourseId { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// The setter raises the notification on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string CourseName
        {
            get
            {
                return _CourseName;
            }
            set
            {
                _CourseName = value;
                RaisePropertyChanged("CourseName");
            }
        }
    }

    public class SelectedCourse
    {
        /// <summary>
        /// Unlike Courses, where CourseId is a string, this CourseId is a long.
        /// </summary>
        public long CourseId { get; set; }
        public List<string> HoleGroups { get; set; }
    }
}

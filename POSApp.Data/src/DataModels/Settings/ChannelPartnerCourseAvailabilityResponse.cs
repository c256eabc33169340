/*
 * Reply that lists, for each partner, a nullable course availability flag. Each row can switch
 * into an edit mode that bound views watch. CourseAvailabilityList has the same two data fields
 * but raises no notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class ChannelPartnerCourseAvailabilityResponse
    {
        public List<ChannelPartnerCourseAvailability> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ChannelPartnerCourseAvailability : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it passes the name on exactly as
        /// given.
        /// </summary>
        public void RaisePropertyChanged( string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Partner { get; set; }
        public bool? Availability { get; set; }
        private bool isEditMode = false;
        /// <summary>
        /// Raises IsEditMode on every set, even when the value is unchanged. Partner and
        /// Availability raise nothing.
        /// </summary>
        public bool IsEditMode { get { return isEditMode; } set { isEditMode = value; RaisePropertyChanged("IsEditMode"); } }
        
    }

    public class CourseAvailabilityList
    {
        public string Partner { get; set; }
        public bool? Availability { get; set; }
    }
}

/*
 * Reply that lists, for each partner, a nullable rate availability flag, with an IsEditMode switch
 * that notifies bound views. AvailabilityList carries the same two data fields without any
 * notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class ChannelPartnerRateAvailabilityResponse
    {
        public List<ChannelPartnerRateAvailability> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ChannelPartnerRateAvailability : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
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
        /// Only IsEditMode notifies, and it does so on every set, even when the value is unchanged.
        /// Edits to Partner or Availability raise no event.
        /// </summary>
        public bool IsEditMode { get { return isEditMode; } set { isEditMode = value; RaisePropertyChanged("IsEditMode"); } }
    }


    public class AvailabilityList
    {
        public string Partner { get; set; }
        public bool? Availability { get; set; }
    }
}

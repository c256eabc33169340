using System.Collections.Generic;
using System.Collections.ObjectModel;
using POSApp.ViewModels.Settings;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The lottery sheet's requests of the shown day, its front tee bookings and the bookings
    /// allotted from requests.
    /// </summary>
    public class LotterySheetViewModel : ViewModelBase
    {
        public POSApp.Data.DataModels.RootObject LotteryRequestsOnDateResponse { get; set; }

        public List<lotteryAppt> FrontTeeBookings { get; set; } = new List<lotteryAppt>();

        public ObservableCollection<lotteryAppt> AllotedTeeBookings { get; set; } = new ObservableCollection<lotteryAppt>();
    }
}

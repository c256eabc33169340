/*
 * Keeps two website tee time limits for the selected course and saves each one as soon as its
 * command fires. Each handler stores the command parameter as text, then hands SaveSetting an
 * anonymous object that holds the course ID and only that one setting, named after its property.
 * SaveSetting logs out on an unauthorized reply and otherwise shows the server's message.
 */
using System.Net;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Website tee time settings: the most golfers one online booking may hold, the most online
    /// bookings per tee time slot and the interval day. Each choice is saved to the course's
    /// app settings as soon as it is made.
    /// </summary>
    public class WebsiteTeeTimesViewModel : ViewModelBase
    {
        public ICommand GolfersMaxNumberChangeCommand { get; set; }
        public ICommand MaximumOnlineBookingsPerSlotCommand { get; set; }

        private string golfersMaxNumber;
        public string GolfersMaxNumber
        {
            get { return golfersMaxNumber; }
            set { golfersMaxNumber = value; RaisePropertyChanged("GolfersMaxNumber"); }
        }

        private string maximumOnlineBookingsPerSlot;
        public string MaximumOnlineBookingsPerSlot
        {
            get { return maximumOnlineBookingsPerSlot; }
            set { maximumOnlineBookingsPerSlot = value; RaisePropertyChanged("MaximumOnlineBookingsPerSlot"); }
        }

        private string selectIntervalDay;
        public string SelectIntervalDay
        {
            get { return selectIntervalDay; }
            set { selectIntervalDay = value; RaisePropertyChanged("SelectIntervalDay"); }
        }

        public WebsiteTeeTimesViewModel()
        {
            GolfersMaxNumberChangeCommand = new DelegateCommand<object>(OnGolfersMaxNumberChange);
            MaximumOnlineBookingsPerSlotCommand = new DelegateCommand<object>(OnMaximumOnlineBookingsPerSlot);
        }

        private void OnGolfersMaxNumberChange(object value)
        {
            // A null parameter becomes a null setting, and it is still sent.
            GolfersMaxNumber = value?.ToString();
            // The anonymous member takes the property's name, so the body is { CourseId,
            // GolfersMaxNumber } and the other limit is not sent.
            SaveSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.ID, GolfersMaxNumber });
        }

        private void OnMaximumOnlineBookingsPerSlot(object value)
        {
            MaximumOnlineBookingsPerSlot = value?.ToString();
            // Same shape as the golfers save: the body is { CourseId, MaximumOnlineBookingsPerSlot
            // }, with no GolfersMaxNumber member.
            SaveSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.ID, MaximumOnlineBookingsPerSlot });
        }

        /// <summary>
        /// Takes any object so that both handlers can send bodies of different shapes; the body's
        /// member names are what the request carries.
        /// </summary>
        private void SaveSetting(object requestBody)
        {
            POSDataAccess.SaveTeetimeWebsiteSetting(requestBody, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Save Tee Time Website Setting");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                }
            });
        }
    }
}

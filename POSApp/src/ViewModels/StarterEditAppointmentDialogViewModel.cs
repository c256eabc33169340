using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using RestSharp;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The booking dialog as the starter sheet opens it on a booking: the starter's add/edit tee
    /// booking view model, which also tells whether a player's waiver is signed.
    /// </summary>
    public class StarterEditAppointmentDialogViewModel : StarterAddEditTeeBookingPopupViewModel
    {
        public StarterEditAppointmentDialogViewModel(StarterAddEditTeeBookingPopupView view, object openFrom, IEventAggregator eventAggregator, int holeGroup, starterCustomAppt editObj, ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> teeTimeIntervals, StarterViewModel starterViewModel = null, object reservedTeeBooking = null)
            : base(view, openFrom, eventAggregator, holeGroup, editObj, teeTimeIntervals, starterViewModel, reservedTeeBooking)
        {
        }

        /// <summary>
        /// True when the server reports the waiver of the booking's participant (or customer) as
        /// signed.
        /// </summary>
        public async Task<bool> CheckWaiver(int reservationParticipantId, int? customerId)
        {
            var source = new TaskCompletionSource<IRestResponse>();
            POSDataAccess.CheckWaiver(ApplicationData.Instance.SelectedCourse.Club.ClubId, reservationParticipantId, BookingId, customerId, x => source.SetResult(x));
            var response = await source.Task;
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return false;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            var result = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
            return result != null && result.Status == 1;
        }
    }
}

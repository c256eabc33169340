using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Notations;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// What the tee sheet (ReserveTeeViewModel) and the starter sheet (StarterViewModel) do alike
    /// with the cached tee sheet and a booking's appointment.
    /// </summary>
    public abstract class TeeSheetViewModelBase : ViewModelBase
    {
        public ObservableCollection<ResourceType> FrontResourceTypes { get; set; }
        public ObservableCollection<ResourceType> BackResourceTypes { get; set; }
        public ObservableCollection<ResourceType> MiddleResourceTypes { get; set; }

        /// <summary>
        /// Builds the front, back and middle resource types from the tee-sheet setting. The Middle
        /// and Back types are always created, even when they hold no resource.
        /// </summary>
        protected void BuildResourceTypes(bool IsOnly9Hole)
        {
            FrontResourceTypes = new ObservableCollection<ResourceType>();
            BackResourceTypes = new ObservableCollection<ResourceType>();
            MiddleResourceTypes = new ObservableCollection<ResourceType>();
            var frontResourceType = new ResourceType("FrontCommon");
            var backResourceType = new ResourceType("BackCommon");
            var middleResourceType = new ResourceType("MiddleCommon");
            var TeeSheetResourceImplementation = ApplicationData.Instance.TeeSheetResourceImplementation;
            // A 9-hole-only course gets just the front resource, whatever the configured layout
            // is.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front" || IsOnly9Hole)
            {
                frontResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Front")).FirstOrDefault().Value));
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                frontResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Front")).FirstOrDefault().Value));
                backResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Back")).FirstOrDefault().Value));
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                frontResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Front")).FirstOrDefault().Value));
                middleResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Middle")).FirstOrDefault().Value));
                backResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Back")).FirstOrDefault().Value));
            }
            else
            {
                // Any setting not matched above gets the same front and back layout as "Front and
                // Back".
                frontResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Front")).FirstOrDefault().Value));
                backResourceType.Resources.Add(new Resource(TeeSheetResourceImplementation.Where(x => (x.Key == "Back")).FirstOrDefault().Value));

            }
            // All three collections get their type, even an empty one, so each view always has a
            // source to bind to.
            FrontResourceTypes.Add(frontResourceType);
            BackResourceTypes.Add(backResourceType);
            MiddleResourceTypes.Add(middleResourceType);
            RaisePropertyChanged("FrontResourceTypes");
            RaisePropertyChanged("BackResourceTypes");
            RaisePropertyChanged("MiddleResourceTypes");
        }

        /// <summary>
        /// The exclamation icon marks a booking that still has an anonymous player.
        /// </summary>
        public Visibility GetExclamationiconVisibility(customAppt bkng)
        {
            return bkng.MemBerList != null && bkng.MemBerList.Any(m => m.IsAnonymous) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The clock icon marks virtual bookings only.
        /// </summary>
        public Visibility GetClockiconVisibility(customAppt bkng)
        {
            return bkng.IsVirtual ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The repeat icon shows whenever the booking has a repetition rule.
        /// </summary>
        public Visibility GetTwoCirclingArrowsnVisibility(customAppt bkng)
        {
            return bkng.TeeBookingRepetitionRule != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility GetNoteIconVisibility(customAppt bkng)
        {
            return string.IsNullOrWhiteSpace(bkng.Notes) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Recounts the cached tee sheet's bookings by status after the cache has been changed.
        /// </summary>
        public void ShowTeeBookingStatusCounts()
        {
            var record = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record;
            if (record?.TeeBookings == null) return;
            record.AllTeeBookings = record.TeeBookings.Count;
            record.AllReservedTeeBookings = record.TeeBookings.Count(b => b.CheckInStatus == TeeBookingStatus.Reserved);
            record.AllCheckedInTeeBookings = record.TeeBookings.Count(b => b.CheckInStatus == TeeBookingStatus.CheckedIn);
            record.AllCancelledTeeBookings = record.TeeBookings.Count(b => b.CheckInStatus == TeeBookingStatus.Cancelled);
        }

        /// <summary>
        /// The booking that the tee booking slot of the given id belongs to, or null.
        /// </summary>
        public TeeBooking GetTeeBooking(int teeBookingSlotId)
        {
            return ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeBookingSlots?
                .FirstOrDefault(s => s.ID == teeBookingSlotId)?.TeeBooking?.FirstOrDefault();
        }

        public void SendTeeBookingEmail(customAppt appointment)
        {
            if (appointment == null) return;
            POSDataAccess.TeeBookingSendEmailAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), AfterSend);
        }

        /// <summary>
        /// Tells the user what the server answered to a confirmation sent again.
        /// </summary>
        protected void AfterSend(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, response);
                return;
            }
            var result = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Telerik.Windows.Controls.RadWindow.Alert(result?.Message ?? string.Empty)));
        }

        /// <summary>
        /// Sets the sheet's own IsBusy.
        /// </summary>
        protected abstract void SetBusy(bool busy);

        /// <summary>
        /// Reloads the tee sheet after one of its bookings was changed.
        /// </summary>
        protected abstract void ReloadTeeSheet();

        /// <summary>
        /// Clears the busy flag of a tee sheet request and tells whether its reply can be used:
        /// a 401 logs out, any other failure shows the server's error.
        /// </summary>
        protected bool IsTeeSheetReplyOk(IRestResponse x)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => SetBusy(false)));
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return false;
            }
            if (x.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, x);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the new status of the booking; on success the callback gets the changed booking
        /// and the sheet is reloaded, on failure it gets null.
        /// </summary>
        public void ChangeTeeBookingStatusOfBooking(TeeBooking teeBooking, string status, Action<TeeBooking> callback)
        {
            if (teeBooking == null) return;
            SetBusy(true);
            POSDataAccess.EditTeeBookings(new { id = teeBooking.Id, courseId = teeBooking.CourseId, status = status, isVirtual = teeBooking.IsVirtual, teeDate = teeBooking.TeeDate }, result =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => SetBusy(false)));
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (result.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(result.Content))
                {
                    HandleUnprocessableResponseErrorMessage(true, result);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => callback?.Invoke(null)));
                    return;
                }
                var response = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(result.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response.Status == 0)
                    {
                        AlertManager.ShowAlert(response.Message);
                        callback?.Invoke(null);
                        return;
                    }
                    callback?.Invoke(response.Record?.TeeBooking);
                    ReloadTeeSheet();
                }));
            });
        }

        /// <summary>
        /// Opens the refund window of the booking's order, offering only a raincheck voucher.
        /// </summary>
        public void ViewRaincheckRefundOrderForTeeBooking(customAppt appointment)
        {
            if (appointment?.OrderId == null)
            {
                AlertManager.ShowAlert("This booking has no order to refund.");
                return;
            }
            var refundPopup = new POSApp.DialogWindows.MultiRefundOrderPopup(appointment.OrderId.Value);
            refundPopup.viewModel.IsRaincheckFromTeeSheet = true;
            refundPopup.ShowDialog();
        }
    }
}

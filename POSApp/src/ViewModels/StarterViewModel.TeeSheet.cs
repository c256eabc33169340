/*
 * Loads the starter tee sheet for SelectedDate, lays it out on the front, middle and back
 * schedules and the heat map, and totals the price bands of a multi-slot check-in. GetData fetches
 * the bookings and, on the UI dispatcher, caches the reply in
 * ApplicationData.Instance.TeeBookingsOnDateResponse. PrepareAppointments then splits the cached
 * slots by hole group, ShowTeeBookingsByFiltering applies the status filter, and the heat map is
 * rebuilt. The starter time methods post the current time for a booking and then rerun GetData, so
 * each change redraws the whole board.
 */
using Newtonsoft.Json;
using POSApp.Common;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Notations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class StarterViewModel
    {
        #region Multiple slot check-in
        public bool IsCheckinMultipleSlotsOpen
        {
            get { return GetPropertyValue<bool>("IsCheckinMultipleSlotsOpen"); }
            set { SetPropertyValue<bool>(value, "IsCheckinMultipleSlotsOpen"); }
        }

        public ObservableCollection<MultiBookingPlayers> MultiBookingPlayersList
        {
            get { return GetPropertyValue<ObservableCollection<MultiBookingPlayers>>("MultiBookingPlayersList"); }
            set { SetPropertyValue<ObservableCollection<MultiBookingPlayers>>(value, "MultiBookingPlayersList"); }
        }

        /// <summary>
        /// These are per-player prices for each band; SetMultiCheckinFooterTotals multiplies each
        /// one by the number of players ticked in that band.
        /// </summary>
        public double FirstBandPrice { get { return GetPropertyValue<double>("FirstBandPrice"); } set { SetPropertyValue<double>(value, "FirstBandPrice"); } }
        public double SecondBandPrice { get { return GetPropertyValue<double>("SecondBandPrice"); } set { SetPropertyValue<double>(value, "SecondBandPrice"); } }
        public double ThirdBandPrice { get { return GetPropertyValue<double>("ThirdBandPrice"); } set { SetPropertyValue<double>(value, "ThirdBandPrice"); } }
        public double FourthBandPrice { get { return GetPropertyValue<double>("FourthBandPrice"); } set { SetPropertyValue<double>(value, "FourthBandPrice"); } }
        public string FirstBandFooter { get { return GetPropertyValue<string>("FirstBandFooter"); } set { SetPropertyValue<string>(value, "FirstBandFooter"); } }
        public string SecondBandFooter { get { return GetPropertyValue<string>("SecondBandFooter"); } set { SetPropertyValue<string>(value, "SecondBandFooter"); } }
        public string ThirdBandFooter { get { return GetPropertyValue<string>("ThirdBandFooter"); } set { SetPropertyValue<string>(value, "ThirdBandFooter"); } }
        public string FourthBandFooter { get { return GetPropertyValue<string>("FourthBandFooter"); } set { SetPropertyValue<string>(value, "FourthBandFooter"); } }
        public double GrandTotalForMultiBooking { get { return GetPropertyValue<double>("GrandTotalForMultiBooking"); } set { SetPropertyValue<double>(value, "GrandTotalForMultiBooking"); } }

        /// <summary>
        /// Each band's footer shows its head count and subtotal, e.g. "3 ($135)".
        /// </summary>
        private void SetMultiCheckinFooterTotals()
        {
            // Each band is counted on its own, so a player ticked in two bands is charged in both.
            // For example, 2 players in the first band at 40 and 1 in the second at 25 give the
            // footers "2 ($80)" and "1 ($25)" and a grand total of 105. A fractional price prints
            // as the double formats, so 1 player at 22.5 shows "1 ($22.5)".
            int first = MultiBookingPlayersList.Count(x => x.IsFirstPriceBandChecked);
            int second = MultiBookingPlayersList.Count(x => x.IsSecondPriceBandChecked);
            int third = MultiBookingPlayersList.Count(x => x.IsThirdPriceBandChecked);
            int fourth = MultiBookingPlayersList.Count(x => x.IsFourthPriceBandChecked);
            FirstBandFooter = first + " ($" + (first * FirstBandPrice) + ")";
            SecondBandFooter = second + " ($" + (second * SecondBandPrice) + ")";
            ThirdBandFooter = third + " ($" + (third * ThirdBandPrice) + ")";
            FourthBandFooter = fourth + " ($" + (fourth * FourthBandPrice) + ")";
            GrandTotalForMultiBooking = (first * FirstBandPrice) + (second * SecondBandPrice) + (third * ThirdBandPrice) + (fourth * FourthBandPrice);
        }
        #endregion

        /// <summary>
        /// Before a course switch restarts the program: timers and push subscriptions stop and the
        /// cached course and tee sheet are dropped.
        /// </summary>
        private void ClearApplicationData()
        {
            // The background updaters and push channels are stopped first, then the cache is
            // nulled. With SelectedCourse null, GetData returns at once and PrepareAppointments
            // finds no slots.
            TimeUpdater.Instance.Stop();
            WeatherUpdater.Instance.Stop();
            InventoryPricingScheduleManager.Instance.StopTimer();
            PusherHandler.Instance.unsubscribeClub();
            PusherHandler.Instance.unsubscribeCourse();
            ApplicationData.Instance.TeeBookingsOnDateResponse = null;
            ApplicationData.Instance.SelectedCourse = null;
        }

        /// <summary>
        /// Loads the tee sheet of SelectedDate for the selected course into
        /// ApplicationData.Instance.TeeBookingsOnDateResponse and rebuilds the board from it.
        /// </summary>
        public void GetData()
        {
            // Without a course there is nothing to ask for, so the method returns before IsBusy is
            // set.
            if (ApplicationData.Instance.SelectedCourse == null) return;
            IsBusy = true;
            POSDataAccess.GetTeeBookings(SelectedDate, ApplicationData.Instance.SelectedCourse.ID, x =>
            {
                // On a failed reply the cached sheet and the board keep their previous contents.
                if (!IsTeeSheetReplyOk(x))
                    return;
                var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(x.Content);
                // The REST callback is not guaranteed to run on the UI thread, so the cache, the
                // bound properties and the collections are updated through the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The reply is cached first because PrepareAppointments reads its slots from
                    // here.
                    ApplicationData.Instance.TeeBookingsOnDateResponse = response;
                    // A reply without an interval keeps the current TeeTimeInterval.
                    if (response?.Record?.TeeTimeInterval != null)
                    {
                        TeeTimeInterval = response.Record.TeeTimeInterval;
                    }
                    IsDataLoaded = true;
                    ShowTeeBookingStatusCounts();
                    // The order matters: the filter reads the front, back and middle lists that
                    // PrepareAppointments fills, and the heat map is rebuilt after them.
                    PrepareAppointments();
                    ShowTeeBookingsByFiltering();
                    ShowTeeBookingsByFilteringInHeatMap();
                }));
            });
        }

        /// <summary>
        /// Builds the front, back and middle bookings from the cached tee sheet; the middle ones
        /// come from the front builder with the middle resource.
        /// </summary>
        public void PrepareAppointments()
        {
            var slots = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeBookingSlots;
            if (slots == null) return;

            // Hole groups match ignoring case, so "Middle" counts as middle; a slot whose group is
            // none of the three, or null, is left off every schedule. The middle slots go through
            // the front builder first, and the result is read from FrontTeeBookings right after,
            // so this call must come before the front slots are built.
            CreateAppointmentsFront(slots.Where(s => string.Equals(s.HoleGroup, "middle", StringComparison.OrdinalIgnoreCase)).ToList());
            MiddleTeeBookings = FrontTeeBookings;
            foreach (var appointment in MiddleTeeBookings)
            {
                // The front resource from the builder is removed. A middle booking gets the
                // MiddleCommon resource only when some middle resource type lists a resource named
                // as the MiddleImplementation setting; otherwise it has no resource.
                appointment.Resources.Clear();
                if (MiddleResourceTypes != null && MiddleResourceTypes.Any(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)))
                {
                    appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }
            }
            CreateAppointmentsFront(slots.Where(s => string.Equals(s.HoleGroup, "front", StringComparison.OrdinalIgnoreCase)).ToList());
            CreateAppointmentsBack(slots.Where(s => string.Equals(s.HoleGroup, "back", StringComparison.OrdinalIgnoreCase)).ToList());
        }

        /// <summary>
        /// Puts the bookings that match the chosen status filter on the three schedules.
        /// </summary>
        public void ShowTeeBookingsByFiltering()
        {
            Func<starterCustomAppt, bool> filter;
            // NoShow filters on the flag, not on Status, so a no-show booking can also pass a
            // status filter. Any other choice shows every booking.
            switch (SelectedSortByFilter)
            {
                case SortByFilter.NoShow: filter = a => a.NoShow; break;
                case SortByFilter.CheckedIn: filter = a => a.Status == TeeBookingStatus.CheckedIn; break;
                case SortByFilter.Cancelled: filter = a => a.Status == TeeBookingStatus.Cancelled; break;
                case SortByFilter.Reserved: filter = a => a.Status == TeeBookingStatus.Reserved; break;
                case SortByFilter.Raincheck: filter = a => a.Status == TeeBookingStatus.Raincheck; break;
                default: filter = a => true; break;
            }
            // A null booking list gives an empty schedule, and new collections are built on each
            // call rather than changing the old ones.
            Appointments = new ObservableCollection<starterCustomAppt>((FrontTeeBookings ?? new List<starterCustomAppt>()).Where(filter));
            AppointmentsBack = new ObservableCollection<starterCustomAppt>((BackTeeBookings ?? new List<starterCustomAppt>()).Where(filter));
            AppointmentsMiddle = new ObservableCollection<starterCustomAppt>((MiddleTeeBookings ?? new List<starterCustomAppt>()).Where(filter));
        }

        /// <summary>
        /// Rebuilds the heat map rows of the club's hole groups from the filtered bookings.
        /// </summary>
        public void ShowTeeBookingsByFilteringInHeatMap()
        {
            var implementation = ApplicationData.Instance.Settings.TeeSheetResourceImplementation;
            // The setting is compared exactly and case-sensitively; any other value, null
            // included, draws only the front rows.
            if (implementation == "Front Middle and Back")
            {
                addFrontMiddleBackData();
            }
            else if (implementation == "Front and Back")
            {
                addFrontBackData();
            }
            else
            {
                addFrontData();
            }
        }

        /// <summary>
        /// Shows or hides the front schedule as its check box says.
        /// </summary>
        public void FrontScheduleVisibility()
        {
            // Collapsed takes the schedule out of the layout instead of leaving empty space.
            FrontAppointmentVisibility = IsCheckedFront ? Visibility.Visible : Visibility.Collapsed;
        }

        public void MiddleScheduleVisibility()
        {
            MiddleAppointmentVisibility = IsCheckedMiddle ? Visibility.Visible : Visibility.Collapsed;
        }

        public void BackScheduleVisibility()
        {
            BackAppointmentVisibility = IsCheckedBack ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Records the time the starter sent the booking's group off the first tee.
        /// </summary>
        public void InitiateStarterCheckinStartTime(starterCustomAppt appointment)
        {
            // The three starter time methods differ only in the data-access call they pass.
            SendStarterTime(POSDataAccess.StarterCheckinStartTimeList, appointment);
        }

        /// <summary>
        /// Records the time the group started its turn.
        /// </summary>
        public void InitiateStarterCheckinTurnStartTime(starterCustomAppt appointment)
        {
            SendStarterTime(POSDataAccess.StarterCheckinTurnStartTimeList, appointment);
        }

        /// <summary>
        /// Records the time the group finished its round.
        /// </summary>
        public void InitiateStarterCheckinEndTime(starterCustomAppt appointment)
        {
            SendStarterTime(POSDataAccess.StarterCheckinEndTimeList, appointment);
        }

        /// <summary>
        /// Sends the booking slot with the current time (HH:mm:ss, as the sheet stores it) and
        /// reloads the sheet.
        /// </summary>
        private void SendStarterTime(Action<object, Action<IRestResponse>> send, starterCustomAppt appointment)
        {
            // The server gets a one-element list naming the slot, the booking, the course and the
            // sheet date (yyyy-MM-dd). Time comes from this machine's clock in 24-hour form, for
            // example 14:05:09.
            var body = new List<object> { new { TeeBookingSlotId = appointment.ID, TeeBookingId = appointment.TeeBookingId, CourseId = ApplicationData.Instance.SelectedCourse.ID, TeeDate = SelectedDate.ToString("yyyy-MM-dd"), Time = DateTime.Now.ToString("HH:mm:ss") } };
            IsBusy = true;
            send(body, x =>
            {
                // A failed reply leaves the board as it is, without a reload.
                if (!IsTeeSheetReplyOk(x))
                    return;
                // On success the whole sheet is reloaded on the UI thread rather than patching the
                // one booking.
                Application.Current.Dispatcher.BeginInvoke(new Action(GetData));
            });
        }

        /// <summary>
        /// Reloads the sheet after the booking dialog moved it to another date or interval.
        /// </summary>
        public void GetDataAddEditTeeBookingPopup(bool reload)
        {
            // With reload false the board is left as it is.
            if (reload)
            {
                GetData();
            }
        }

        /// <summary>
        /// Routes the busy hook to IsBusy.
        /// </summary>
        protected override void SetBusy(bool busy)
        {
            IsBusy = busy;
        }

        /// <summary>
        /// The reload hook redraws the board by fetching the whole sheet again.
        /// </summary>
        protected override void ReloadTeeSheet()
        {
            GetData();
        }
    }
}

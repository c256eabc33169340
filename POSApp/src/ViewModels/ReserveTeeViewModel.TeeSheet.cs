/*
 * Drives the tee sheet of the reserve-tee screen. ViewLoaded sets up the nines' resources, titles
 * and check boxes, then calls GetData once, which fetches the day's tee sheet for the selected
 * course. On the UI thread, GetData caches the reply, takes the rotation and interval from it, and
 * runs ShowTeeBookingStatusCounts, PrepareAppointments and ShowTeeBookingsByFiltering in that
 * order. That sequence splits the bookings and special slots into front, middle and back
 * schedules. Deleting a booking, the booking dialog and the base-class reload hook all reload
 * through GetData. The file also holds the new-booking window state, the group price plan request
 * and the schedule visibility toggles.
 */
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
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
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// State of the new booking window the tee sheet opens: the booking, the window sizes,
        /// the chosen times and the player names.
        /// </summary>
        public int TeebookingId { get; set; }
        /// <summary>
        /// The day's tee rotation (which tee starts first), from the loaded tee sheet.
        /// </summary>
        public POSApp.Data.DataModels.Settings.TeeRotationSchedule TeeRotationSchedule { get; set; }
        /// <summary>
        /// The shotgun booking being edited; 0 for a new one.
        /// </summary>
        private long TeeShotGunBookingId { get; set; }
        public bool IsEdit { get; set; }
        public double WindowHeight { get; set; }
        public double WindowWidth { get; set; }
        public double WindowMinHeight { get; set; }
        public double WindowMinWidth { get; set; }
        public double WindowMaxHeight { get; set; }
        public double WindowMaxWidth { get; set; }
        public int SelectedStartHour { get; set; }
        public int SelectedEndHour { get; set; }
        public string StartMin { get; set; }
        public string EndMin { get; set; }
        public string CustomerName2 { get; set; }
        public string CustomerName3 { get; set; }
        public string CustomerName4 { get; set; }
        public string CustomerName5 { get; set; }
        public string CustomerName6 { get; set; }
        public string CustomerName7 { get; set; }
        public string CustomerName8 { get; set; }
        public string CustomerName9 { get; set; }
        public string CustomerName10 { get; set; }
        /// <summary>
        /// Starts as an empty group, so reads made before a choice do not hit null.
        /// </summary>
        public TeeHoleGroup SelectedHoleGroup { get; set; } = new TeeHoleGroup();

        /// <summary>
        /// On the first showing of the sheet: builds the nines' resource types from the tee-sheet
        /// setting, titles and shows their schedules, and loads the day.
        /// </summary>
        private void ViewLoaded()
        {
            // Convert.ToInt32 turns a missing setting into 0, which makes every slot in the rate
            // map show 0 open places.
            MaxGolfersPerSlot = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings?.MaxNumber);
            BuildResourceTypes(false);
            // Each resource-type list needs at least one entry, or First() throws. A nine without
            // resources gets a null title, which collapses its check box below.
            FrontTitle = FrontResourceTypes.First().Resources.FirstOrDefault()?.ResourceName;
            BackTitle = BackResourceTypes.First().Resources.FirstOrDefault()?.ResourceName;
            MiddleTitle = MiddleResourceTypes.First().Resources.FirstOrDefault()?.ResourceName;
            CheckBoxFrontTitleVisibility = FrontTitle != null ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxBackTitleVisibility = BackTitle != null ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxMiddleTitleVisibility = MiddleTitle != null ? Visibility.Visible : Visibility.Collapsed;
            // The check boxes are seeded from the titles only on the first load, so the user's
            // later choices survive when the view is shown again.
            if (!IsViewLoaded)
            {
                IsCheckedFront = FrontTitle != null;
                IsCheckedBack = BackTitle != null;
                IsCheckedMiddle = MiddleTitle != null;
            }
            // These read the check flags, so they must follow the seeding above.
            FrontScheduleVisibility();
            MiddleScheduleVisibility();
            BackScheduleVisibility();
            IsViewLoaded = true;
            // The sheet is fetched only until a reply has set isDataLoaded. Later showings reuse
            // the loaded data.
            if (!isDataLoaded)
            {
                GetData();
            }
        }

        /// <summary>
        /// Loads the tee sheet of SelectedDate for the selected course into
        /// ApplicationData.Instance.TeeBookingsOnDateResponse and rebuilds the board from it.
        /// </summary>
        public void GetData(object param = null, bool showBusy = true)
        {
            // With no course selected, nothing is fetched and the busy flag stays as it was.
            if (ApplicationData.Instance.SelectedCourse == null) return;
            if (showBusy)
            {
                IsBusy = true;
            }
            POSDataAccess.GetTeeBookings(SelectedDate, ApplicationData.Instance.SelectedCourse.ID, x =>
            {
                if (!IsTeeSheetReplyOk(x))
                    return;
                var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(x.Content);
                // The reply is parsed in the callback, but every view-model change is posted to
                // the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse = response;
                    TeeRotationSchedule = response?.Record?.TeeRotationSchedule;
                    // The previous interval is kept when the reply carries none.
                    if (response?.Record?.TeeTimeInterval != null)
                    {
                        TeeTimeInterval = response.Record.TeeTimeInterval;
                    }
                    if (TeeTimeInterval?.Interval != null)
                    {
                        Interval = new FixedTickProvider(new DateTimeInterval(TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                        // Minutes only: an Interval of 8 gives TimeInterval 00:08:00.
                        TimeInterval = new TimeSpan(0, TeeTimeInterval.Interval.Value, 0);
                    }
                    isDataLoaded = true;
                    // The order matters: ShowTeeBookingsByFiltering copies the lists that
                    // PrepareAppointments has just filled.
                    ShowTeeBookingStatusCounts();
                    PrepareAppointments();
                    ShowTeeBookingsByFiltering();
                }));
            });
        }

        /// <summary>
        /// Builds the bookings and the special slots (blocks, events, group and shotgun bookings)
        /// of each hole group from the cached tee sheet.
        /// </summary>
        public void PrepareAppointments()
        {
            var record = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record;
            // Works only from the response cached by GetData, so nothing is built before the first
            // load.
            if (record == null) return;

            var slots = record.TeeBookingSlots ?? new List<TeeBookingSlot>();
            // Front bookings are built with CreateAppointmentsMiddle and taken from
            // MiddleTeeBookings. This step must therefore run before the middle call below, which
            // fills MiddleTeeBookings for the middle nine.
            CreateAppointmentsMiddle(slots.Where(s => IsHoleGroup(s.HoleGroup, "front")).ToList());
            frontTeeBookings = MiddleTeeBookings;
            foreach (var appointment in frontTeeBookings)
            {
                // Each front booking loses its resources. It gets the FrontImplementation
                // resource, of type "FrontCommon", only when a front resource type has a resource
                // of that name.
                appointment.Resources.Clear();
                if (FrontResourceTypes != null && FrontResourceTypes.Any(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)))
                {
                    appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }
            }
            CreateAppointmentsBack(slots.Where(s => IsHoleGroup(s.HoleGroup, "back")).ToList());
            CreateAppointmentsMiddle(slots.Where(s => IsHoleGroup(s.HoleGroup, "middle")).ToList());

            // Missing lists become empty, so each slot builder always gets a list.
            var blocked = record.TeeBlockedSlots ?? new List<TeeBlockedSlot>();
            var events = record.EventSchedules ?? new List<EventSchedule>();
            var groups = record.TeeGroupBookingSlots ?? new List<TeeGroupBookingSlot>();
            var shotGuns = record.TeeShotGunBookingSlots ?? new List<TeeShotGunBookingSlot>();

            // Each schedule joins its blocked, event, group and shotgun slots in that order. Every
            // kind is filtered to the schedule's hole group.
            SpecialSlots = new ObservableCollection<Slot>(
                CreateBlockedSlotsFront(blocked.Where(s => IsHoleGroup(s.HoleGroup, "front")).ToList())
                .Concat(CreateEventScheduleSlotsFront(events.Where(s => IsHoleGroup(s.HoleGroup, "front")).ToList()))
                .Concat(CreateGroupBookingSlotsFront(groups.Where(s => IsHoleGroup(s.HoleGroup, "front")).ToList()))
                .Concat(CreateShotGunBookingSlotsFront(shotGuns.Where(s => IsHoleGroup(s.HoleGroup, "front")).ToList())));
            SpecialSlotsBack = new ObservableCollection<Slot>(
                CreateBlockedSlotsBack(blocked.Where(s => IsHoleGroup(s.HoleGroup, "back")).ToList())
                .Concat(CreateEventScheduleBlockedSlotsBack(events.Where(s => IsHoleGroup(s.HoleGroup, "back")).ToList()))
                .Concat(CreateGroupBookingSlotsBack(groups.Where(s => IsHoleGroup(s.HoleGroup, "back")).ToList()))
                .Concat(CreateShotGunBookingSlotsBack(shotGuns.Where(s => IsHoleGroup(s.HoleGroup, "back")).ToList())));
            SpecialSlotsMiddle = new ObservableCollection<Slot>(
                CreateBlockedSlotsMiddle(blocked.Where(s => IsHoleGroup(s.HoleGroup, "middle")).ToList())
                .Concat(CreateEventScheduleBlockedSlotsMiddle(events.Where(s => IsHoleGroup(s.HoleGroup, "middle")).ToList()))
                .Concat(CreateGroupBookingSlotsMiddle(groups.Where(s => IsHoleGroup(s.HoleGroup, "middle")).ToList()))
                .Concat(CreateShotGunBookingSlotsMiddle(shotGuns.Where(s => IsHoleGroup(s.HoleGroup, "middle")).ToList())));
        }

        private static bool IsHoleGroup(string holeGroup, string name)
        {
            // Case-insensitive, so "Front" matches "front". A null hole group matches none of the
            // names.
            return string.Equals(holeGroup, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Puts the bookings built by PrepareAppointments on the three schedules.
        /// </summary>
        public void ShowTeeBookingsByFiltering()
        {
            // Each schedule gets a new collection copied from the prepared lists. A null list
            // gives an empty schedule.
            Appointments = new ObservableCollection<customAppt>(frontTeeBookings ?? new List<customAppt>());
            AppointmentsBack = new ObservableCollection<customAppt>(BackTeeBookings ?? new List<customAppt>());
            AppointmentsMiddle = new ObservableCollection<customAppt>(MiddleTeeBookings ?? new List<customAppt>());
        }

        public void ChangeTeeBookingStatus(int teeBookingSlotId, string status, Action<TeeBooking> callback)
        {
            ChangeTeeBookingStatusOfBooking(GetTeeBooking(teeBookingSlotId), status, callback);
        }

        /// <summary>
        /// Loads the group booking's price plans for its holes and times into Group2PricePlan
        /// (each named with ride or walk and price) and, when a group price was chosen, checks it in.
        /// </summary>
        public async System.Threading.Tasks.Task TeeGroupBookingPricePlans(IList<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId, long? teeGroupBookingId)
        {
            // Builds date plus time with seconds dropped. A startTime of 13:05:30 is sent as the
            // date followed by "13:05:00".
            string reservedTime = new DateTime(date.Year, date.Month, date.Day, startTime.Hours, startTime.Minutes, 0).ToString("yyyy-MM-dd HH:mm:ss");
            string endTimeText = new DateTime(date.Year, date.Month, date.Day, endTime.Hours, endTime.Minutes, 0).ToString("yyyy-MM-dd HH:mm:ss");
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeGroupBookingPrice, Method.GET);
            request.AddParameter("courseId", ApplicationData.Instance.SelectedCourse.ID);
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("endTime", endTimeText);
            request.AddParameter("hole", hole);
            request.AddParameter("rackRateId", rackRateId);
            request.AddParameter("teeGroupBookingId", teeGroupBookingId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // The token comes from a source that is never kept, so the request cannot be
            // cancelled.
            var response = await client.ExecuteTaskAsync(request, new System.Threading.CancellationTokenSource().Token);
            var priceResponse = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
            // The record check comes first, so a reply without a record returns with no alert,
            // whatever its status.
            if (priceResponse?.Record == null) return;
            if (priceResponse.Status == 0)
            {
                AlertManager.ShowAlert(priceResponse.Message);
                return;
            }
            if (priceResponse.Status == 1)
            {
                // ClassName is rewritten in place. For example, "Adult" with IsCart true becomes
                // "Adult - Ride - $" followed by the price.
                priceResponse.Record.ForEach(item => { item.ClassName = item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $" + item.Price; });
                Group2PricePlan = new ObservableCollection<PriceInfo>(priceResponse.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList());
                if (groupPriceSelected != null)
                {
                    // Check-in runs only after a successful price load has replaced
                    // Group2PricePlan.
                    CheckinTeeGroupBookingCheckinToPOSOrder(groupPriceSelected);
                }
            }
        }

        /// <summary>
        /// Deletes the booking of the appointment and reloads the sheet.
        /// </summary>
        public void DeleteTeeBooking(customAppt appointment)
        {
            var teeBooking = appointment == null ? null : GetTeeBooking(appointment.ID);
            // A null appointment or an id with no booking does nothing.
            if (teeBooking == null) return;
            IsBusy = true;
            POSDataAccess.DeleteTeeBookingAPI(teeBooking.Id, teeBooking.CourseId, teeBooking.IsVirtual, teeBooking.TeeDate, x =>
            {
                if (!IsTeeSheetReplyOk(x))
                    return;
                // Reloads on the UI thread with showBusy false, so GetData does not set the busy
                // flag again.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => GetData(null, false)));
            });
        }

        public void SendTeeBookingText(customAppt appointment)
        {
            if (appointment == null) return;
            // The course id is sent as text, and the reply goes to AfterSend.
            POSDataAccess.TeeBookingSendTextAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), AfterSend);
        }

        public void SendTeeBookingTextAndEmail(customAppt appointment)
        {
            if (appointment == null) return;
            POSDataAccess.TeeBookingSendTextAndEmailAPI(appointment.TeeBookingId, ApplicationData.Instance.SelectedCourse.ID.ToString(), AfterSend);
        }
        /// <summary>
        /// Shows or hides the front schedule as its check box says.
        /// </summary>
        public void FrontScheduleVisibility()
        {
            // Collapsed rather than hidden, so an unchecked schedule takes no layout space.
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
        /// Reloads the sheet after the booking dialog moved it to another date or interval.
        /// </summary>
        public void GetDataAddEditTeeBookingPopup(bool reload, bool showBusy = true)
        {
            // Nothing reloads when reload is false.
            if (reload)
            {
                GetData(null, showBusy);
            }
        }

        protected override void SetBusy(bool busy)
        {
            // Lets shared base-class code drive this view's busy indicator.
            IsBusy = busy;
        }

        protected override void ReloadTeeSheet()
        {
            // Base-class reloads fetch the sheet without showing the busy flag.
            GetData(null, false);
        }
    }
}

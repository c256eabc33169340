/*
 * Loads a golf course's tee schedule and price settings from the REST service and turns them into
 * the slot grid and starting slot for the tee booking popup. LoadIntervalsData fetches the tee
 * time interval for one date into TeeTimeIntervals and hands off to LoadAddEditBookingData1, which
 * cuts that date into equal slots. GetRackRates fills ClassRuleData and RackRateData, then
 * GetSlotListFromDate searches forward for a date they cover and returns a typed bundle that
 * LoadAddEditBookingData unpacks. Both slot builders rewrite the shared TeeScheduleSlotFromDate
 * list, and both loaders configure reserveTeeViewModelObj and then open either the add window or
 * an edit window. TeeTimeIntervals must be loaded before GetSlotListFromDate reads it.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public async Task LoadIntervalsData(DateTime dateTime)
        {
            // This line sits outside any try block, so if no course is selected the exception
            // reaches the caller before any request is sent.
            int courseId = ApplicationData.Instance.SelectedCourse.ID;

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeConfigration, Method.GET);
            // The invariant culture keeps "/" as the date separator in the "yyyy/MM/dd" format,
            // so the text sent does not depend on the machine culture.
            request.AddParameter("date", dateTime.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            // An empty body deserializes to null, and the null-conditional check below sends that
            // case to the "Tee schedule is empty" branch.
            var GetCourseResModel = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);

            if (GetCourseResModel?.Record != null)
            {

                try
                {
                    if (GetCourseResModel.Status == (int)Status.Fail)
                    {
                        AlertManager.ShowAlert(GetCourseResModel.Message, null);
                        return;
                    }

                    if (GetCourseResModel.Status == Status.Success)
                    {
                        // A new collection replaces the old one, so an interval from an earlier
                        // date never survives; it stays empty if the next check returns.
                        TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();

                        if (GetCourseResModel.Record?.TeeTimeInterval == null)
                        {
                            AlertManager.ShowAlert("Tee schedule is empty", null);
                            IsBusy = false;
                            return;
                        }

                        // Only the single interval in the record is added, and everything after
                        // reads it through FirstOrDefault.
                        TeeTimeIntervals.Add(GetCourseResModel.Record.TeeTimeInterval);

                        if (TeeTimeIntervals != null)
                        {

                            // A null EndTime, StartTime or Interval makes .Value throw, and the
                            // catch below shows the exception text instead of loading the
                            // schedule.
                            ScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            SelectedDate = dateTime;



                            SelectedDateScheduleStartTime = TeeTimeIntervals.FirstOrDefault().StartTime.Value;
                            SelectedDateScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            // Interval is taken as minutes: a value of 10 becomes a 10-minute
                            // TimeSpan.
                            SelectedDateScheduleInterval = new TimeSpan(0, TeeTimeIntervals.FirstOrDefault().Interval.Value, 0);

                        }
                        // No existing booking is passed, so in edit mode LoadEditBookingWindow1
                        // receives null.
                        LoadAddEditBookingData1(dateTime, null);
                    }
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                // Reached when the response could not be deserialized or carries no record.
                IsBusy = false;
                AlertManager.ShowAlert("Tee schedule is empty", null);
            }

        }
        /// <summary>
        /// Fetches class rule settings and then rack rates for the selected course, stores them in
        /// ClassRuleData and RackRateData, and builds slot data from them. An error inside either
        /// inner try shows a message but still lets the method go on, while a non-success status
        /// returns at once. Any other exception, such as a null deserialized response, ends in the
        /// outer catch with only IsBusy reset. Nothing further happens when the rack rate record is
        /// null.
        /// </summary>
        public async Task GetRackRates(DateTime selectedDate, object reserveTeebooking)
        {
            DateTime teeDate;
            List<object> slotResponceData;
            try
            {
                teeDate = default(DateTime);
                int courseId = ApplicationData.Instance.SelectedCourse.ID;

                teeDate = selectedDate;


                var client = new RestClient(RestConfig.EndPoint);
                var request = new RestRequest(RestConfig.GetClassRuleSettings, Method.GET);
                request.AddParameter("courseID", courseId);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader("Content-Type", "application/json");
                var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
                // If the body is empty this is null, and reading Record throws into the outer
                // catch, which shows nothing.
                var GetClassRuleSettings = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(response.Content);
                if (GetClassRuleSettings.Record != null)
                {

                    try
                    {
                        // Returning here also skips the rack rate request, so no slots are built.
                        if (GetClassRuleSettings.Status != Status.Success)
                        {
                            AlertManager.ShowAlert(GetClassRuleSettings.Message, null);
                            return;
                        }

                        // A null Settings list makes ToList throw; that is caught just below, and
                        // the rack rate request still runs.
                        var ClassRule = GetClassRuleSettings.Record.Settings.ToList();
                        if (ClassRule != null)
                        {
                            ClassRuleData = new List<ClassRuleInfo>();
                            ClassRuleData = ClassRule;

                        }
                    }
                    catch (Exception ex)
                    {

                        MessageBox.Show(ex.ToString());
                    }
                }


                // The same client is reused, so this request goes to the same endpoint root as the
                // class rule request.
                var requestRate = new RestRequest(RestConfig.GetRACKRates, Method.GET);
                requestRate.AddParameter("courseID", courseId);
                requestRate.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                requestRate.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                requestRate.AddHeader("Content-Type", "application/json");
                var RateCTS = new System.Threading.CancellationTokenSource();
                var responseRate = await client.ExecuteTaskAsync(requestRate, RateCTS.Token);
                var GetRACKRateSettings = JsonConvert.DeserializeObject<RACKRateResponse>(responseRate.Content);
                if (GetRACKRateSettings.Record != null)
                {

                    try
                    {
                        if (GetRACKRateSettings.Status != Status.Success)
                        {
                            AlertManager.ShowAlert(GetRACKRateSettings.Message, null);
                            return;
                        }

                        var RackRates = GetRACKRateSettings.Record.Settings.ToList();

                        if (RackRates != null)
                        {
                            RackRateData = new List<RACKRate>();
                            RackRateData = RackRates;
                            slotResponceData = new List<object>();
                            // When a booking object is given, slots are built from that booking's
                            // TeeDate instead of selectedDate. An object whose runtime type is not
                            // exactly TeeBooking leaves the list empty, and LoadAddEditBookingData
                            // then stops at its interval check.
                            if (reserveTeebooking != null)
                            {
                                if (typeof(TeeBooking) == reserveTeebooking.GetType())
                                {
                                    TeeBooking teebookingobj = reserveTeebooking as TeeBooking;
                                    slotResponceData = GetSlotListFromDate(teebookingobj.TeeDate);
                                }
                            }
                            else
                            {
                                slotResponceData = GetSlotListFromDate(teeDate);
                            }

                            // The await does not resume until LoadAddEditBookingData has returned.
                            await Task.Factory.StartNew(() =>
                            {
                                LoadAddEditBookingData(slotResponceData, teeDate, reserveTeebooking);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            catch (Exception)
            {
                IsBusy = false;

                return;
            }

        }

        /// <summary>
        /// Starting at startTime, checks up to 30 consecutive days for the first one whose date
        /// falls inside the inclusive StartDate to EndDate range of any rack rate or class rule.
        /// For that day it rebuilds TeeScheduleSlotFromDate and returns four items: the sorted
        /// intervals, the slot count, the start and end times, and the matched date. If no day in
        /// 30 matches, or TeeTimeIntervals is empty, it returns an empty list and leaves
        /// TeeScheduleSlotFromDate unchanged. RackRateData, ClassRuleData and TeeTimeIntervals must
        /// be set first.
        /// </summary>
        public List<object> GetSlotListFromDate(DateTime startTime)
        {
            List<object> dataList = new List<object>();
            DateTime teeBookingdate = startTime;
            for (int i = 1; i <= 30; i++)
            {
                // Only the date part is compared. For example, if startTime is a Monday and the
                // ranges begin on Wednesday, Monday and Tuesday fail and Wednesday matches on the
                // third pass.
                var rate = RackRateData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();
                var classRule = ClassRuleData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();
                if ((rate.Count() > 0 && rate != null) || (classRule.Count() > 0 && classRule != null))
                {

                    var days = new List<string>{ "Sunday",
                               "Monday",
                               "Tuesday",
                               "Wednesday",
                               "Thursday",
                               "Friday",
                               "Saturday"
                               };
                    var currentDay = days.FindIndex(s => s.Contains(teeBookingdate.DayOfWeek.ToString()));

                    // Sorting by Interval in descending order puts the largest interval first, and
                    // every schedule value below is read from that entry.
                    List<TeeTimeInterval> TimeIntervalsList = TeeTimeIntervals.Count() > 0 ? TeeTimeIntervals.OrderByDescending(s => s.Interval).ToList() : new List<TeeTimeInterval>();
                    if (TimeIntervalsList.Count() <= 0)
                    {
                        AlertManager.ShowAlert("Tee schedule is empty", null);
                        // The break ends the day search, so the method returns an empty list after
                        // the alert.
                        break;
                    }
                    TimeSpan SchduleStartTime = (TimeSpan)TimeIntervalsList.FirstOrDefault().StartTime;

                    TimeSpan ScheduleEndTime = (TimeSpan)TimeIntervalsList.FirstOrDefault().EndTime;

                    TimeSpan SchduleInterval = new TimeSpan(0, (int)TimeIntervalsList.FirstOrDefault().Interval, 0);
                    // The schedule length in minutes is divided by the interval in minutes. For
                    // example, 07:00 to 18:00 with a 10-minute interval gives 660 / 10 = 66 slots.
                    int totalslots = (int)((ScheduleEndTime - SchduleStartTime).TotalMinutes / SchduleInterval.TotalMinutes);


                    TeeScheduleSlotFromDate = new List<DateTime[]>();
                    DateTime timespanStart = teeBookingdate.Date + SchduleStartTime;
                    // The cast above truncates, so a remainder shorter than one interval gets no
                    // slot; 07:00 to 18:05 at 10 minutes still gives 66 slots, the last one ending
                    // at 18:00.
                    for (int j = 1; j <= totalslots; j++)
                    {
                        // Each slot ends where the next begins, for example 07:00–07:10 and then
                        // 07:10–07:20.
                        DateTime timespanEnd = timespanStart.AddMinutes(TimeIntervalsList.FirstOrDefault().Interval.Value);

                        TeeScheduleSlotFromDate.Add(new DateTime[] { timespanStart, timespanEnd });
                        timespanStart = timespanEnd;
                    }
                    // LoadAddEditBookingData picks these items out by runtime type, so each must
                    // keep its type. The date keeps startTime's time of day because AddDays does
                    // not change it, and that time later chooses the starting slot.
                    dataList.Add(TimeIntervalsList);
                    dataList.Add(totalslots);
                    dataList.Add(new List<TimeSpan> { SchduleStartTime, ScheduleEndTime });
                    dataList.Add(teeBookingdate);
                    break;
                }

                else
                {
                    teeBookingdate = teeBookingdate.AddDays(1);
                }

            }
            return dataList;
        }


        /// <summary>
        /// Unpacks the bundle from GetSlotListFromDate, configures reserveTeeViewModelObj with the
        /// schedule, and finds the slot that holds the selected time. It then opens the add window
        /// for that slot, moved one slot forward when it lies in the past, or, when IsEdit is set,
        /// builds the appointment for the reserved booking. It relies on TeeScheduleSlotFromDate
        /// having been rebuilt by the same GetSlotListFromDate call.
        /// </summary>
        public void LoadAddEditBookingData(List<object> dataList, DateTime startTime, object reservedTeeBooking)
        {
            try
            {

                List<TeeTimeInterval> TimeIntervalsList = new List<TeeTimeInterval>();
                // When Settings is null the argument is null and Convert.ToBoolean gives false, so
                // past bookings are not allowed.
                bool CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                DateTime selectedTeeDate = default(DateTime);
                DateTime currentSlotStartTime = default(DateTime);
                DateTime currentSlotEndTime = default(DateTime);
                int totalslots = 0;
                TimeSpan schduleStartTime = default(TimeSpan);
                TimeSpan scheduleEndTime = default(TimeSpan);
                TimeSpan schduleInterval;
                foreach (var item in dataList)
                {
                    // Type checks are exact, and if two items had the same type the later one
                    // would win.
                    if (typeof(List<TeeTimeInterval>) == item.GetType())
                    {
                        TimeIntervalsList = item as List<TeeTimeInterval>;

                    }
                    if (item is int)
                    {
                        totalslots = (int)item;

                    }
                    if (typeof(List<TimeSpan>) == item.GetType())
                    {
                        List<TimeSpan> busyslotsspan = (List<TimeSpan>)item;
                        schduleStartTime = busyslotsspan.FirstOrDefault();
                        // The list holds the schedule start first and the end last.
                        scheduleEndTime = busyslotsspan.LastOrDefault();
                    }
                    if (item is DateTime)
                    {
                        selectedTeeDate = (DateTime)item;
                    }
                }

                // An empty bundle, from no matching day or a booking that was not a TeeBooking,
                // ends here with IsBusy cleared and no alert.
                if (TimeIntervalsList.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    return;
                }

                // This must be assigned before the Interval tick provider below, which reads
                // TeeTimeInterval.Interval.
                reserveTeeViewModelObj.TeeTimeInterval = TimeIntervalsList.FirstOrDefault();

                schduleInterval = new TimeSpan(0, (int)TimeIntervalsList.FirstOrDefault().Interval, 0);

                SelectedDate = selectedTeeDate;
                reserveTeeViewModelObj.SelectedDate = selectedTeeDate;
                reserveTeeViewModelObj.EndTime = scheduleEndTime;
                reserveTeeViewModelObj.StartTime = schduleStartTime;
                reserveTeeViewModelObj.TimeInterval = schduleInterval;
                reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(reserveTeeViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                reserveTeeViewModelObj.NumberOfSlots = totalslots;
                reserveTeeViewModelObj.EventAggregator = EventAggregator;
                // Runs only after every property above has been assigned for the selected date.
                reserveTeeViewModelObj.GetDataAddEditTeeBookingPopup(true, false);

                foreach (DateTime[] currentslot in TeeScheduleSlotFromDate)
                {
                    // Seconds and milliseconds are dropped so the match below works on whole
                    // minutes.
                    selectedTeeDate = new DateTime(selectedTeeDate.Year, selectedTeeDate.Month, selectedTeeDate.Day, selectedTeeDate.Hour, selectedTeeDate.Minute, 0);

                    // Adding two minutes moves a time near a boundary into the later slot. With
                    // 10-minute slots, 07:08 becomes 07:10, which both 07:00–07:10 and 07:10–07:20
                    // contain, and the last match wins. If no slot matches, both times stay at
                    // DateTime's default value.
                    if (currentslot.FirstOrDefault() <= selectedTeeDate.AddMinutes(2) && selectedTeeDate.AddMinutes(2) <= currentslot.LastOrDefault())
                    {
                        currentSlotStartTime = currentslot.FirstOrDefault();
                        currentSlotEndTime = currentslot.LastOrDefault();
                    }
                }

                if (!IsEdit)
                {
                    // An unmatched slot keeps the default start, which is always earlier than now,
                    // so it also enters this branch when past bookings are off.
                    if (currentSlotStartTime <= DateTime.Now && !CanCreateBookingsInPast)
                    {
                        // The slot is moved forward exactly one step by finding the slot that
                        // starts at the current slot's end time. For example, a past 09:00–09:10
                        // slot becomes 09:10–09:20. A default end time of 00:00 finds a slot only
                        // if the schedule starts at midnight.
                        DateTime[] slotChanged = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (slotChanged == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = slotChanged.FirstOrDefault();
                        currentSlotEndTime = slotChanged.LastOrDefault();
                    }
                    // Wait blocks this thread until LoadAddBookingWindow has finished.
                    Task.Factory.StartNew(() => LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime)).Wait();
                }
                else
                {
                    Task.Factory.StartNew(() => CreateCustAppointment(reservedTeeBooking, LoadEditBookingWindow)).Wait();
                }
            }
            catch (Exception)
            {
                // Errors are swallowed here with no alert; only the busy flag is cleared.
                IsBusy = false;

                return;
            }
        }

        /// <summary>
        /// Does the same work as LoadAddEditBookingData, but builds the slots directly from the
        /// first TeeTimeIntervals entry for teeDate, with no rate or rule lookup and no day search.
        /// In edit mode it calls LoadEditBookingWindow1. Any exception shows a generic alert after
        /// IsBusy is cleared.
        /// </summary>
        public void LoadAddEditBookingData1(DateTime teeDate, object reservedTeeBooking)
        {
            try
            {
                bool CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                DateTime selectedTeeDate = default(DateTime);
                DateTime currentSlotStartTime = default(DateTime);
                DateTime currentSlotEndTime = default(DateTime);
                int totalslots = 0;
                TimeSpan schduleStartTime = default(TimeSpan);
                TimeSpan scheduleEndTime = default(TimeSpan);

                // Only an empty, non-null collection is caught here; a null collection throws on
                // the next line and lands in the catch below.
                if (TeeTimeIntervals != null && TeeTimeIntervals.Count == 0 && TeeTimeIntervals.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    AlertManager.ShowAlert("Tee schedule is empty", null);
                    return;
                }

                reserveTeeViewModelObj.TeeTimeInterval = TeeTimeIntervals.FirstOrDefault();

                // The first entry is used unsorted, unlike GetSlotListFromDate, which takes the
                // entry with the largest interval.
                TimeSpan schduleInterval = new TimeSpan(0, (int)TeeTimeIntervals.FirstOrDefault().Interval, 0);
                schduleStartTime = (TimeSpan)TeeTimeIntervals.FirstOrDefault().StartTime;
                scheduleEndTime = (TimeSpan)TeeTimeIntervals.FirstOrDefault().EndTime;
                selectedTeeDate = teeDate;
                // Same rule as in GetSlotListFromDate: the schedule length in minutes divided by
                // the interval's minutes. For example, 06:00 to 14:00 at 8 minutes gives 480 / 8 =
                // 60 slots.
                totalslots = (int)((scheduleEndTime - schduleStartTime).TotalMinutes / schduleInterval.TotalMinutes);

                // reserveTeeViewModelObj.TeeTimeInterval is the same first entry, so this gives
                // the same value as above.
                schduleInterval = new TimeSpan(0, (int)reserveTeeViewModelObj.TeeTimeInterval.Interval, 0);

                SelectedDate = teeDate;
                reserveTeeViewModelObj.SelectedDate = selectedTeeDate;
                reserveTeeViewModelObj.EndTime = scheduleEndTime;
                reserveTeeViewModelObj.StartTime = schduleStartTime;
                reserveTeeViewModelObj.TimeInterval = schduleInterval;
                reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(reserveTeeViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                reserveTeeViewModelObj.NumberOfSlots = totalslots;
                reserveTeeViewModelObj.EventAggregator = EventAggregator;

                // The start time's seconds are dropped, and slots are laid on teeDate's date.
                DateTime startDateTime = new DateTime(selectedTeeDate.Year, selectedTeeDate.Month, selectedTeeDate.Day, schduleStartTime.Hours, schduleStartTime.Minutes, 0);
                DateTime endDateTime = new DateTime(selectedTeeDate.Year, selectedTeeDate.Month, selectedTeeDate.Day, scheduleEndTime.Hours, scheduleEndTime.Minutes, 0);

                TeeScheduleSlotFromDate = new List<DateTime[]>();
                // For example, a 06:00 start with 8-minute intervals gives 06:00–06:08,
                // 06:08–06:16, and so on for totalslots slots.
                for (int j = 1; j <= totalslots; j++)
                {
                    endDateTime = startDateTime.AddMinutes((int)TeeTimeIntervals.FirstOrDefault().Interval.Value);
                    TeeScheduleSlotFromDate.Add(new DateTime[] { startDateTime, endDateTime });
                    startDateTime = endDateTime;
                }

                foreach (DateTime[] currentslot in TeeScheduleSlotFromDate)
                {
                    // teeDate keeps the time of day passed by the caller. If that time is
                    // midnight, 00:02 matches no slot unless the schedule starts at midnight, so
                    // the past-slot branch below decides the result.
                    teeDate = new DateTime(teeDate.Year, teeDate.Month, teeDate.Day, teeDate.Hour, teeDate.Minute, 0);
                    if (currentslot.FirstOrDefault() <= teeDate.AddMinutes(2) && teeDate.AddMinutes(2) <= currentslot.LastOrDefault())
                    {
                        currentSlotStartTime = currentslot.FirstOrDefault();
                        currentSlotEndTime = currentslot.LastOrDefault();
                    }
                }

                if (!IsEdit)
                {
                    if (currentSlotStartTime <= DateTime.Now && !CanCreateBookingsInPast)
                    {
                        DateTime[] slotChanged = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (slotChanged == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = slotChanged.FirstOrDefault();
                        currentSlotEndTime = slotChanged.LastOrDefault();
                    }
                    Task.Factory.StartNew(() => LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime)).Wait();
                }
                else
                {
                    // When reached from LoadIntervalsData, reservedTeeBooking is null.
                    LoadEditBookingWindow1(reservedTeeBooking);
                }
            }
            catch (Exception)
            {
                // Unlike LoadAddEditBookingData, a failure here is reported to the user.
                IsBusy = false;
                AlertManager.ShowAlert("Unable to load the tee schedule", null);

                return;
            }
        }


    }
}

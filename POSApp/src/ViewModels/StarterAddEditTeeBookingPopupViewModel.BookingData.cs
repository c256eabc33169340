/*
 * Loads a course's tee schedule for a date from the REST service and opens the add or edit tee
 * booking window at the slot that holds the requested time. LoadIntervalsData fetches the day's
 * tee time interval into TeeTimeIntervals and hands off to LoadAddEditBookingData1, which builds
 * the slots for that date directly. GetRackRates instead fills ClassRuleData and RackRateData,
 * asks GetSlotListFromDate for the first date within 30 days covered by any of them, and passes
 * the packed result to LoadAddEditBookingData. Both paths rebuild the shared
 * TeeScheduleSlotFromDate as consecutive start and end pairs and copy the schedule onto
 * starterViewModelObj. GetSlotListFromDate reads TeeTimeIntervals, ClassRuleData and RackRateData,
 * so all three must be set before it runs.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DayOfWeek = System.DayOfWeek;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls.ScheduleView;
using POSApp.Common;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Requests the tee time configuration for the selected course on the given date. It then
        /// builds that day's slots through LoadAddEditBookingData1, passing no reserved booking. A
        /// status other than 0 or 1 ends the method with no alert and no change.
        /// </summary>
        public async Task LoadIntervalsData(DateTime dateTime)
        {
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeConfigration, Method.GET);
            // The invariant culture keeps "/" as the date separator, so the text sent does not
            // depend on the current culture.
            request.AddParameter("date", dateTime.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            request.AddParameter("courseId", courseId);
            // Every request in this file carries the same API key and user token headers from
            // RestConfig.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var tokenSource = new CancellationTokenSource();
            // A new token source is made for this one call and is never cancelled, so the request
            // runs until RestSharp completes or fails it.
            var response = await client.ExecuteTaskAsync(request, tokenSource.Token);
            var responses = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);


            // A missing Record counts as an empty schedule before the status is looked at.
            if (responses.Record != null)
            {
                try
                {
                    if (responses.Status == 0)
                    {
                        AlertManager.ShowAlert(responses.Message, null, 2000);
                        return;
                    }
                    else if (responses.Status == 1)
                    {
                        // Record holds a single TeeTimeInterval, so the rebuilt collection has at
                        // most one item. A null interval leaves it empty and ends with the
                        // empty-schedule alert.
                        TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();
                        if (responses.Record?.TeeTimeInterval == null)
                        {
                            AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
                            IsBusy = false;
                            return;
                        }
                        TeeTimeIntervals.Add(responses.Record.TeeTimeInterval);

                        if (TeeTimeIntervals != null)
                        {
                            

                            // StartTime, EndTime and Interval are nullable and are read with
                            // .Value, so the service must supply all three. Interval is a count of
                            // minutes, as the TimeSpan built from it shows.
                            ScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            SelectedDate = dateTime;
                            SelectedDateScheduleStartTime = TeeTimeIntervals.FirstOrDefault().StartTime.Value;
                            SelectedDateScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            SelectedDateScheduleInterval = new TimeSpan(0, TeeTimeIntervals.FirstOrDefault().Interval.Value, 0);

                        }
                        // Builds the slots and opens the booking window for this date. With no
                        // reserved booking passed, this is meant for the add path.
                        LoadAddEditBookingData1(dateTime, null);


                    }
                }
                catch (Exception ex)
                {
                    // Failures after the response arrives are shown as the full exception text.
                    MessageBox.Show(ex.ToString());
                }

            }
            else
            {
                IsBusy = false;
                AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
            }
        }

        /// <summary>
        /// Loads the course's class rule settings and rack rates, both of which carry StartDate and
        /// EndDate ranges, then opens the booking window at the first bookable date. A status other
        /// than 1 on either call shows the service message and ends the whole method. A missing
        /// Record on the class rule call skips only that part and keeps the earlier ClassRuleData.
        /// A missing Record on the rack rate call ends the method without opening anything.
        /// </summary>
        public async Task GetRackRates(DateTime selectedDate, object reserveTeebooking)
        {
            DateTime teeDate;
            try
            {
                teeDate = new DateTime();

                int courseId = ApplicationData.Instance.SelectedCourse.ID;
                teeDate = selectedDate;

                var client = new RestClient(RestConfig.EndPoint);
                var request = new RestRequest(RestConfig.GetClassRuleSettings, Method.GET);
                request.AddParameter("courseID", courseId);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader("Content-Type", "application/json");

                var tokenSource = new CancellationTokenSource();
                var response = await client.ExecuteTaskAsync(request, tokenSource.Token);
                var responses = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(response.Content);

                if (responses.Record != null)
                {
                    try
                    {
                        if (responses.Status != 1)
                        {
                            AlertManager.ShowAlert(responses.Message, null, 2000);
                            return;
                        }
                        var res = responses.Record.Settings.ToList();
                        if (res != null)
                        {
                            ClassRuleData = new List<ClassRuleInfo>();
                            ClassRuleData = res;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }

                //rate
                var rackraterequest = new RestRequest(RestConfig.GetRACKRates, Method.GET);
                // The same RestClient is reused, and the rack rate call starts only after the
                // class rule call has finished.
                rackraterequest.AddParameter("courseID", courseId);
                rackraterequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                rackraterequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                rackraterequest.AddHeader("Content-Type", "application/json");

                var rackratetokenSource = new CancellationTokenSource();
                var rackrateresponse = await client.ExecuteTaskAsync(rackraterequest, rackratetokenSource.Token);
                var rackrateresponses = JsonConvert.DeserializeObject<RACKRateResponse>(rackrateresponse.Content);

                if (rackrateresponses.Record != null)
                {
                    try
                    {
                        if (rackrateresponses.Status != 1)
                        {
                            AlertManager.ShowAlert(rackrateresponses.Message, null, 2000);
                            return;
                        }
                        var rackRateres = rackrateresponses.Record.Settings.ToList();
                        if (rackRateres != null)
                        {
                            RackRateData = new List<RACKRate>();
                            RackRateData = rackRateres;






                            // This list stays empty when reserveTeebooking is set but is not
                            // exactly a TeeBooking, since a subclass fails the type test.
                            // LoadAddEditBookingData then finds no interval and only clears
                            // IsBusy.
                            List<object> slotResponceData = new List<object>();

                            if (reserveTeebooking != null)
                            {
                                if (typeof(TeeBooking) == reserveTeebooking.GetType())
                                {

                                    var res = reserveTeebooking as TeeBooking;

                                    // For a reserved booking, the search starts at the booking's
                                    // own TeeDate rather than at selectedDate.
                                    slotResponceData = GetSlotListFromDate(res.TeeDate);


                                }
                            }
                            else
                            {
                                slotResponceData = GetSlotListFromDate(teeDate);
                            }
                            // LoadAddEditBookingData runs on a thread-pool task and is awaited.
                            // This method therefore ends only after that work is done, including
                            // the window calls it blocks on.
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
            catch (Exception ex)
            {
                // Any failure outside the inner blocks, such as a failed request or
                // deserialization, only clears IsBusy and shows no message.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Scans up to 30 days forward from startTime, with startTime itself as the first day, for
        /// the first date inside the range of at least one rack rate or class rule. For that date
        /// it takes the interval with the largest Interval and rebuilds TeeScheduleSlotFromDate. It
        /// returns four items: the sorted interval list, the slot count as an int, a
        /// List&lt;TimeSpan&gt; of start and end, and the date found. It returns an empty list if
        /// no day matches or TeeTimeIntervals is empty.
        /// </summary>
        public List<object> GetSlotListFromDate(DateTime startTime)
        {
            List<object> obj = new List<object>();
            // The time of day of startTime is kept on every date tried and is returned with the
            // found date. Only the .Date part is compared with the ranges.
            var teeBookingdate = startTime;
                  

            for (int i= 1;i <= 30; i++)
            {
                // Both ends of each range are inclusive and are compared against the date at
                // midnight. A rate from the 1st to the 10th covers the 10th, so a search starting
                // on the 11th moves past it.
                List<RACKRate> availableRackRates = RackRateData.Where(s => (s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date)).ToList();

               

                List<ClassRuleInfo> availableRules = ClassRuleData.Where(s => ((s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date))).ToList();


                // A match in either list is enough, so a date with rules but no rates, or rates
                // but no rules, qualifies.
                if ((availableRackRates.Count() > 0 && availableRackRates != null) || (availableRules.Count() > 0 && availableRules != null))
                {
                    var teeBookingDayIndex = new List<string> { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" }.FindIndex(s => s.Contains(teeBookingdate.DayOfWeek.ToString()));


                    // Sorting by Interval in descending order puts the longest interval first, and
                    // only that first entry is used below.
                    List<TeeTimeInterval> _FilteredWorkingHrs = TeeTimeIntervals.Count() > 0 ? TeeTimeIntervals.OrderByDescending(s => s.Interval).ToList() : new List<TeeTimeInterval>();

                    if (_FilteredWorkingHrs.Count() <= 0)
                    {
                        AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
                        // Leaving the day loop here returns obj empty, so the caller gets no data.
                        break;
                    }


                    var startTimefromTo = _FilteredWorkingHrs.FirstOrDefault().StartTime;
                    TimeSpan selectedDateScheduleEndTime = _FilteredWorkingHrs.FirstOrDefault().EndTime.Value;

                    TimeSpan SelectedDateScheduleInterval = new TimeSpan(0, _FilteredWorkingHrs.FirstOrDefault().Interval.Value, 0);

                    // The schedule length in minutes is divided by the interval in minutes. For
                    // example, 06:30 to 18:00 at 10 minutes gives 690 / 10 = 69 slots, starting at
                    // 06:30.
                    int totalEventPerDay = (int)((selectedDateScheduleEndTime - startTimefromTo.Value).TotalMinutes / SelectedDateScheduleInterval.TotalMinutes);

                    // TeeScheduleSlotFromDate is shared state, replaced here and read later by
                    // LoadAddEditBookingData. The int cast drops a partial last slot: 06:30 to
                    // 18:05 at 10 minutes gives 69.5, so 69 slots are built and the last ends at
                    // 18:00.
                    TeeScheduleSlotFromDate = new List<DateTime[]>();

                    DateTime begEvtTime = (teeBookingdate.Date + startTimefromTo.Value);
                    // Each slot starts where the previous one ended, so the slots cover the
                    // schedule with no gaps.
                    for (int i1 = 1; i1 <= totalEventPerDay; i1++)
                    {
                        DateTime endEvtTime = begEvtTime.AddMinutes(_FilteredWorkingHrs.FirstOrDefault().Interval.Value);

                        TeeScheduleSlotFromDate.Add(new DateTime[] { begEvtTime, endEvtTime });

                        begEvtTime = endEvtTime;
                    }
                    // The caller tells these four items apart by their runtime types, not by their
                    // position.
                    obj.Add(_FilteredWorkingHrs);
                    obj.Add(totalEventPerDay);
                    obj.Add(new List<TimeSpan>() { startTimefromTo.Value, selectedDateScheduleEndTime });
                    obj.Add(teeBookingdate);


                    break;
                }
                else
                {
                    // The search moves one day forward. After the 30th day the loop ends and the
                    // empty list is returned.
                    teeBookingdate = teeBookingdate.AddDays(1);
                }
            }
          
            return obj;

        }


        /// <summary>
        /// Unpacks the list from GetSlotListFromDate, copies the schedule onto starterViewModelObj,
        /// and opens a window chosen by IsEdit. In add mode it opens the add window at the slot
        /// holding the found date's time; in edit mode it opens the edit window for
        /// reservedTeeBooking. Any exception clears IsBusy and shows no message.
        /// </summary>
        public void LoadAddEditBookingData(List<object> dataList, DateTime startTime, object reservedTeeBooking)
        {


            try
            {
                List<TeeTimeInterval> _FilteredWorkingHrs = new List<TeeTimeInterval>();; int totalEventPerDay = 0; TimeSpan selectedDateScheduleStartTime = new TimeSpan(); TimeSpan selectedDateScheduleEndTime = new TimeSpan(); DateTime teeBookingdate;

                // Convert.ToBoolean returns false for null, so a missing Settings means past
                // bookings are refused.
                bool CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);

                TimeSpan SelectedDateScheduleInterval;

                teeBookingdate = new DateTime();
                DateTime currentSlotStartTime = new DateTime();
                DateTime currentSlotEndTime = new DateTime();


                // Each item is matched by its runtime type, so order does not matter. If a type
                // appeared twice, the last item would win.
                foreach (var result in dataList)
                {
                    if (typeof(List<TeeTimeInterval>) == result.GetType())
                    {
                        _FilteredWorkingHrs = result as List<TeeTimeInterval>;
                    }

                    if (result is int)
                    {
                        totalEventPerDay = (int)result;
                    }
                    if (typeof(List<TimeSpan>) == result.GetType())
                    {

                        var d = (List<TimeSpan>)result;

                        selectedDateScheduleStartTime = d.FirstOrDefault();
                        selectedDateScheduleEndTime = d.LastOrDefault();

                    }
                    if (result is DateTime)
                    {
                        teeBookingdate = (DateTime)result;

                    }


                }

                // An empty dataList, as returned when no date was found, ends here with IsBusy
                // cleared.
                if (_FilteredWorkingHrs.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    return;
                }
                starterViewModelObj.TeeTimeInterval = _FilteredWorkingHrs.FirstOrDefault();
                SelectedDateScheduleInterval = new TimeSpan(0, starterViewModelObj.TeeTimeInterval.Interval.Value, 0);

                SelectedDate = teeBookingdate;
                starterViewModelObj.SelectedDate = teeBookingdate;
                starterViewModelObj.EndTime = selectedDateScheduleEndTime;
                starterViewModelObj.StartTime = selectedDateScheduleStartTime;
                starterViewModelObj.TimeInterval = SelectedDateScheduleInterval;
                starterViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(starterViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                starterViewModelObj.NumberOfSlots = totalEventPerDay;
                starterViewModelObj.EventAggregator = EventAggregator;
                // This runs only after every schedule value above is set on starterViewModelObj,
                // so it sees this date's schedule.
                starterViewModelObj.GetDataAddEditTeeBookingPopup(true);


                // Finds the slot holding the found time plus two minutes, with seconds dropped.
                // The loop does not stop at a match, so a boundary time picks the later slot. With
                // 10-minute slots from 06:30, 09:58 becomes 10:00; that lies in both 09:50–10:00
                // and 10:00–10:10, and 10:00–10:10 is kept. If no slot matches, both values stay
                // at DateTime's default.
                foreach (var s in TeeScheduleSlotFromDate)
                {
                    teeBookingdate = new DateTime(teeBookingdate.Year, teeBookingdate.Month, teeBookingdate.Day, teeBookingdate.Hour, teeBookingdate.Minute, 0);
                    if (s.FirstOrDefault() <= teeBookingdate.AddMinutes(2) && teeBookingdate.AddMinutes(2) <= s.LastOrDefault())
                    {
                        currentSlotStartTime = s.FirstOrDefault();
                        currentSlotEndTime = s.LastOrDefault();
                    }
                }
                if (!IsEdit)
                {
                    // When past bookings are not allowed, a slot that has already started moves to
                    // the slot starting at its end time. Only the time of day is compared. If no
                    // such slot exists, the user is told no tee time is available.
                    if (currentSlotStartTime <= DateTime.Now && !CanCreateBookingsInPast)
                    {
                        // When no slot matched, currentSlotEndTime is the default with a time of
                        // 00:00, so only a slot starting at midnight is found; otherwise the alert
                        // shows.
                        var data = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (data == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        // The slot moves forward by one step only, and the new slot is not checked
                        // against the current time again.
                        currentSlotStartTime = data.FirstOrDefault();
                        currentSlotEndTime = data.LastOrDefault();
                    }
                    // LoadAddBookingWindow runs on a new task while this thread blocks on Wait. An
                    // exception inside it reaches the catch below wrapped in an
                    // AggregateException.
                    Task.Factory.StartNew(() =>
                    {
                        LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime);
                    }).Wait();

                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        // In edit mode the reserved booking goes to CreateCustAppointment with
                        // LoadEditBookingWindow as the callback, and the slot found above is not
                        // used.
                        CreateCustAppointment(reservedTeeBooking, LoadEditBookingWindow);
                    }).Wait();

                }
            }
            catch (Exception ex)
            {
                IsBusy = false;

            }
        }

        /// <summary>
        /// Builds the day's slots directly from the first item of TeeTimeIntervals on teeDate, with
        /// no rack rate or class rule check and no search for a later date. It then opens the add
        /// window at the slot holding teeDate's time, or calls LoadEditBookingWindow1 in edit mode.
        /// Unlike LoadAddEditBookingData, it does not call GetDataAddEditTeeBookingPopup, and an
        /// exception shows a load alert.
        /// </summary>
        public void LoadAddEditBookingData1(DateTime teeDate, object reservedTeeBooking)
        {
            try
            {

                bool CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                DateTime currentSlotStartTime = new DateTime();
                DateTime currentSlotEndTime = new DateTime();
                int totalEventPerDay = 0; TimeSpan selectedDateScheduleStartTime; TimeSpan selectedDateScheduleEndTime;


                // The alert shows only when TeeTimeIntervals exists and has no items.
                if (TeeTimeIntervals != null && TeeTimeIntervals.Count == 0 && TeeTimeIntervals.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
                    return;
                }
                starterViewModelObj.TeeTimeInterval = TeeTimeIntervals.FirstOrDefault();
                TimeSpan SelectedDateScheduleInterval = new TimeSpan(0, TeeTimeIntervals.FirstOrDefault().Interval.Value, 0);
                selectedDateScheduleStartTime = TeeTimeIntervals.FirstOrDefault().StartTime.Value;
                selectedDateScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;

                // teeDate keeps its time of day, which is used below to pick the current slot.
                DateTime teeBookingdate = teeDate;

                // The same count as in GetSlotListFromDate applies. For example, 07:00 to 17:00
                // at 15 minutes gives 600 / 15 = 40 slots.
                totalEventPerDay = (int)((selectedDateScheduleEndTime - selectedDateScheduleStartTime).TotalMinutes / SelectedDateScheduleInterval.TotalMinutes);
                SelectedDateScheduleInterval = new TimeSpan(0, starterViewModelObj.TeeTimeInterval.Interval.Value, 0);
                SelectedDate = teeDate;
                starterViewModelObj.SelectedDate = teeBookingdate;
                starterViewModelObj.EndTime = selectedDateScheduleEndTime;
                starterViewModelObj.StartTime = selectedDateScheduleStartTime;
                starterViewModelObj.TimeInterval = SelectedDateScheduleInterval;
                starterViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(starterViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                starterViewModelObj.NumberOfSlots = totalEventPerDay;
                starterViewModelObj.EventAggregator = EventAggregator;


                // Slot times are built on teeDate's date from the schedule's hours and minutes, so
                // any seconds in the start or end time are dropped.
                DateTime begEvtTime = new DateTime(teeBookingdate.Year, teeBookingdate.Month, teeBookingdate.Day, selectedDateScheduleStartTime.Hours, selectedDateScheduleStartTime.Minutes, 0);
                DateTime endEvtTime = new DateTime(teeBookingdate.Year, teeBookingdate.Month, teeBookingdate.Day, selectedDateScheduleEndTime.Hours, selectedDateScheduleEndTime.Minutes, 0);


                TeeScheduleSlotFromDate = new List<DateTime[]>();
                for (int i = 1; i <= totalEventPerDay; i++)
                {
                    // Each slot is Interval minutes long. With 07:00 to 17:00 at 15 minutes, the
                    // slots run 07:00–07:15 through 16:45–17:00.
                    endEvtTime = begEvtTime.AddMinutes(TeeTimeIntervals.FirstOrDefault().Interval.Value);

                    TeeScheduleSlotFromDate.Add(new DateTime[] { begEvtTime, endEvtTime });

                    begEvtTime = endEvtTime;

                }

                // This uses the same two-minute lookahead as LoadAddEditBookingData. 07:13 becomes
                // 07:15, which lies in both 07:00–07:15 and 07:15–07:30, and the later slot is
                // kept.
                foreach (var s in TeeScheduleSlotFromDate)
                {
                    teeBookingdate = new DateTime(teeBookingdate.Year, teeBookingdate.Month, teeBookingdate.Day, teeBookingdate.Hour, teeBookingdate.Minute, 0);
                    if (s.FirstOrDefault() <= teeBookingdate.AddMinutes(2) && teeBookingdate.AddMinutes(2) <= s.LastOrDefault())
                    {
                        currentSlotStartTime = s.FirstOrDefault();
                        currentSlotEndTime = s.LastOrDefault();
                    }
                }
                if (!IsEdit)
                {
                    // This applies the same rule as in LoadAddEditBookingData: a started slot
                    // moves one step forward when past bookings are refused.
                    if (currentSlotStartTime <= DateTime.Now && !CanCreateBookingsInPast)
                    {
                        var data = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (data == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = data.FirstOrDefault();
                        currentSlotEndTime = data.LastOrDefault();
                    }
                    // The current thread blocks until the add window call returns.
                    Task.Factory.StartNew(() =>
                    {
                        LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime);
                    }).Wait();

                }
                else
                {
                    // The edit window opens directly on this thread, without CreateCustAppointment
                    // and without the slot found above.
                    LoadEditBookingWindow1(reservedTeeBooking);
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // Any failure while building the slots or opening a window clears IsBusy and shows
                // this alert.
                AlertManager.ShowAlert("Unable to load the tee schedule", null);
            }



        }
    }
}

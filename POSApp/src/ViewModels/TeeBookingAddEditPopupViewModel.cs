/*
 * Drives the popup for adding or editing a tee booking. One constructor prepares a new booking at
 * a chosen time, and the other loads an existing appointment or a reserved TeeBooking for editing.
 * LoadIntervalsData fetches a date's tee time interval, and GetRackRates fetches class rules and
 * RACK rates. GetSlotListFromDate then finds the first rated day within 30 days and splits it into
 * fixed slots, stored in TeeScheduleSlotFromDate. LoadAddEditBookingData unpacks that result by
 * item type, configures the shared ReserveTeeViewModel, picks the slot holding the requested time
 * and opens the add or edit window. RackRateData and ClassRuleData must be filled before slots are
 * computed.
 */
using POSApp.ViewModels.Settings;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Extensions;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        #region Fields and properties
        /// <summary>
        /// The popup window this view model serves; both constructors set it from their first
        /// argument.
        /// </summary>
        private TeeBookingAddEditPopupWindow addEditTeeBookingPopupView;
        /// <summary>
        /// Declared with new, so these hide the base class events of the same name: code holding
        /// the object as the base type subscribes to the base events, not to these.
        /// </summary>
        public new event EventHandler<LoadEventArgs> LoadLotterySheetEvent;
        public new event EventHandler<LoadEventArgs> LoadAfterPasteEvent;
        /// <summary>
        /// Static, so one value is shared by every instance of this view model and outlives any
        /// single popup.
        /// </summary>
        private static long lastCheckedInBookingId;
        public static long LastCheckedInBookingId
        {
            get { return TeeBookingAddEditPopupViewModel.lastCheckedInBookingId; }
            set { TeeBookingAddEditPopupViewModel.lastCheckedInBookingId = value; }
        }

        //used for check existing booking available in the selected timing

        #endregion

        #region Declaration
        public TeeBookingAddEditPopupViewModel(TeeBookingAddEditPopupWindow addEditTeeBookingPopupViews, object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startDateTime, DateTime endDateTime, ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> teeTimeIntervals, POSApp.Data.DataModels.Settings.TeeRotationSchedule teeRotationSchedule, ReserveTeeViewModel reserveTeeViewModel = null, object rateObj = null, POSApp.Data.DataModels.Settings.LotterySystemInfo lotterySchedule = null)
        {
            // Busy stays set until a load path clears it; LoadAddEditBookingData, for example,
            // clears it on its early exits and on failure.
            IsBusy = true;

            // IsEdit false sends LoadAddEditBookingData down its add branch, which opens
            // LoadAddBookingWindow.
            IsEdit = false;

            this.addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
            this.TeeRotationSchedule = teeRotationSchedule;
            LotteryTimeAvailability = false;
            // openFrom is optional here and OpenFromWhichView stays unset when it is null; the
            // edit constructor calls ToString without this check.
            if (openFrom != null)
            {
                this.OpenFromWhichView = openFrom.ToString();
            }

            this.RegionManager = Region;
            this.ServiceLocator = Service;
            this.TeeTimeIntervals = teeTimeIntervals;
            this.LotterySchedule = lotterySchedule;
            if (LotterySchedule != null)
            {
                LotteryScheduleStartTime = LotterySchedule.StartTime;
                LotteryScheduleEndTime = LotterySchedule.EndTime;
            }
            this.EventAggregator = Event;
            // The rate object goes to whichever property matches its exact runtime type, and a
            // subclass does not match. The other property gets a new empty instance, and so do
            // both when rateObj is null or of another type.
            RackRateObject = rateObj?.GetType() == typeof(RACKRate) ? (RACKRate)rateObj : new RACKRate();
            ClasskRateObject = rateObj?.GetType() == typeof(ClassRuleInfo) ? (ClassRuleInfo)rateObj : new ClassRuleInfo();
            CourseID = ApplicationData.Instance.SelectedCourse.ID;
            WindowTitle = "ADD TEE BOOKING";
            GetTeeSheetResourcesList();
            NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
            EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
            HoleGroup = holeGroup;
            // The passed hole group is only a default. A rotation schedule whose FirstTee is back,
            // front or middle, in any letter case, overrides it with 2, 1 or 3 and picks the
            // teesheet resource with that key.
            if (this.TeeRotationSchedule != null)
            {
                if (this.TeeRotationSchedule.FirstTee.ToLower() == "back")
                {
                    HoleGroup = 2;
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "back").FirstOrDefault().Value;
                }
                else if (this.TeeRotationSchedule.FirstTee.ToLower() == "front")
                {
                    HoleGroup = 1;
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "front").FirstOrDefault().Value;
                }
                else if (this.TeeRotationSchedule.FirstTee.ToLower() == "middle")
                {
                    HoleGroup = 3;
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "middle").FirstOrDefault().Value;
                }

            }
            // get confirmation settings values
            EmailConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationEmailsByDefaultForPOSTeeTimeBookings) ? true : false;
            TextConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationTextByDefaultForPOSTeeTimeBookings) ? true : false;
            SetTeeSheetSettins();
            // With a ReserveTeeViewModel from the caller, the window opens straight at the given
            // start and end. Without one, a fresh view model is made and LoadAddEditBookingData1
            // works from the start time alone.
            if (reserveTeeViewModel != null)
            {
                reserveTeeViewModelObj = reserveTeeViewModel;
                // StartNew with an async lambda returns a Task<Task>. Wait blocks only until the
                // lambda reaches its first await that does not finish at once, not until
                // LoadAddBookingWindow completes.
                Task.Factory.StartNew(async () => await LoadAddBookingWindow(HoleGroup, startDateTime, endDateTime)).Wait();
            }
            else
            {
                reserveTeeViewModelObj = new ReserveTeeViewModel();
                LoadAddEditBookingData1(startDateTime, null);
            }

            // Commands are assigned only after the load calls above return.
            this.InitCommand();
            // A null setting hides squeeze. Otherwise its text is parsed, so only True or False
            // (any letter case) is accepted, and other text makes Convert.ToBoolean throw
            // FormatException.
            if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
            {
                this.IssqueezeVisible = false;
            }
            else
            {
                this.IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
            }
        }

        public TeeBookingAddEditPopupViewModel(TeeBookingAddEditPopupWindow addEditTeeBookingPopupViews, object openFrom, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> teeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object reservedTeeBooking = null, LotterySystemInfo lotterySchedule = null, TeeRotationSchedule teeRotationSchedule = null)
        {
            // The whole edit setup sits in one try, so a failure anywhere still leaves commands
            // assigned and the busy flag cleared.
            try
            {
                IsBusy = true;
                // IsEdit true sends LoadAddEditBookingData down its edit branch, which builds an
                // appointment and hands it to LoadEditBookingWindow.
                IsEdit = true;
                addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
                LotteryTimeAvailability = false;
                TeeTimeIntervals = teeTimeIntervals;
                // A null openFrom throws here, and the catch below reports it.
                OpenFromWhichView = openFrom.ToString();
                EventAggregator = Event;
                ReservedTeeBooking = reservedTeeBooking;
                TeeRotationSchedule = teeRotationSchedule;
                LotterySchedule = lotterySchedule;
                if (LotterySchedule != null)
                {
                    LotteryScheduleStartTime = LotterySchedule.StartTime;
                    LotteryScheduleEndTime = LotterySchedule.EndTime;
                }
                WindowTitle = "EDIT TEE BOOKING";
                GetTeeSheetResourcesList();
                NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
                EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
                HoleGroup = holeGroup;

                // Confirmations start off when editing, while the add path reads its defaults from
                // settings.
                EmailConfirmation = false;
                TextConfirmation = false;
                // Hidden rather than Collapsed, so the text option keeps its layout space when
                // messaging is off.
                SendConfirmationTextVisibility = ApplicationData.Instance.Settings.IsTextMessagingEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                SetTeeSheetSettins();
                // A caller's ReserveTeeViewModel comes with the appointment to edit. Otherwise an
                // empty appointment is made, and only a reservedTeeBooking whose exact type is
                // TeeBooking is loaded, using its own TeeDate.
                if (reserveTeeViewModel != null)
                {
                    reserveTeeViewModelObj = reserveTeeViewModel;
                    EditObj = editObj;
                    LoadEditBookingWindow(EditObj);
                }
                else
                {

                    reserveTeeViewModelObj = new ReserveTeeViewModel();
                    EditObj = new customAppt();
                    // reservedTeeBooking must be non-null on this path; GetType on null throws,
                    // and the catch below shows the error.
                    if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                    {
                        TeeBooking con = reservedTeeBooking as TeeBooking;
                        LoadAddEditBookingData1(con.TeeDate, con);
                    }
                }
                InitCommand();
                if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
                {
                    IssqueezeVisible = false;
                }
                else
                {
                    IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
                }
            }
            catch (Exception ex)
            {
                // Commands are still created on failure so the window's bindings have handlers;
                // then busy is cleared and the error is shown.
                InitCommand();
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Init command operations
        /// </summary>
        private void InitCommand()
        {
            // Each command wraps a handler of this class or its base. The typed ones receive their
            // parameter from the binding, and the four Save commands expect this view model as
            // that parameter.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            HoleCheckedCommand = new DelegateCommand<string>(HolesChecked);
            PlayerCheckedCommand = new DelegateCommand<object>(GeneratePlayerHandler);
            DeleteRowCommand = new DelegateCommand<object>(RemoveItem);
            AddCustomerCommand = new DelegateCommand<PlayerDetail>(AddCustomerTee);
            OpenAddCustomerPopupCommand = new DelegateCommand<PlayerDetail>(OpenAddCustomerPopupHandler);
            PricePlanOpenCommand = new DelegateCommand<PlayerDetail>(PricePlanOpenHandler);
            PlanSelectionChangedCommand = new DelegateCommand<PlayerDetail>(PlanSelectionChangedHandler);
            AddteeBookingCommand = new DelegateCommand<object>(AddTeeBooking);
            SaveTeeTurnSlotCommand = new DelegateCommand<TeeBookingAddEditPopupViewModel>(SetTeeTurnSlot);
            SaveExsitingTeeTurnSlotCommand = new DelegateCommand<TeeBookingAddEditPopupViewModel>(SetExistingTeeTurnSlot);
            SaveTeeBookingGroupSlotCommand = new DelegateCommand<TeeBookingAddEditPopupViewModel>(SetTeeBookingGroupSlot);
            SaveTeeBookingSlotCommand = new DelegateCommand<TeeBookingAddEditPopupViewModel>(SetTeeBookingSlot);
            SearchCustomerCommand = new DelegateCommand<PlayerDetail>(OnSearchCustomer);
        }

        private void ViewLoaded()
        {
            // Runs on each execution of ViewLoadedCommand and sets up the time picker's intervals.
            SetIntervalForTimePicker();
        }

        /// <summary>
        /// Load tee Time interval from api based on date 
        /// </summary>
        public void LoadIntervals()
        {
            // The callback replaces TeeTimeIntervals with a new empty collection before checking
            // Status. A status other than 1 leaves it empty and shows the server message; a non-OK
            // HTTP status leaves the old collection untouched.
            POSDataAccess.GetTeeTimeIntervals((long)ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();

                    TeeTimeIntervalResponse res = JsonConvert.DeserializeObject<TeeTimeIntervalResponse>(xx.Content);

                    if (res.Status != 1)
                    {
                        AlertManager.ShowAlert(res.Message);
                        return;
                    }
                    // Every returned record is appended in the order the server sent it.
                    res.Record.ToList().ForEach(item =>
                    {
                        TeeTimeIntervals.Add(item);
                    });

                }
            });
        }
        /// <summary>
        /// Load Tee time interval from api based on date selected 
        /// </summary>
        /// <param name="dateTime">dateTime</param>
        public async Task LoadIntervalsData(DateTime dateTime)
        {
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.TeeTimeConfigration, Method.GET);
            // The invariant culture keeps '/' as the date separator in "yyyy/MM/dd", so the sent
            // text does not follow the machine's regional settings.
            request.AddParameter("date", dateTime.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new CancellationTokenSource();

            var res1 = await client.ExecuteTaskAsync(request, source.Token);
            var res = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(res1.Content);
            // A null Record means no schedule for the date; the else branch clears busy and shows
            // the empty schedule alert.
            if (res.Record != null)
            {
                try
                {
                    // Status 0 shows the server message, status 1 loads the interval, and any
                    // other status does nothing.
                    if (res.Status == 0)
                    {
                        AlertManager.ShowAlert(res.Message);
                        return;
                    }

                    if (res.Status == 1)
                    {
                        // The response carries a single interval, so the collection is rebuilt to
                        // hold just that one.
                        TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();
                        if (res.Record?.TeeTimeInterval == null)
                        {
                            AlertManager.ShowAlert("Tee schedule is empty");
                            IsBusy = false;
                            return;
                        }
                        TeeTimeIntervals.Add(res.Record.TeeTimeInterval);
                        if (TeeTimeIntervals != null)
                        {
                            ScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            SelectedDate = dateTime;
                            SelectedDateScheduleStartTime = TeeTimeIntervals.FirstOrDefault().StartTime.Value;
                            SelectedDateScheduleInterval = new TimeSpan(0, TeeTimeIntervals.FirstOrDefault().Interval.Value, 0);
                            // The last bookable start is one interval before the end: an end of
                            // 18:00 with a 10 minute interval gives 17:50.
                            SelectedDateScheduleEndTime = TeeTimeIntervals.FirstOrDefault().EndTime.Value.Subtract(SelectedDateScheduleInterval);
                        }
                        // With the schedule fields set, LoadAddEditBookingData1 builds the booking
                        // data for the date.
                        LoadAddEditBookingData1(dateTime, null);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                IsBusy = false;
                AlertManager.ShowAlert("Tee schedule is empty");
            }
        }
        /// <summary>
        /// Get Rack Rates
        /// </summary>
        /// <param name="selectedDate">selectedDate</param>
        /// <param name="reserveTeebooking">reserveTeebooking</param>
        public async Task GetRackRates(DateTime selectedDate, object reserveTeebooking)
        {
            try
            {
                DateTime teeDate;
                int courseId = ApplicationData.Instance.SelectedCourse.ID;

                teeDate = selectedDate;

                // Two GET requests run in turn on one client, first class rule settings and then
                // RACK rates, both for the selected course.
                RestClient client = new RestClient(RestConfig.EndPoint);
                RestRequest request = new RestRequest(RestConfig.GetClassRuleSettings, Method.GET);
                request.AddParameter("courseID", courseId);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader("Content-Type", "application/json");
                var source = new CancellationTokenSource();

                var res1 = await client.ExecuteTaskAsync(request, source.Token);
                var resClassRule = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(res1.Content);
                // A null class rule record skips straight to the RACK request and keeps any
                // earlier ClassRuleData. A failure status instead alerts and returns without
                // fetching RACK rates.
                if (resClassRule.Record != null)
                {
                    try
                    {
                        if (resClassRule.Status != 1)
                        {
                            AlertManager.ShowAlert(resClassRule.Message);
                            return;
                        }
                        List<ClassRuleInfo> ClassRule = resClassRule.Record.Settings.ToList();
                        if (ClassRule != null)
                        {
                            ClassRuleData = new List<ClassRuleInfo>();
                            ClassRuleData = ClassRule;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A class rule error is shown but does not stop the RACK rate request
                        // below.
                        System.Windows.MessageBox.Show(ex.ToString());
                    }
                }

                RestRequest request1 = new RestRequest(RestConfig.GetRACKRates, Method.GET);
                request1.AddParameter("courseID", courseId);
                request1.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request1.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request1.AddHeader("Content-Type", "application/json");
                var source1 = new CancellationTokenSource();

                var res11 = await client.ExecuteTaskAsync(request1, source1.Token);
                var resRACK = JsonConvert.DeserializeObject<RACKRateResponse>(res11.Content);
                // RACK rates must return status 1 to continue; the slot lookup below reads both
                // RackRateData and ClassRuleData.
                if (resRACK.Record != null)
                {
                    try
                    {
                        if (resRACK.Status != 1)
                        {
                            AlertManager.ShowAlert(resRACK.Message);
                            return;
                        }
                        var list = resRACK.Record.Settings.ToList();
                        if (list != null)
                        {
                            RackRateData = new List<RACKRate>();
                            RackRateData = list;
                            var slotResponceData = new List<object>();
                            // Slots come from a TeeBooking's own TeeDate when one is given, and
                            // from selectedDate when none is given. An object of any other type
                            // leaves the list empty, which LoadAddEditBookingData treats as no
                            // schedule.
                            if (reserveTeebooking != null)
                            {
                                if (typeof(TeeBooking) == reserveTeebooking.GetType())
                                {
                                    var obj = reserveTeebooking as TeeBooking;
                                    slotResponceData = GetSlotListFromDate(obj.TeeDate);
                                }
                            }
                            else
                            {
                                slotResponceData = GetSlotListFromDate(teeDate);
                            }
                            // LoadAddEditBookingData runs on a worker thread and is awaited, and
                            // it blocks that thread while it opens the window.
                            await Task.Factory.StartNew(() =>
                            {
                                LoadAddEditBookingData(slotResponceData, teeDate, reserveTeebooking);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        System.Windows.MessageBox.Show(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors reaching this outer catch only clear busy; no message is shown.
                IsBusy = false;
            }
        }
        /// <summary>
        /// Get tee time slot list from date
        /// </summary>
        /// <param name="startTime">startTime</param>
        public List<object> GetSlotListFromDate(DateTime startTime)
        {
            // Returns an empty list when none of the searched days has a rate or the interval list
            // is empty. Otherwise it returns four items in fixed order: the sorted interval list,
            // the slot count, the start and end TimeSpans, and the matched date.
            var returnList = new List<object>();
            var teeBookingdate = startTime;
            var _maxDaysFrom = 30;
            // Starts on startTime's own day and moves one day at a time, so at most 30 days are
            // tried; AddDays keeps startTime's time of day in the returned date.
            for (int i = 1; i <= _maxDaysFrom; i++)
            {
                // A rate applies when the day lies in its StartDate to EndDate range, both ends
                // included, compared by date only.
                var ruleReslist = RackRateData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();
                var classRuleList = ClassRuleData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();
                // Either one RACK rate or one class rule is enough to accept the day.
                if ((ruleReslist.Count() > 0 && ruleReslist != null) || (classRuleList.Count() > 0 && classRuleList != null))
                {
                    var dayOfWeekName = new List<string>() { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
                    var days = dayOfWeekName.FindIndex(s => s.Contains(teeBookingdate.DayOfWeek.ToString()));
                    // Intervals are ordered by Interval descending, so the entry with the largest
                    // interval drives the slots.
                    var tee_itnvlist = TeeTimeIntervals.Count() > 0 ? TeeTimeIntervals.OrderByDescending(s => s.Interval).ToList() : new List<TeeTimeInterval>();
                    if (tee_itnvlist.Count() <= 0)
                    {
                        AlertManager.ShowAlert("Tee schedule is empty");
                        break;
                    }
                    var startTimee = tee_itnvlist.FirstOrDefault().StartTime.Value;
                    var endTime = tee_itnvlist.FirstOrDefault().EndTime.Value;
                    var interval = new TimeSpan(0, tee_itnvlist.FirstOrDefault().Interval.Value, 0);
                    // The schedule length in minutes is divided by the interval in minutes.
                    // Example: start 06:00, end 18:00 and a 10 minute interval give 720 / 10 = 72
                    // slots.
                    var count = (int)((endTime - startTimee).TotalMinutes / interval.TotalMinutes);
                    // The slot table is replaced only when a day is accepted; if no day is, the
                    // previous table stays.
                    TeeScheduleSlotFromDate = new List<DateTime[]>();
                    var time = teeBookingdate.Date + startTimee;
                    // Each slot is a start and end pair beginning where the previous one ended.
                    // From 06:00 to 18:00 with a 7 minute interval, 720 / 7 truncates to 102 slots
                    // and the last ends at 17:54, so any remainder is left uncovered.
                    for (int j = 1; j <= count; j++)
                    {
                        var converted = time.AddMinutes(tee_itnvlist.FirstOrDefault().Interval.Value);
                        TeeScheduleSlotFromDate.Add(new[] { time, converted });
                        time = converted;
                    }
                    // The caller recognises these items by runtime type, so each must keep a
                    // distinct type.
                    returnList.Add(tee_itnvlist);
                    returnList.Add(count);
                    returnList.Add(new List<TimeSpan>() { startTimee, endTime });
                    returnList.Add(teeBookingdate);

                    break;

                }
                // check till next 30 if there is no rec for today
                teeBookingdate = teeBookingdate.AddDays(1);
            }
            return returnList;
        }
        /// <summary>
        /// Generate tee Time Item list
        /// </summary>
        /// <param name="dataList">dataList</param>
        /// <param name="startTime">startTime</param>
        /// <param name="reservedTeeBooking">reservedTeeBooking</param>
        public void LoadAddEditBookingData(List<object> dataList, DateTime startTime, object reservedTeeBooking)
        {
            try
            {
                var tee_itnvlist = new List<TeeTimeInterval>();
                // Convert.ToBoolean turns a missing setting into false, and when it is false a
                // slot that has already started is moved forward below.
                var _preventBookingToBeCreatedInThePast = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                var bookingFrom = new DateTime();
                DateTime currentSlotStartTime = new DateTime();
                DateTime currentSlotEndTime = new DateTime();
                int countInt = 0;
                TimeSpan startTimee = new TimeSpan();
                TimeSpan endTime = new TimeSpan();
                TimeSpan interval;
                // Items are recognised by type, not position. The int is the slot count, and the
                // DateTime is the matched day carrying the requested time of day.
                foreach (var item in dataList)
                {
                    if (typeof(List<TeeTimeInterval>) == item.GetType())
                    {
                        tee_itnvlist = item as List<TeeTimeInterval>;
                    }
                    if (item is int)
                    {
                        countInt = (int)item;

                    }
                    if (typeof(List<TimeSpan>) == item.GetType())
                    {
                        var val = (List<TimeSpan>)item;
                        startTimee = val.FirstOrDefault();
                        endTime = val.LastOrDefault();
                    }
                    if (item is DateTime)
                        bookingFrom = (DateTime)item;
                }
                // An empty dataList means no rated day or no schedule; busy is cleared and nothing
                // opens.
                if (tee_itnvlist.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    return;
                }
                var obj = tee_itnvlist.FirstOrDefault();
                interval = new TimeSpan(0, obj.Interval.Value, 0);
                SelectedDate = bookingFrom;
                // The shared ReserveTeeViewModel gets the chosen interval, day, hours, tick
                // spacing and slot count before it is asked for the popup's data.
                reserveTeeViewModelObj.TeeTimeInterval = obj;
                reserveTeeViewModelObj.SelectedDate = bookingFrom;
                reserveTeeViewModelObj.EndTime = endTime;
                reserveTeeViewModelObj.StartTime = startTimee;
                reserveTeeViewModelObj.TimeInterval = interval;
                reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(reserveTeeViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                reserveTeeViewModelObj.NumberOfSlots = countInt;
                reserveTeeViewModelObj.EventAggregator = EventAggregator;
                reserveTeeViewModelObj.GetDataAddEditTeeBookingPopup(true, false);
                // Matching uses the booking time truncated to the minute plus two minutes,
                // inclusive at both slot ends, and the last match wins. With 10 minute slots from
                // 06:00, 06:07 gives 06:09 and picks 06:00–06:10. 06:08 gives 06:10, which both
                // the 06:00 and 06:10 slots contain, so the 06:10 slot is taken.
                foreach (var id in TeeScheduleSlotFromDate)
                {
                    bookingFrom = new DateTime(bookingFrom.Year, bookingFrom.Month, bookingFrom.Day, bookingFrom.Hour, bookingFrom.Minute, 0);
                    if (id.FirstOrDefault() <= bookingFrom.AddMinutes(2) && bookingFrom.AddMinutes(2) <= id.LastOrDefault())
                    {
                        currentSlotStartTime = id.FirstOrDefault();
                        currentSlotEndTime = id.LastOrDefault();
                    }
                }
                if (!IsEdit)
                {
                    // When adding with the setting false, a slot that has already started moves
                    // once to the slot beginning at its end. The last slot has no successor, so
                    // the alert shows. If no slot matched, both times are still DateTime's
                    // default, so the lookup seeks a slot starting at midnight.
                    if (currentSlotStartTime <= DateTime.Now && !_preventBookingToBeCreatedInThePast)
                    {
                        var newslot = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (newslot == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = newslot.FirstOrDefault();
                        currentSlotEndTime = newslot.LastOrDefault();
                    }
                    // The lambda returns LoadAddBookingWindow's task, so Wait covers the call only
                    // until that task is returned; hole group 1 is passed here whatever HoleGroup
                    // holds.
                    Task.Factory.StartNew(() =>
                    {
                        return LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime);
                    }).Wait();
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        // The edit branch turns the reserved booking into an appointment and
                        // passes LoadEditBookingWindow as the callback; Wait blocks until
                        // CreateCustAppointment returns.
                        CreateCustAppointment(reservedTeeBooking, (Action<customAppt>)LoadEditBookingWindow);
                    }).Wait();
                }

            }
            catch (Exception ex)
            {
                // Failures here clear busy without showing an alert.
                IsBusy = false;
            }

        }
        #endregion

        /// <summary>
        /// MEF calls this once the part's imports are set; no work is done here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

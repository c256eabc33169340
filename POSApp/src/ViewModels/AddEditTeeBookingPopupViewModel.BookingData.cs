/*
 * Sets up the add/edit tee booking popup and loads the data it needs. The constructor copies the
 * caller's context, resolves the course ID and then picks a path: it loads an existing appointment
 * through the given reserve tee view model, or it creates a fresh one and loads data from a
 * reserved TeeBooking. REST calls supply the data: LoadIntervalsData reads the day's tee time
 * configuration, and GetRackRates reads class rule settings and then rack rates.
 * GetSlotListFromDate looks forward for a date that a rate or rule covers and rebuilds
 * TeeScheduleSlotFromDate. LoadAddEditBookingData unpacks that result, configures the reserve tee
 * view model, finds the slot for the current time and opens the add or edit window, so
 * GetSlotListFromDate must run before it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Views;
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
    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        #region Constructor
        /// <summary>
        /// Both constructor paths finish by creating the commands, either at the end of the try or
        /// in the catch. Passing reserveTeeViewModel means an existing editObj is being edited.
        /// Without it, a TeeBooking passed as reservedTeeBooking seeds the load from its TeeDate.
        /// </summary>
        public AddEditTeeBookingPopupViewModel(AddEditTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> teeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object reservedTeeBooking = null, LotterySystemInfo lotterySchedule = null, TeeRotationSchedule teeRotationSchedule = null)
        {
            try
            {
                // IsBusy is raised before any loading starts. In this constructor only the catch
                // clears it, so a successful path leaves it to the loading methods.
                IsBusy = true;
                // IsEdit is true on every path here, which makes LoadAddEditBookingData build an
                // appointment through CreateCustAppointment rather than open the add window.
                IsEdit = true;
                addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
                LotteryTimeAvailability = false;
                TeeTimeIntervals = teeTimeIntervals;
                // ToString is called directly, so a null openFrom throws and goes straight to the
                // catch.
                OpenFromWhichView = openFrom.ToString();
                EventAggregator = Event;
                ReservedTeeBooking = reservedTeeBooking;
                TeeRotationSchedule = teeRotationSchedule;
                LotterySchedule = lotterySchedule;
                // The lottery start and end times are copied only when a lottery schedule is
                // supplied; otherwise they keep their current values.
                if (LotterySchedule != null)
                {
                    this.LotteryScheduleStartTime = LotterySchedule.StartTime;
                    this.LotteryScheduleEndTime = LotterySchedule.EndTime;
                }

                // Starts from the selected course's ID and is overridden below only by a
                // TeeBooking that has a non-empty CourseId.
                CourseID = ApplicationData.Instance.SelectedCourse.ID;

                // A null reservedTeeBooking keeps the selected course.
                if (reservedTeeBooking != null && typeof(TeeBooking) == reservedTeeBooking.GetType())
                {
                    // The exact-type test above matches TeeBooking itself and not a subclass, so a
                    // derived booking object leaves the course ID unchanged.
                    TeeBooking teeBookingToBeUsed = (reservedTeeBooking as TeeBooking);

                    if (!string.IsNullOrEmpty(teeBookingToBeUsed.CourseId))
                    {
                        // A CourseId that is not numeric makes Convert.ToInt64 throw a
                        // FormatException, which the catch reports after creating the commands.
                        CourseID = Convert.ToInt64(teeBookingToBeUsed.CourseId);
                    }

                }

                WindowTitle = "EDIT TEE BOOKING";
                GetTeeSheetResourcesList();
                NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
                EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
                HoleGroup = holeGroup;
                EmailConfirmation = false;
                TextConfirmation = false;
                // Hidden, unlike Collapsed, keeps the text-confirmation control's layout space
                // when text messaging is disabled.
                SendConfirmationTextVisibility = ApplicationData.Instance.Settings.IsTextMessagingEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                SetTeeSheetSettins();
                // The presence of a caller's reserve view model decides between editing the passed
                // appointment and starting from scratch.
                if (reserveTeeViewModel != null)
                {
                    reserveTeeViewModelObj = reserveTeeViewModel;
                    EditObj = editObj;
                    LoadEditBookingWindow(EditObj);
                }
                else
                {
                    {
                        // The fresh ReserveTeeViewModel and customAppt are later filled in by
                        // LoadAddEditBookingData.
                        reserveTeeViewModelObj = new ReserveTeeViewModel();
                        EditObj = new customAppt();

                        // Any reservedTeeBooking that is not exactly a TeeBooking, including null,
                        // loads nothing here.
                        if (reservedTeeBooking != null && typeof(TeeBooking) == reservedTeeBooking.GetType())
                        {
                            TeeBooking booking = (reservedTeeBooking as TeeBooking);

                            LoadAddEditBookingData1(booking.TeeDate, booking);
                        }
                    }
                }
                // Commands are created after the data load has been started; if anything before
                // this point throws, the catch below creates them.
                InitCommand();
                if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
                {
                    IssqueezeVisible = false;
                }
                else
                {
                    // The setting is parsed from its string form; a value other than "True" or
                    // "False" throws and is reported by the catch below.
                    IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
                }
            }
            catch (Exception ex)
            {
                // Recreating the commands here keeps the view's bindings working even when setup
                // failed partway, and IsBusy is cleared so the popup is not left in a busy state.
                InitCommand();
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }
        #endregion


        #region Commands Init
        /// <summary>
        /// Each call replaces every command instance. The four save commands take the view model
        /// itself as their parameter, and the others take a player detail, an object or a string.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.HoleCheckedCommand = new DelegateCommand<string>(this.HolesChecked);
            this.PlayerCheckedCommand = new DelegateCommand<object>(this.GeneratePlayerHandler);
            this.DeleteRowCommand = new DelegateCommand<object>(this.RemoveItem);
            this.AddCustomerCommand = new DelegateCommand<PlayerDetail>(this.AddCustomerTee);
            this.OpenAddCustomerPopupCommand = new DelegateCommand<PlayerDetail>(this.OpenAddCustomerPopupHandler);
            this.PricePlanOpenCommand = new DelegateCommand<PlayerDetail>(this.PricePlanOpenHandler);

            this.PlanSelectionChangedCommand = new DelegateCommand<PlayerDetail>(this.PlanSelectionChangedHandler);
            this.AddteeBookingCommand = new DelegateCommand<object>(AddTeeBooking);
            this.SaveTeeTurnSlotCommand = new DelegateCommand<AddEditTeeBookingPopupViewModel>(this.SetTeeTurnSlot);
            this.SaveExsitingTeeTurnSlotCommand = new DelegateCommand<AddEditTeeBookingPopupViewModel>(this.SetExistingTeeTurnSlot);
            this.SaveTeeBookingGroupSlotCommand = new DelegateCommand<AddEditTeeBookingPopupViewModel>(this.SetTeeBookingGroupSlot);
            this.SaveTeeBookingSlotCommand = new DelegateCommand<AddEditTeeBookingPopupViewModel>(this.SetTeeBookingSlot);
            this.SearchCustomerCommand = new DelegateCommand<PlayerDetail>(this.OnSearchCustomer);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Runs when the view raises ViewLoadedCommand; its only step is setting up the time picker
        /// interval.
        /// </summary>
        private void ViewLoaded()
        {
            SetIntervalForTimePicker();
        }
        /// <summary>
        /// Fetches intervals through a callback rather than awaiting. A non-OK HTTP status leaves
        /// TeeTimeIntervals untouched.
        /// </summary>
        public void LoadIntervals()
        {
            POSDataAccess.GetTeeTimeIntervals(ApplicationData.Instance.SelectedCourse.ID,
                   xx =>
                   {
                       if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                       {
                           // The new empty collection is assigned before the Status check, so a
                           // response whose Status is not 1 leaves the popup with no intervals.
                           this.TeeTimeIntervals = new System.Collections.ObjectModel.ObservableCollection<TeeTimeInterval>();

                           var result = JsonConvert.DeserializeObject<TeeTimeIntervalResponse>(xx.Content);
                           if (result.Status != 1)
                           {
                               AlertManager.ShowAlert(result.Message, null, 2000);
                               return;
                           }
                           else
                           {
                               // Every returned interval record is added to the new collection in
                               // the order the response lists it.
                               result.Record.ToList().ForEach(item =>
                               {
                                   TeeTimeIntervals.Add(item);
                               });
                           }
                       }
                   });
        }

        /// <summary>
        /// This method is used to load the tee time intervals of the selected course for the given date
        /// </summary>
        /// <param name="dateTime"></param>
        public async Task LoadIntervalsData(DateTime dateTime)
        {
            // The request uses the selected course's ID, not the CourseID property that a
            // TeeBooking may have overridden in the constructor.
            int courseID = ApplicationData.Instance.SelectedCourse.ID;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeConfigration, Method.GET);
            // The date is sent as year/month/day with slashes. The invariant culture keeps "/" as
            // the date separator whatever the machine culture.
            request.AddParameter("date", dateTime.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            request.AddParameter("courseId", courseID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();

            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            var result = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);
            // A missing Record goes to the else branch, which clears IsBusy and reports an empty
            // schedule. Status values other than 0 and 1 change nothing.
            if (result.Record != null)
            {
                try
                {
                    if (result.Status == 0)
                    {
                        AlertManager.ShowAlert(result.Message, null, 2000);
                        return;
                    }
                    if (result.Status == 1)
                    {
                        // The collection is replaced before the null check, so a record without an
                        // interval leaves it empty.
                        this.TeeTimeIntervals = new System.Collections.ObjectModel.ObservableCollection<TeeTimeInterval>();
                        if (result.Record?.TeeTimeInterval == null)
                        {
                            AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
                            this.IsBusy = false;
                            return;
                        }
                        // After this add the collection holds exactly one interval, and the lines
                        // below read its values.
                        this.TeeTimeIntervals.Add(result.Record.TeeTimeInterval);
                        if (TeeTimeIntervals != null)
                        {
                            this.ScheduleEndTime = this.TeeTimeIntervals.FirstOrDefault().EndTime.Value;
                            this.SelectedDate = dateTime;
                            this.SelectedDateScheduleStartTime = this.TeeTimeIntervals.FirstOrDefault().StartTime.Value;
                            // The interval is held in minutes; a value of 10 becomes a TimeSpan of
                            // 00:10.
                            this.SelectedDateScheduleInterval = new TimeSpan(0, this.TeeTimeIntervals.FirstOrDefault().Interval.Value, 0);
                            // The end time is moved back by one interval so that it marks the
                            // start of the last slot: an end of 18:00 with a 10-minute interval
                            // gives 17:50.
                            this.SelectedDateScheduleEndTime = this.TeeTimeIntervals.FirstOrDefault().EndTime.Value.Subtract(this.SelectedDateScheduleInterval);
                        }
                        // Passing null as the booking means the load is driven only by the date.
                        LoadAddEditBookingData1(dateTime, null);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception while handling the response is shown in full in a message box.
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
        /// Sends two GET requests one after the other on the same client, first for class rule
        /// settings and then for rack rates. Both results must be stored before GetSlotListFromDate
        /// filters on them.
        /// </summary>
        public async Task GetRackRates(DateTime selectedDate, object reserveTeebooking)
        {
            try
            {

                // The default DateTime is overwritten by selectedDate on the next lines.
                DateTime teeDate = new DateTime();
                int courseId = ApplicationData.Instance.SelectedCourse.ID;
                teeDate = selectedDate;
                var client = new RestClient(RestConfig.EndPoint);

                var request = new RestRequest(RestConfig.GetClassRuleSettings, Method.GET);
                request.AddParameter("courseID", courseId);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader("Content-Type", "application/json");
                var cancellationTokenSource = new CancellationTokenSource();

                var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
                var classRuleSettings = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(response.Content);
                if (classRuleSettings.Record != null)
                {
                    try
                    {
                        // A class-rule status other than 1 shows the message and returns, so rack
                        // rates are not requested at all.
                        if (classRuleSettings.Status != 1)
                        {

                            AlertManager.ShowAlert(classRuleSettings.Message, null, 2000);

                            return;
                        }
                        else
                        {
                            var classData = classRuleSettings.Record.Settings.ToList();
                            if (classData != null)
                            {
                                ClassRuleData = new List<ClassRuleInfo>();
                                ClassRuleData = classData;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }

                // Rack rates are requested even when the class-rule Record was null; in that case
                // ClassRuleData keeps whatever value it already had.
                var request1 = new RestRequest(RestConfig.GetRACKRates, Method.GET);
                request1.AddParameter("courseID", courseId);
                request1.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request1.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request1.AddHeader("Content-Type", "application/json");
                var cancellationTokenSource1 = new CancellationTokenSource();
                var response1 = await client.ExecuteTaskAsync(request1, cancellationTokenSource1.Token);
                var rackRatesSettings = JsonConvert.DeserializeObject<RACKRateResponse>(response1.Content);
                if (rackRatesSettings.Record != null)
                {
                    try
                    {
                        if (rackRatesSettings.Status != 1)
                        {

                            AlertManager.ShowAlert(rackRatesSettings.Message, null, 2000);

                            return;
                        }
                        else
                        {
                            var rackData = rackRatesSettings.Record.Settings.ToList();
                            if (rackData != null)
                            {
                                RackRateData = new List<RACKRate>();
                                RackRateData = rackData;
                                List<object> slotResponceData = new List<object>();
                                // A TeeBooking starts the slot search at its TeeDate, and null
                                // starts it at selectedDate. Any other non-null object leaves
                                // slotResponceData empty, and LoadAddEditBookingData then clears
                                // IsBusy and stops.
                                if (reserveTeebooking != null)
                                {
                                    if (typeof(TeeBooking) == reserveTeebooking.GetType())
                                    {
                                        TeeBooking teeBookingToBeUsed = (reserveTeebooking as TeeBooking);

                                        slotResponceData = GetSlotListFromDate(teeBookingToBeUsed.TeeDate);
                                    }
                                }
                                else
                                {
                                    slotResponceData = GetSlotListFromDate(teeDate);
                                }
                                // LoadAddEditBookingData runs on a thread-pool task and is
                                // awaited, and it catches its own exceptions.
                                await Task.Factory.StartNew(() =>
                                {
                                    LoadAddEditBookingData(slotResponceData, teeDate, reserveTeebooking);
                                });
                            }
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
                // Any failure not caught above, such as a deserialization error, only clears
                // IsBusy; no message is shown.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns either an empty list or four items in this order: the intervals sorted by
        /// interval length, the slot count, the start and end times, and the matched date.
        /// LoadAddEditBookingData picks them out by type. Both RackRateData and ClassRuleData must
        /// be non-null, because Where throws on a null source.
        /// </summary>
        public List<object> GetSlotListFromDate(DateTime startTime)
        {
            List<object> slotResponceData = new List<object>();

            DateTime teeBookingdate = startTime;
            for (int i = 1; i <= 30; i++)
            {
                // Both bounds are inclusive and compared on the date part only, so a rate ending
                // on the candidate date still covers it.
                List<RACKRate> rackData = RackRateData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();

                List<ClassRuleInfo> classData = ClassRuleData.Where(s => s.StartDate <= teeBookingdate.Date && s.EndDate >= teeBookingdate.Date).ToList();
                // One rack rate or one class rule is enough for a date to qualify; it does not
                // need both.
                if ((rackData.Count() > 0 && rackData != null) || (classData.Count() > 0 && classData != null))
                {
                    // Sorting by Interval in descending order makes the record with the largest
                    // interval the one used; with intervals of 8 and 10 minutes, 10 is taken.
                    List<TeeTimeInterval> filteredTeeTimeIntervals = this.TeeTimeIntervals.Count() > 0 ? this.TeeTimeIntervals.OrderByDescending(s => s.Interval).ToList() : new List<TeeTimeInterval>();


                    if (filteredTeeTimeIntervals.Count() > 0)
                    {
                        TimeSpan startTimeA = filteredTeeTimeIntervals.FirstOrDefault().StartTime.Value;
                        TimeSpan endTimeB = filteredTeeTimeIntervals.FirstOrDefault().EndTime.Value;
                        TimeSpan intervalValue = new TimeSpan(0, filteredTeeTimeIntervals.FirstOrDefault().Interval.Value, 0);
                        // Slot count uses the total minutes between the start and end times. For
                        // 06:30 to 18:00 with a 10-minute interval it gives 690/10 = 69 slots.
                        int modVal = (int)(endTimeB - startTimeA).TotalMinutes / (int)intervalValue.TotalMinutes;
                        // The slot list is rebuilt only when a qualifying date with intervals is
                        // found; otherwise it keeps its previous contents.
                        TeeScheduleSlotFromDate = new List<DateTime[]>();
                        // Slots start at the matched date plus the schedule start time, for
                        // example 06:30 on that day.
                        DateTime currDate = teeBookingdate.Date + startTimeA;
                        for (int k = 1; k <= modVal; k++)
                        {
                            var tempToDate = currDate.AddMinutes(filteredTeeTimeIntervals.FirstOrDefault().Interval.Value);
                            // Each pair holds a slot's start and end, and each slot's end is the
                            // next slot's start: 06:30 to 06:40, then 06:40 to 06:50.
                            TeeScheduleSlotFromDate.Add(new DateTime[] { currDate, tempToDate });
                            currDate = tempToDate;
                        }
                        slotResponceData.Add(filteredTeeTimeIntervals);
                        slotResponceData.Add(modVal);
                        slotResponceData.Add(new List<TimeSpan>() { startTimeA, endTimeB });
                        slotResponceData.Add(teeBookingdate);
                        break;

                    }
                    else
                    {
                        // A qualifying date with no intervals shows an alert and also stops the
                        // search, so the returned list is empty.
                        AlertManager.ShowAlert("Tee schedule is empty", null, 2000);
                    }

                    break;
                }

                // Each pass moves to the next day, so consecutive days are tried. Up to 30 candidate dates
                // are checked; if none has a rack rate or class rule, an empty list is returned.
                teeBookingdate = teeBookingdate.AddDays(1);
            }
            return slotResponceData;
        }

        /// <summary>
        /// Reads the items from GetSlotListFromDate by runtime type, and any item that is missing
        /// keeps its default value. It also reads TeeScheduleSlotFromDate, which that method fills.
        /// </summary>
        public void LoadAddEditBookingData(List<object> dataList, DateTime startTime, object reservedTeeBooking)
        {
            try
            {
                var filteredTeeTimeIntervals = new List<TeeTimeInterval>();
                // A null Settings object or a null setting value converts to false, which blocks
                // bookings in the past.
                bool canCreateBookingsInPastSetting = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                DateTime currentDateTime = new DateTime();

                var currentSlotStartTime = new DateTime();
                var currentSlotEndTime = new DateTime();

                int modVal = 0;
                TimeSpan startTimeA = new TimeSpan();
                TimeSpan endTimeB = new TimeSpan();

                foreach (var item in dataList)
                {
                    // The exact-type comparison matches only a List<TeeTimeInterval>, which is the
                    // type that GetSlotListFromDate adds.
                    if (typeof(List<TeeTimeInterval>) == item.GetType())
                    {
                        filteredTeeTimeIntervals = (item as List<TeeTimeInterval>);
                    }
                    if (item is int)
                    {
                        modVal = (int)item;
                    }
                    if (typeof(List<TimeSpan>) == item.GetType())
                    {
                        var timeSpanList = (List<TimeSpan>)item;
                        startTimeA = timeSpanList.FirstOrDefault();
                        endTimeB = timeSpanList.LastOrDefault();
                    }
                    if (item is DateTime)
                    {
                        currentDateTime = (DateTime)item;
                    }
                }

                // An empty or missing interval list means no qualifying date was found, so the
                // method stops after clearing IsBusy.
                if (filteredTeeTimeIntervals.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    return;
                }

                // The interval with the largest length from the sorted list drives the reserve
                // model's interval, its tick spacing and its slot count.
                this.reserveTeeViewModelObj.TeeTimeInterval = filteredTeeTimeIntervals.FirstOrDefault();
                var filteredIntervalTimeSpan = new TimeSpan(0, this.reserveTeeViewModelObj.TeeTimeInterval.Interval.Value, 0);
                this.SelectedDate = currentDateTime;
                this.reserveTeeViewModelObj.SelectedDate = currentDateTime;
                this.reserveTeeViewModelObj.EndTime = endTimeB;
                this.reserveTeeViewModelObj.StartTime = startTimeA;
                this.reserveTeeViewModelObj.TimeInterval = filteredIntervalTimeSpan;
                this.reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval(this.reserveTeeViewModelObj.TeeTimeInterval.Interval.Value, 0, 0, 0, 0));
                this.reserveTeeViewModelObj.NumberOfSlots = modVal;
                this.reserveTeeViewModelObj.EventAggregator = this.EventAggregator;
                // This call comes only after every property above has been set on the reserve
                // model.
                this.reserveTeeViewModelObj.GetDataAddEditTeeBookingPopup(true, false);
                // The current time plus 2 minutes is matched against each slot, with both bounds
                // inclusive, and a later match overwrites an earlier one. For 07:08, the value
                // 07:10 falls in both 07:00–07:10 and 07:10–07:20, so the second slot is chosen.
                // With no match, the start and end stay at DateTime.MinValue.
                foreach (var slotDateArray in TeeScheduleSlotFromDate)
                {
                    // Seconds and milliseconds are dropped before the comparison.
                    currentDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, currentDateTime.Hour, currentDateTime.Minute, 0);
                    if (slotDateArray.FirstOrDefault() <= currentDateTime.AddMinutes(2) && currentDateTime.AddMinutes(2) <= slotDateArray.LastOrDefault())
                    {
                        currentSlotStartTime = slotDateArray.FirstOrDefault();
                        currentSlotEndTime = slotDateArray.LastOrDefault();
                    }
                }
                // In add mode a slot window is opened. In edit mode an appointment is built from
                // the reserved booking, and LoadEditBookingWindow is passed in as a callback.
                if (!IsEdit)
                {
                    // When the chosen slot has already started and past bookings are not allowed,
                    // the next slot is the one whose start equals this slot's end. If no slot
                    // matches (for example the last slot of the day), the user is told no tee
                    // time is available and no window opens.
                    if (currentSlotStartTime <= DateTime.Now && !canCreateBookingsInPastSetting)
                    {
                        // The next slot is matched by time of day only, so only the slot start
                        // times matter here.
                        var getSlot = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (getSlot == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = getSlot.FirstOrDefault();
                        currentSlotEndTime = getSlot.LastOrDefault();
                    }
                    // Wait blocks the calling thread until the add window has loaded.
                    Task.Factory.StartNew(() => this.LoadAddBookingWindow(1, currentSlotStartTime, currentSlotEndTime)).Wait();
                }
                else
                {
                    // Wait blocks until CreateCustAppointment has finished, the same as in the add
                    // branch.
                    Task.Factory.StartNew(() => this.CreateCustAppointment(reservedTeeBooking, LoadEditBookingWindow)).Wait();
                }
            }
            catch (Exception ex)
            {
                // Failures here only clear IsBusy; no window opens and no message is shown.
                IsBusy = false;
            }

        }

        #endregion

    }
}

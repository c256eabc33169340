/*
 * Loads the tee schedule for a date and then opens either the new-booking window or the edit flow
 * for an existing booking. LoadAddEditBookingData1 takes the first tee time interval, splits the
 * play window into back-to-back slots and picks the slot that holds the tee date's time plus two
 * minutes. For a new booking it passes that slot to LoadAddBookingWindow, which builds and shows a
 * modal Telerik RadWindow on the UI dispatcher. CreateCustAppointment turns a TeeBooking into a
 * customAppt using the slots cached in ApplicationData.Instance.TeeBookingsOnDateResponse, which
 * LoadData fills from the tee bookings REST endpoint. reserveTeeViewModelObj is the shared state:
 * the load method sets its schedule fields, and the window method sets its hole group, start and
 * end time, and clears its customer names.
 */
#region Using Void

using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
#endregion


namespace POSApp.ViewModels
{
    #region Add Edit Popup ViewModel
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Works out the slot the booking should start in from teeDate's time of day, then sends
        /// new bookings to LoadAddBookingWindow and edits to LoadEditBookingData1's counterpart,
        /// LoadEditBookingWindow1. When no slot matches, currentSlotStartTime and
        /// currentSlotEndTime stay at the DateTime default.
        /// </summary>
        public void LoadAddEditBookingData1(DateTime teeDate, object reservedTeeBooking)
        {
            try
            {
                // When Settings is missing, the null reaches Convert.ToBoolean and becomes false,
                // so past bookings are then not allowed.
                var canCreatePastBooking = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                var DateMonth = new DateTime();
                DateTime currentSlotStartTime = new DateTime();
                DateTime currentSlotEndTime = new DateTime();
                int numberOfIntervals = 0;
                TimeSpan PlayTimeStart = new TimeSpan();
                TimeSpan PlayTimeEnd = new TimeSpan();

                // Only an existing but empty interval list is reported here. A null list fails on
                // the dereference below and ends in the catch block's alert.
                if (TeeTimeIntervals != null && TeeTimeIntervals.Count == 0 && TeeTimeIntervals.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    AlertManager.ShowAlert("Tee schedule is empty");
                    return;
                }
                reserveTeeViewModelObj.TeeTimeInterval = TeeTimeIntervals.FirstOrDefault();
                // Only the first interval entry drives the schedule. Its Interval is read as whole
                // minutes.
                TimeSpan pickedTimeIntervals = new TimeSpan(0, (int)TeeTimeIntervals.FirstOrDefault().Interval, 0);

                PlayTimeStart = (TimeSpan)TeeTimeIntervals.FirstOrDefault().StartTime;
                PlayTimeEnd = (TimeSpan)TeeTimeIntervals.FirstOrDefault().EndTime;

                DateMonth = teeDate;
                // The slot count is the schedule length in minutes divided by the interval in
                // minutes. With 07:00–18:00 and a 10-minute interval, 660/10 = 66 slots.
                numberOfIntervals = (int)((PlayTimeEnd - PlayTimeStart).TotalMinutes / pickedTimeIntervals.TotalMinutes);

                // Recomputed from reserveTeeViewModelObj.TeeTimeInterval, which was set to the
                // same first entry above, so the value does not change.
                pickedTimeIntervals = new TimeSpan(0, (int)reserveTeeViewModelObj.TeeTimeInterval.Interval, 0);
                SelectedDate = teeDate;
                reserveTeeViewModelObj.SelectedDate = DateMonth;
                reserveTeeViewModelObj.EndTime = PlayTimeEnd;
                reserveTeeViewModelObj.StartTime = PlayTimeStart;
                reserveTeeViewModelObj.TimeInterval = pickedTimeIntervals;
                // The schedule view's tick spacing equals the tee interval in minutes.
                reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval((int)reserveTeeViewModelObj.TeeTimeInterval.Interval, 0, 0, 0, 0));
                reserveTeeViewModelObj.NumberOfSlots = numberOfIntervals;
                reserveTeeViewModelObj.EventAggregator = EventAggregator;

                // Schedule bounds on the tee date with seconds dropped. endTime is overwritten
                // inside the loop before it is used.
                DateTime startTime = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, PlayTimeStart.Hours, PlayTimeStart.Minutes, 0);
                DateTime endTime = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, PlayTimeEnd.Hours, PlayTimeEnd.Minutes, 0);
                TeeScheduleSlotFromDate = new List<DateTime[]>();
                // Each slot is a two-element array holding start and end, and each slot begins
                // where the previous one ended. With 07:00 and 10 minutes this gives
                // [07:00,07:10], [07:10,07:20] and so on. Any minutes left over after the integer
                // division are not covered.
                for (int i = 1; i <= numberOfIntervals; i++)
                {
                    endTime = startTime.AddMinutes((double)TeeTimeIntervals.FirstOrDefault().Interval);
                    TeeScheduleSlotFromDate.Add(new DateTime[] { startTime, endTime });
                    startTime = endTime;
                }
                // Both bounds are inclusive and the loop does not stop early, so a time on a
                // boundary matches two slots and the later one wins. For example, teeDate 09:08
                // becomes 09:10, which lies in [09:00,09:10] and [09:10,09:20], and the result is
                // 09:10–09:20.
                foreach (var timeslot in TeeScheduleSlotFromDate)
                {
                    // Truncates teeDate to whole minutes. This gives the same value on every pass.
                    DateMonth = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, DateMonth.Hour, DateMonth.Minute, 0);
                    if (timeslot.FirstOrDefault() <= DateMonth.AddMinutes(2) && DateMonth.AddMinutes(2) <= timeslot.LastOrDefault())
                    {
                        currentSlotStartTime = timeslot.FirstOrDefault();
                        currentSlotEndTime = timeslot.LastOrDefault();
                    }
                }
                if (!IsEdit)
                {
                    //if for today date and we are booking past day slot
                    if (currentSlotStartTime <= DateTime.Now && !canCreatePastBooking)
                    {
                        // The next slot is the one whose start time of day equals the current
                        // slot's end. For example, a past 09:10–09:20 slot moves to 09:20–09:30.
                        // The last slot of the day has no successor, so the alert is shown.
                        var nextSlot = TeeScheduleSlotFromDate.FirstOrDefault(s => s.FirstOrDefault().TimeOfDay == currentSlotEndTime.TimeOfDay);
                        if (nextSlot == null)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("No tee time is available for the selected time", null);
                            return;
                        }
                        currentSlotStartTime = nextSlot.FirstOrDefault();
                        currentSlotEndTime = nextSlot.LastOrDefault();
                    }

                    // Hands HoleGroup and the chosen slot to LoadAddBookingWindow through
                    // Task.Factory.StartNew.
                    Task.Factory.StartNew(() => LoadAddBookingWindow(HoleGroup, currentSlotStartTime, currentSlotEndTime)).Wait();
                }
                else
                {
                    // Edit mode skips the slot adjustment and loads the given booking instead.
                    LoadEditBookingWindow1(reservedTeeBooking);
                }

            }
            catch (Exception)
            {
                // Any exception in the steps above ends here, with the busy flag cleared and a
                // generic alert.
                IsBusy = false;
                AlertManager.ShowAlert("Unable to load the tee schedule");
            }
        }

        #region CreateCustAppointment
        /// <summary>
        /// Acts only when the argument's runtime type is exactly TeeBooking. It builds a
        /// customAppt, stores it as reserveTeeViewModelObj.SelectedAppointment and EditObj, and
        /// passes it to callbackEditObject. A null argument throws at GetType, and that exception's
        /// text is shown in a MessageBox by the catch block.
        /// </summary>
        public void CreateCustAppointment(object reservedTeeBooking, Action<customAppt> callbackEditObject)
        {
            try
            {
                if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                {
                    #region edit code
                    TeeBooking bookingData = reservedTeeBooking as TeeBooking;
                    // Getting one slot for quick model initialization
                    TeeBookingSlot teeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == bookingData.Id)?.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
                    // When the cache has no slot for this booking, the method returns without
                    // calling the callback.
                    if (teeBooking == null)
                        return;

                    string subjectArrow = "Information" + "\n";
                    customAppt model = new customAppt();

                    // Player name, email and mobile come from the first group member only.
                    if (teeBooking.TeeBookingGroupMember.Count() > 0)
                    {
                        model.Subject = "Information";
                        model.PlayerName = teeBooking.TeeBookingGroupMember.First().FirstName + " " + teeBooking.TeeBookingGroupMember.First().LastName;
                        model.PlayerEmail = teeBooking.TeeBookingGroupMember.First().Email;
                        model.PlayerMobile = teeBooking.TeeBookingGroupMember.First().MobileNo;
                    }
                    model.ID = teeBooking.ID;

                    // Status and payment status fall back to empty strings when the slot has no
                    // TeeBooking entry.
                    model.Status = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().CheckInStatus : string.Empty;
                    model.PaymentStatus = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().PaymentStatus : string.Empty;
                    model.TeeBookingId = teeBooking.TeeBooking[0].Id;
                    // A booking source of "Web" is shown as "Online". Any other source is kept as
                    // it is.
                    model.BookingSource = teeBooking.TeeBooking[0].BookingSource == "Web" ? "Online" : teeBooking.TeeBooking[0].BookingSource;
                    model.CartNumber = teeBooking.TeeBookingGroupMember.FirstOrDefault()?.CartNumber;

                    model.OrderId = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().OrderId : null;
                    model.Orderdate = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Orderdate : string.Empty;

                    //add Cart number vlaue
                    string cartno = "";
                    // Joins every non-empty member cart number with commas, in member order. For
                    // example, "3", "" and "7" give "3,7".
                    for (int i = 0; i < teeBooking.TeeBookingGroupMember.Count(); i++)
                    {
                        if(!string.IsNullOrEmpty(teeBooking.TeeBookingGroupMember[i].CartNumber))
                        {
                            if (cartno == "")
                                cartno = teeBooking.TeeBookingGroupMember[i].CartNumber;
                            else
                            {
                                cartno = cartno + "," + teeBooking.TeeBookingGroupMember[i].CartNumber;
                                model.CartNumber = teeBooking.TeeBookingGroupMember[i].CartNumber;
                            }
                        }
                    }
                    // The slot's time strings are parsed as TimeSpan and added to SelectedDate's
                    // date. For example, "07:30:00" becomes 07:30 on SelectedDate.
                    model.Start = SelectedDate.Date.Add(TimeSpan.Parse(teeBooking.StartTime));
                    model.End = SelectedDate.Date.Add(TimeSpan.Parse(teeBooking.EndTime));
                    model.Hole = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Holes.ToString() : string.Empty;
                    model.HoleGroup = teeBooking.HoleGroup;
                    model.Notes = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Notes : string.Empty;
                    model.BookingClerkName = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().BookingClerkName : string.Empty;
                    string PlayerNames = "";
                    model.AppointmentDate = SelectedDate.Date;
                    model.MemBerList = teeBooking.TeeBookingGroupMember;
                  
                    // Joins each member's "First Last" with single spaces. For example, two
                    // members give "Ann Lee Bob Roe".
                    for (int i = 0; i < teeBooking.TeeBookingGroupMember.Count(); i++)
                    {
                        if (PlayerNames != "")
                            PlayerNames = PlayerNames + " " + teeBooking.TeeBookingGroupMember[i].FirstName + " " + teeBooking.TeeBookingGroupMember[i].LastName;
                        else
                            PlayerNames = teeBooking.TeeBookingGroupMember[i].FirstName + " " + teeBooking.TeeBookingGroupMember[i].LastName;

                    }
                    model.TeeBookingRepetitionRule = teeBooking.TeeBookingRepetitionRule;
                    model.IsVirtual = teeBooking.IsVirtual;
                    // All slots of the same booking, latest start first. When the first and last
                    // entries start at the same time of day, the list is reordered by ID, highest
                    // first.
                    var teeslots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == teeBooking.TeeBooking[0].Id)?.OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                    if (Convert.ToDateTime(teeslots.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(teeslots.LastOrDefault().StartTime).TimeOfDay)
                        teeslots = teeslots.OrderByDescending(s => s.ID).ToList();
                    // IsTeeTurn is set only when the booking has more than one slot and the first
                    // entry of this ordering has the same ID as the slot picked at the top of the
                    // method, which was the earliest by start time.
                    if (teeslots.Count() > 1 && teeslots.FirstOrDefault().ID == model.ID)
                        model.IsTeeTurn = true;
                    else
                        model.IsTeeTurn = false;

                    // Builds the multi-line tooltip text. The name line is left out for an
                    // anonymous first member. Notes are added when they are non-null and cart
                    // numbers when any exist. A tee turn adds the upper-cased hole group and start
                    // time of the list's last slot, formatted "hh:mm tt" with the invariant
                    // culture, for example "02:05 PM".
                    subjectArrow = (teeBooking.TeeBookingGroupMember.FirstOrDefault()?.IsAnonymous != true ? "Name:" + PlayerNames + "\n" : "")
                        + "Status: " + model.Status + "\n"
                        + "Payment Status: " + model.PaymentStatus + "\n"
                        + "Total:$" + teeBooking.TeeBooking.FirstOrDefault().BookingTotal.ToString() + "\n"
                        + (model.Notes != null ? "Notes:" + model.Notes + "\n" : "")
                        + (cartno != "" ? "Cart Number:" + cartno + "\n" : "")
                        + ((model.IsTeeTurn)?"\n(Blocked Turn Time from the "+ teeslots.LastOrDefault().HoleGroup.ToUpper() +" at " + Convert.ToDateTime(teeslots.LastOrDefault().StartTime).ToString("hh:mm tt", CultureInfo.InvariantCulture) +")":"");

                    model.Subject = subjectArrow;
                    // Gives the appointment the same event aggregator as this view model.
                    model.GetAllEvent = EventAggregator;

                    reserveTeeViewModelObj.SelectedAppointment = model;
                    EditObj = reserveTeeViewModelObj.SelectedAppointment;

                    callbackEditObject(EditObj);

                    #endregion
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Requests bookings for one date and the selected course, sending the date as yyyy-MM-dd
        /// along with the API key, POS version and user token headers. Exceptions from the request
        /// or from the first deserialization are not caught here and go to the caller.
        /// </summary>
        async public Task LoadData(DateTime selectedDate)
        {
            int restApiSelectedCourseId = ApplicationData.Instance.SelectedCourse.ID;
            var restClient = new RestClient(RestConfig.EndPoint);
            var restRequest = new RestRequest(RestConfig.TeeBookings, Method.GET);
            restRequest.AddParameter("date", selectedDate.ToString("yyyy-MM-dd"));
            restRequest.AddParameter("courseId", restApiSelectedCourseId);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader("Content-Type", "application/json");
            CancellationTokenSource source = new CancellationTokenSource();
            var res = await restClient.ExecuteTaskAsync(restRequest, source.Token);
            var jsonOutputObj = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(res.Content);
            // A response without a Record leaves the cache untouched and shows nothing.
            if (jsonOutputObj.Record != null)
            {
                try
                {
                    // Status 0 shows the server's message and leaves the cache unchanged.
                    if (jsonOutputObj.Status == 0)
                    {
                        AlertManager.ShowAlert(jsonOutputObj.Message);
                        return;
                    }
                    if (jsonOutputObj.Status == 1)
                        ApplicationData.Instance.TeeBookingsOnDateResponse = ApplicationData.Instance.TeeBookingsOnDateResponse == null ? JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(res.Content) : ApplicationData.Instance.TeeBookingsOnDateResponse;

                }
                catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            }
        }

        /// <summary>
        /// Runs entirely on the UI dispatcher, because it creates and shows WPF and Telerik
        /// controls. The awaited DispatcherOperation completes once the queued delegate has run.
        /// </summary>
        private async Task LoadAddBookingWindow(int holeGroup, DateTime startTime, DateTime endTime)
        {
            Telerik.Windows.Controls.RadWindow window;
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var winList = RadWindow.GetAllWindows();

                // The popup is given the name "radWindow_Invoice" below, so an open window with
                // that name means the popup is already shown, and no second one is created.
                foreach (var wind in winList)
                {
                    //Check for the open window's name
                    if (wind.Name == "radWindow_Invoice")
                    {
                        return;
                    }
                }
                // Cleared only once a new window is actually going to be built.
                IsBusy = false;

                var view = new AddEditBookingPopup(reserveTeeViewModelObj, EventAggregator);

                view.Name = "radWindow_Invoice";
                view.MaxWidth = 1000;
                view.MaxHeight = 750;
                view.MinWidth = 1000;
                view.MinHeight = 750;
                view.AllowDrop = false;
                view.AllowUpdateTransform = false;
                view.Template = Application.Current.Resources["AddNewBooking"] as ControlTemplate;

                // The view keeps a reference to itself as its booking window.
                view.BookingRadWindow = view;

                // Puts the shared view model into new-booking state before the window is filled.
                reserveTeeViewModelObj.TeebookingId = 0;
                reserveTeeViewModelObj.IsEdit = false;

                reserveTeeViewModelObj.WindowHeight = 750;
                reserveTeeViewModelObj.WindowWidth = 1000;

                reserveTeeViewModelObj.WindowMinHeight = 750;
                reserveTeeViewModelObj.WindowMinWidth = 1000;

                reserveTeeViewModelObj.WindowMaxHeight = 750;
                reserveTeeViewModelObj.WindowMaxWidth = 1000;

                Grid grid = new Grid();
                grid.Children.Add(view);
                // The RadWindow hosts the view inside a Grid. CanClose is false, so its own close
                // button is disabled.
                window = new Telerik.Windows.Controls.RadWindow
                {
                    Content = grid,
                    Header = "New Booking",
                    SizeToContent = System.Windows.SizeToContent.Manual,
                    CanClose = false,
                    CanMove = true,
                    MinHeight = 475,
                    Padding = new Thickness(0),
                    IsResizable = true,
                    
                };

                // The slot becomes the form's hole group, 24-hour start and end hours, and
                // two-digit minutes. For example, 14:05–14:15 gives hours 14 and 14 and minutes
                // "05" and "15".
                reserveTeeViewModelObj.SelectedHoleGroup.ID = holeGroup;
                var startHour = Convert.ToInt32(startTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedStartHour = startHour;
                var endHour = Convert.ToInt32(endTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedEndHour = endHour;
                reserveTeeViewModelObj.StartMin = startTime.ToString("mm");
                reserveTeeViewModelObj.EndMin = endTime.ToString("mm");

                // Sizes the view from the 1000×750 values set on the view model above.
                view.Height = reserveTeeViewModelObj.WindowHeight;
                view.Width = reserveTeeViewModelObj.WindowWidth;

                view.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                view.MinHeight = reserveTeeViewModelObj.WindowMinHeight;


                int top = 0, left = 0;

                // Applies transparency and the same "AddNewBooking" template to the outer window.
                Style WindowStyle = new Style { TargetType = typeof(RadWindow) };
                WindowStyle.Setters.Add(new Setter { Property = Window.AllowsTransparencyProperty, Value = true });
                WindowStyle.Setters.Add(new Setter { Property = Window.TemplateProperty, Value = Application.Current.Resources["AddNewBooking"] as ControlTemplate });
                window.Style = WindowStyle;

                // Clears all ten customer name fields so the new booking form starts blank.
                reserveTeeViewModelObj.TeebookingId = 0;
                reserveTeeViewModelObj.CustomerName = "";
                reserveTeeViewModelObj.CustomerName2 = "";
                reserveTeeViewModelObj.CustomerName3 = "";
                reserveTeeViewModelObj.CustomerName4 = "";
                reserveTeeViewModelObj.CustomerName5 = "";
                reserveTeeViewModelObj.CustomerName6 = "";
                reserveTeeViewModelObj.CustomerName7 = "";
                reserveTeeViewModelObj.CustomerName8 = "";
                reserveTeeViewModelObj.CustomerName9 = "";
                reserveTeeViewModelObj.CustomerName10 = "";

                reserveTeeViewModelObj.IsEdit = false;

                // Min and max are both 1000×750, so the window cannot change size even though
                // IsResizable is true.
                window.Width = reserveTeeViewModelObj.WindowWidth;
                window.Height = reserveTeeViewModelObj.WindowHeight;
                window.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                window.MinHeight = reserveTeeViewModelObj.WindowMinHeight;

                window.MaxWidth = reserveTeeViewModelObj.WindowMaxWidth;
                window.MaxHeight = reserveTeeViewModelObj.WindowMaxHeight;


                // GetCenterCoordinates returns a tuple with Item1 as left and Item2 as top.
                var wh = POSApp.ViewModels.NewTeesheetViewModel.GetCenterCoordinates((int)window.Width, (int)window.Height);
                top = wh.Item2;
                left = wh.Item1;
                //Start Position
                window.Top = top;
                window.Left = left;
                // Opens the booking popup as a modal dialog at the centered position.
                window.ShowDialog();
            }));
        }

        async public Task checkRegisterRateSelected(PlayerDetail PlayerData)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                try
                {
                  
                }
                catch (Exception)
                {
                    return;
                }

            }));
        }
    }
    #endregion

}

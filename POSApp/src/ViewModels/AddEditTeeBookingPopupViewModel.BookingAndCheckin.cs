/*
 * Runs the tee-booking popup from slot choice through saving and check-in, sharing most of its
 * state with reserveTeeViewModelObj and ApplicationData.Instance. LoadAddEditBookingData1 builds
 * the day's slots from the first tee time interval and opens either the shared new-booking window
 * or the edit flow. CreateCustAppointment turns a loaded booking into a customAppt.
 * HolesCheckedTeeTrunOn, SetTeeBookingGroupSlot and SetTeeBookingSlot keep the start, end, hole
 * group and, for 18 holes, the turn slot in step. AddTeeBookingCheckin2 validates the players,
 * builds slots and members, sends an add, split or edit request, and routes the reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Notations;
using POSApp.Views;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class AddEditTeeBookingPopupViewModel
    {
        /// <summary>
        /// For TeeBookingAddEditPopupViewModel, the same popup opened from its own window: its
        /// constructors fill the members held here.
        /// </summary>
        protected AddEditTeeBookingPopupViewModel()
        {
            // Only the backing field is set, so the disclaimer starts collapsed without raising a
            // change notification.
            _shotGunDisclaimerVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Closes the window this popup was opened in (the twin popup has its own window).
        /// </summary>
        protected virtual void ClosePopupWindow()
        {
            // Does nothing when no popup view was assigned.
            addEditTeeBookingPopupView?.Close();
        }

        /// <summary>
        /// Raised after a successful add, split reserve or edit, and in each case only through the
        /// dispatcher.
        /// </summary>
        public event EventHandler<LoadEventArgs> LoadAfterPasteEvent;

        /// <summary>
        /// Prepares the tee sheet model for teeDate and opens the add window on the slot holding
        /// teeDate's time of day, or the edit flow when IsEdit is set. Any exception clears IsBusy
        /// and shows the "Unable to load the tee schedule" alert.
        /// </summary>
        public void LoadAddEditBookingData1(DateTime teeDate, object reservedTeeBooking)
        {
            try
            {
                // A null setting converts to false, so past slots are blocked unless the setting
                // is true.
                var canCreatePastBooking = Convert.ToBoolean(ApplicationData.Instance.Settings?.CanCreateBookingsInPast);
                var DateMonth = new DateTime();
                DateTime currentSlotStartTime = new DateTime();
                DateTime currentSlotEndTime = new DateTime();
                int numberOfIntervals = 0;
                TimeSpan PlayTimeStart = new TimeSpan();
                TimeSpan PlayTimeEnd = new TimeSpan();

                // Only an empty list shows this alert. A null list passes this test, and the
                // FirstOrDefault that follows throws into the catch, which shows the load alert
                // instead.
                if (TeeTimeIntervals != null && TeeTimeIntervals.Count == 0 && TeeTimeIntervals.FirstOrDefault() == null)
                {
                    IsBusy = false;
                    AlertManager.ShowAlert("Tee schedule is empty");
                    return;
                }
                // Only the first interval drives the whole schedule: its step, start and end.
                reserveTeeViewModelObj.TeeTimeInterval = TeeTimeIntervals.FirstOrDefault();
                TimeSpan pickedTimeIntervals = new TimeSpan(0, (int)TeeTimeIntervals.FirstOrDefault().Interval, 0);

                PlayTimeStart = (TimeSpan)TeeTimeIntervals.FirstOrDefault().StartTime;
                PlayTimeEnd = (TimeSpan)TeeTimeIntervals.FirstOrDefault().EndTime;

                // The slot count that follows truncates. For example, 07:00 to 18:05 with a
                // 10-minute interval gives 66.5, which becomes 66, so the last five minutes get no
                // slot.
                DateMonth = teeDate;
                // The slot count is the schedule length in minutes divided by the interval in
                // minutes. With 07:00–18:00 and a 10-minute interval, 660/10 = 66 slots.
                numberOfIntervals = (int)((PlayTimeEnd - PlayTimeStart).TotalMinutes / pickedTimeIntervals.TotalMinutes);

                pickedTimeIntervals = new TimeSpan(0, (int)reserveTeeViewModelObj.TeeTimeInterval.Interval, 0);
                SelectedDate = teeDate;
                reserveTeeViewModelObj.SelectedDate = DateMonth;
                reserveTeeViewModelObj.EndTime = PlayTimeEnd;
                reserveTeeViewModelObj.StartTime = PlayTimeStart;
                reserveTeeViewModelObj.TimeInterval = pickedTimeIntervals;
                reserveTeeViewModelObj.Interval = new FixedTickProvider(new DateTimeInterval((int)reserveTeeViewModelObj.TeeTimeInterval.Interval, 0, 0, 0, 0));
                reserveTeeViewModelObj.NumberOfSlots = numberOfIntervals;
                reserveTeeViewModelObj.EventAggregator = EventAggregator;

                // The day's bounds combine the chosen date with the interval's hours and minutes,
                // and seconds are dropped.
                DateTime startTime = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, PlayTimeStart.Hours, PlayTimeStart.Minutes, 0);
                DateTime endTime = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, PlayTimeEnd.Hours, PlayTimeEnd.Minutes, 0);
                TeeScheduleSlotFromDate = new List<DateTime[]>();
                // Builds consecutive start and end pairs. With 07:00 and 10 minutes, the first
                // three slots are 07:00–07:10, 07:10–07:20 and 07:20–07:30.
                for (int i = 1; i <= numberOfIntervals; i++)
                {
                    endTime = startTime.AddMinutes((double)TeeTimeIntervals.FirstOrDefault().Interval);
                    TeeScheduleSlotFromDate.Add(new DateTime[] { startTime, endTime });
                    startTime = endTime;
                }
                // Finds the slot holding the chosen time plus two minutes, with both bounds
                // inclusive, and does not stop at the first hit. For 09:08 the probe is 09:10,
                // which lies in both 09:00–09:10 and 09:10–09:20, so the later slot, 09:10–09:20,
                // is kept.
                foreach (var timeslot in TeeScheduleSlotFromDate)
                {
                    // Seconds and milliseconds of the chosen time are cleared before each
                    // comparison.
                    DateMonth = new DateTime(DateMonth.Year, DateMonth.Month, DateMonth.Day, DateMonth.Hour, DateMonth.Minute, 0);
                    if (timeslot.FirstOrDefault() <= DateMonth.AddMinutes(2) && DateMonth.AddMinutes(2) <= timeslot.LastOrDefault())
                    {
                        currentSlotStartTime = timeslot.FirstOrDefault();
                        currentSlotEndTime = timeslot.LastOrDefault();
                    }
                }
                // If no slot matched, both bounds stay at DateTime.MinValue, which counts as a
                // past slot in the test that follows.
                if (!IsEdit)
                {
                    //if for today date and we are booking past day slot
                    if (currentSlotStartTime <= DateTime.Now && !canCreatePastBooking)
                    {
                        // The next slot is the one that starts where the current one ends,
                        // compared by time of day; for 09:10–09:20 it is 09:20–09:30. After the
                        // last slot of the day nothing starts at its end, so the alert is shown.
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

                    // StartNew returns only the outer task, so Wait lasts until
                    // LoadAddBookingWindow has queued its dispatcher work. It does not wait for
                    // the window to be built or closed.
                    Task.Factory.StartNew(() => LoadAddBookingWindow(HoleGroup, currentSlotStartTime, currentSlotEndTime)).Wait();
                }
                else
                {
                    // Edit mode skips slot selection and passes the stored booking on unchanged.
                    LoadEditBookingWindow1(reservedTeeBooking);
                }

            }
            catch (Exception)
            {
                IsBusy = false;
                AlertManager.ShowAlert("Unable to load the tee schedule");
            }
        }

        /// <summary>
        /// Builds a customAppt from the earliest loaded slot of a TeeBooking on the sheet's date
        /// and passes it to callbackEditObject. Any other argument type, or a booking with no
        /// loaded slot, does nothing. An exception clears IsBusy and shows its full text.
        /// </summary>
        public void CreateCustAppointment(object reservedTeeBooking, Action<customAppt> callbackEditObject)
        {
            try
            {
                // The exact runtime type is compared, so a subclass of TeeBooking is ignored. A
                // null argument throws into the catch.
                if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                {
                    #region edit code
                    TeeBooking bookingData = reservedTeeBooking as TeeBooking;
                    // Getting one slot for quick model initialization
                    TeeBookingSlot teeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == bookingData.Id)?.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
                    // A booking can own several slots; ordering by start time picks the earliest,
                    // for example 08:00 rather than a 10:00 slot of the same booking.
                    if (teeBooking == null)
                        return;

                    string subjectArrow = "Information" + "\n";
                    customAppt model = new customAppt();

                    // The player name, email and mobile come only from the first group member.
                    if (teeBooking.TeeBookingGroupMember.Count() > 0)
                    {
                        model.Subject = "Information";
                        model.PlayerName = teeBooking.TeeBookingGroupMember.First().FirstName + " " + teeBooking.TeeBookingGroupMember.First().LastName;
                        model.PlayerEmail = teeBooking.TeeBookingGroupMember.First().Email;
                        model.PlayerMobile = teeBooking.TeeBookingGroupMember.First().MobileNo;
                    }
                    model.ID = teeBooking.ID;

                    model.Status = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().CheckInStatus : string.Empty;
                    model.PaymentStatus = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().PaymentStatus : string.Empty;
                    // TeeBooking has at least one entry here, because the slot was found through
                    // its first booking's Id.
                    model.TeeBookingId = teeBooking.TeeBooking[0].Id;
                    // The source "Web" is shown as "Online", and any other source passes through
                    // unchanged.
                    model.BookingSource = teeBooking.TeeBooking[0].BookingSource == "Web" ? "Online" : teeBooking.TeeBooking[0].BookingSource;
                    model.CartNumber = teeBooking.TeeBookingGroupMember.FirstOrDefault()?.CartNumber;

                    model.OrderId = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().OrderId : null;
                    model.Orderdate = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Orderdate : string.Empty;

                    //add Cart number vlaue
                    string cartno = "";
                    // Joins the non-empty cart numbers with commas, so members with 12, none and
                    // 15 give "12,15". Once a second number is found, model.CartNumber becomes the
                    // latest one, "15". With fewer than two, it keeps the first member's value.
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
                    // TimeSpan.Parse needs StartTime and EndTime as time-of-day text such as
                    // "08:00", and both are placed on SelectedDate's day.
                    model.Start = SelectedDate.Date.Add(TimeSpan.Parse(teeBooking.StartTime));
                    model.End = SelectedDate.Date.Add(TimeSpan.Parse(teeBooking.EndTime));
                    // Holes becomes text, such as "18".
                    model.Hole = teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Holes.ToString() : string.Empty;
                    model.HoleGroup = teeBooking.HoleGroup;
                    model.Notes = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().Notes : string.Empty;
                    model.BookingClerkName = teeBooking.TeeBooking != null && teeBooking.TeeBooking.Count > 0 ? teeBooking.TeeBooking.First().BookingClerkName : string.Empty;
                    string PlayerNames = "";
                    model.AppointmentDate = SelectedDate.Date;
                    model.MemBerList = teeBooking.TeeBookingGroupMember;
                  
                    // Joins each member's "First Last" with single spaces, so two members give
                    // "Ann Lee Bob Ray".
                    for (int i = 0; i < teeBooking.TeeBookingGroupMember.Count(); i++)
                    {
                        if (PlayerNames != "")
                            PlayerNames = PlayerNames + " " + teeBooking.TeeBookingGroupMember[i].FirstName + " " + teeBooking.TeeBookingGroupMember[i].LastName;
                        else
                            PlayerNames = teeBooking.TeeBookingGroupMember[i].FirstName + " " + teeBooking.TeeBookingGroupMember[i].LastName;

                    }
                    model.TeeBookingRepetitionRule = teeBooking.TeeBookingRepetitionRule;
                    model.IsVirtual = teeBooking.IsVirtual;
                    // Gathers every loaded slot of this booking, latest start first, to decide
                    // whether this model is the turn slot.
                    var teeslots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == teeBooking.TeeBooking[0].Id)?.OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                    // Convert.ToDateTime puts "08:00" on today's date, but only the time of day is
                    // compared. When the first and last entries start at the same time, the list
                    // is reordered by ID, highest first.
                    if (Convert.ToDateTime(teeslots.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(teeslots.LastOrDefault().StartTime).TimeOfDay)
                        teeslots = teeslots.OrderByDescending(s => s.ID).ToList();
                    // IsTeeTurn is set only when the booking has more than one slot and this
                    // model's slot is first in that ordering.
                    if (teeslots.Count() > 1 && teeslots.FirstOrDefault().ID == model.ID)
                        model.IsTeeTurn = true;
                    else
                        model.IsTeeTurn = false;

                    // The subject lists the name unless the first member is anonymous, then
                    // status, payment, total, notes when not null, and cart numbers when any. A
                    // turn slot adds the last entry's hole group and 12-hour start, for example
                    // "(Blocked Turn Time from the FRONT at 10:00 AM)".
                    subjectArrow = (teeBooking.TeeBookingGroupMember.FirstOrDefault()?.IsAnonymous != true ? "Name:" + PlayerNames + "\n" : "")
                        + "Status: " + model.Status + "\n"
                        + "Payment Status: " + model.PaymentStatus + "\n"
                        + "Total:$" + teeBooking.TeeBooking.FirstOrDefault().BookingTotal.ToString() + "\n"
                        + (model.Notes != null ? "Notes:" + model.Notes + "\n" : "")
                        + (cartno != "" ? "Cart Number:" + cartno + "\n" : "")
                        + ((model.IsTeeTurn)?"\n(Blocked Turn Time from the "+ teeslots.LastOrDefault().HoleGroup.ToUpper() +" at " + Convert.ToDateTime(teeslots.LastOrDefault().StartTime).ToString("hh:mm tt", CultureInfo.InvariantCulture) +")":"");

                    model.Subject = subjectArrow;
                    model.GetAllEvent = EventAggregator;

                    // The model becomes the tee sheet's selected appointment and EditObj before
                    // the callback receives it.
                    reserveTeeViewModelObj.SelectedAppointment = model;
                    EditObj = reserveTeeViewModelObj.SelectedAppointment;

                    callbackEditObject(EditObj);

                    #endregion
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // The full exception text, stack trace included, is shown to the user.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Binds the shared opener to this popup's tee sheet model. The onOpen action clears
        /// IsBusy, and it does not run when a window with the checked name is already open.
        /// </summary>
        private Task LoadAddBookingWindow(int holeGroup, DateTime startTime, DateTime endTime)
        {
            return LoadAddBookingWindow(reserveTeeViewModelObj, EventAggregator, () => IsBusy = false, holeGroup, startTime, endTime);
        }

        /// <summary>
        /// Opens the tee sheet's new booking window for the slot, one at a time; the booking popups
        /// share it. onOpen runs when the window is about to be built.
        /// </summary>
        internal static async Task LoadAddBookingWindow(ReserveTeeViewModel reserveTeeViewModelObj, Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator, Action onOpen, int holeGroup, DateTime startTime, DateTime endTime)
        {
            Telerik.Windows.Controls.RadWindow window;
            // All window work runs on the UI thread, and the returned task completes only after
            // this lambda has run.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Returns without building anything if any open RadWindow is named
                // radWindow_Invoice.
                var winList = RadWindow.GetAllWindows();

                foreach (var wind in winList)
                {
                    //Check for the open window's name
                    if (wind.Name == "radWindow_Invoice")
                    {
                        return;
                    }
                }
                onOpen();

                // The form binds to the shared ReserveTeeViewModel, so the resets that follow act
                // on that shared model.
                var view = new AddEditBookingPopup(reserveTeeViewModelObj, EventAggregator);

                view.Name = "radWindow_Invoice";
                view.MaxWidth = 1000;
                view.MaxHeight = 750;
                view.MinWidth = 1000;
                view.MinHeight = 750;
                view.AllowDrop = false;
                view.AllowUpdateTransform = false;
                view.Template = Application.Current.Resources["AddNewBooking"] as ControlTemplate;

                view.BookingRadWindow = view;

                // Puts the model in add mode with no booking id and a fixed 1000 by 750 size,
                // which both the view and the window copy.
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
                // The MinHeight of 475 set here is replaced by the model's 750 further on.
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

                // SelectedHoleGroup must already exist, because only its ID is written.
                reserveTeeViewModelObj.SelectedHoleGroup.ID = holeGroup;
                // Hours are taken in 24-hour form and minutes as two-digit text. For 13:05–13:15
                // the start hour is 13 with StartMin "05", and the end hour is 13 with EndMin
                // "15".
                var startHour = Convert.ToInt32(startTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedStartHour = startHour;
                var endHour = Convert.ToInt32(endTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedEndHour = endHour;
                reserveTeeViewModelObj.StartMin = startTime.ToString("mm");
                reserveTeeViewModelObj.EndMin = endTime.ToString("mm");

                view.Height = reserveTeeViewModelObj.WindowHeight;
                view.Width = reserveTeeViewModelObj.WindowWidth;

                view.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                view.MinHeight = reserveTeeViewModelObj.WindowMinHeight;


                int top = 0, left = 0;

                // The style turns on AllowsTransparency and applies the AddNewBooking template,
                // the same template that is given to the form.
                Style WindowStyle = new Style { TargetType = typeof(RadWindow) };
                WindowStyle.Setters.Add(new Setter { Property = Window.AllowsTransparencyProperty, Value = true });
                WindowStyle.Setters.Add(new Setter { Property = Window.TemplateProperty, Value = Application.Current.Resources["AddNewBooking"] as ControlTemplate });
                window.Style = WindowStyle;

                // All ten player name fields are cleared so that a new booking starts empty.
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

                // Minimum and maximum are both 1000 by 750, which keeps the window at that size.
                window.Width = reserveTeeViewModelObj.WindowWidth;
                window.Height = reserveTeeViewModelObj.WindowHeight;
                window.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                window.MinHeight = reserveTeeViewModelObj.WindowMinHeight;

                window.MaxWidth = reserveTeeViewModelObj.WindowMaxWidth;
                window.MaxHeight = reserveTeeViewModelObj.WindowMaxHeight;


                // GetCenterCoordinates returns left as Item1 and top as Item2 for the given window
                // size.
                var wh = POSApp.ViewModels.NewTeesheetViewModel.GetCenterCoordinates((int)window.Width, (int)window.Height);
                top = wh.Item2;
                left = wh.Item1;
                //Start Position
                window.Top = top;
                window.Left = left;
                // The window opens only after every model field has been set.
                window.ShowDialog();
            }));
        }

        /// <summary>
        /// num is the hole count as text. "18" with BlockTurnTimes on sets up a turn slot that
        /// starts DefaultBlockTurnTime minutes after StartTime and lasts one Interval, and it picks
        /// the booking, existing and turn hole groups. Any other count, or BlockTurnTimes off,
        /// turns the turn slot off and sets only the booking hole group.
        /// </summary>
        public void HolesCheckedTeeTrunOn(string num)
        {
            if (num == "18" && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                TeeTurnSlotAvailability = true;
                // A blank DefaultBlockTurnTime means 120 minutes, so a start of 08:00 with a
                // 10-minute interval gives a turn of 10:00–10:10.
                var durationForTeeTurn = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;

                if (IsEdit)
                {
                    if (TeeBookingSlotsforTeeTurnExistingList.Count() > 0)
                    {
                        foreach (var slot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // Maps the slot's stored key to its display name, lower-cased, through
                            // TeeSheetResourceImplementation. With no match, the default pair's
                            // null Value falls back to the slot's own hole group.
                            var _holeGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? slot.HoleGroup;

                            // With one existing slot, the turn is computed from StartTime as for a
                            // new booking. With more, the selected slot sets the booking hole
                            // group and the other slot keeps its stored start as the turn.
                            if (TeeBookingSlotsforTeeTurnExistingList.Count() == 1)
                            {
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;

                                    // For example, StartTime 08:00 plus 120 minutes gives a turn
                                    // start of 10:00, and one 10-minute Interval gives an end of
                                    // 10:10.
                                    TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(durationForTeeTurn)).ToString("HH:mm", CultureInfo.InvariantCulture);
                                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                                    // With "Front Middle and Back", the turn moves back to front,
                                    // front to middle and middle to back. "Front" keeps every
                                    // group on front. Any other value sends back and middle to
                                    // front, and front to back.
                                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                                    {
                                        if (slot.HoleGroup.ToLower() == "back")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "front")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "middle")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        }
                                    }
                                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                    else
                                    {
                                        if (slot.HoleGroup.ToLower() == "back")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "front")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        }
                                        else if (slot.HoleGroup.ToLower() == "middle")
                                        {
                                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In a multi-slot booking, the selected slot is the booking slot
                                // and any other slot is the turn slot.
                                if (slot.ID == SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    ExistingTeeTurnStartTime = StartTime;

                                    // Matching is by lower-cased substring, so a stored "front"
                                    // finds any display name that contains it.
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                }
                                else
                                {
                                    // The other slot's stored start becomes the turn start, and
                                    // the turn end is one Interval later.
                                    TeeTurnStartTime = slot.StartTime;
                                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                                    SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(_holeGroup));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A new booking always computes the turn from StartTime.
                    ExistingTeeTurnStartTime = StartTime;
                    TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(durationForTeeTurn)).ToString("HH:mm", CultureInfo.InvariantCulture);
                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);

                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        // For the three-group layout, HoleGroup 1, 2 and 3 read as Front, Back and
                        // Middle. RotateTee gives the next tee, and a TeeSheetResource key match
                        // turns it into the display name; otherwise the raw name stays.
                        string nextTee = null;
                        switch (HoleGroup)
                        {
                            case 1:
                                nextTee = RotateTee("Front");
                                break;
                            case 2:
                                nextTee = RotateTee("Back");
                                break;
                            case 3:
                                nextTee = RotateTee("Middle");
                                break;
                        }

                        foreach (var tee in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (tee.Key == nextTee)
                            {
                                nextTee = tee.Value;
                                break;
                            }
                        }

                        if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            // The null check leaves the turn group null when RotateTee found no
                            // next tee.
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => nextTee != null && s.Contains(nextTee));
                        }
                    }
                    else
                    {
                        // "Front" keeps both groups on front. Otherwise back and middle turn to
                        // front, and front turns to back.
                        if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (HoleGroup == 2)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (HoleGroup == 1)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }
                        else if (HoleGroup == 3)
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                    }
                }
            }
            else
            {
                // Without a turn, edit mode only re-selects the hole group of the selected slot,
                // and a new booking maps the number directly.
                TeeTurnSlotAvailability = false;

                if (IsEdit)
                {
                    if (ExistingTeeBookingSlotsList.Count > 0)
                    {
                        foreach (var slot in ExistingTeeBookingSlotsList)
                        {
                            if (slot.ID == SelectedTeeBookingSlots.ID)
                            {
                                // With nothing selected yet, the slot's stored key decides the
                                // group. Otherwise the current selection is looked up again by
                                // substring.
                                if (SelectedTeeBookingHoleGroup == null)
                                {
                                    if (slot.HoleGroup.ToLower() == "back")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                                    }
                                    else if (slot.HoleGroup.ToLower() == "front")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                                    }
                                    else if (slot.HoleGroup.ToLower() == "middle")
                                    {
                                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                                    }
                                }
                                else
                                {
                                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                    SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.ToLower().Contains(SelectedTeeBookingHoleGroup.ToLower()));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 1 is front, 2 is back and 3 is middle; any other number leaves the selection
                    // unchanged.
                    if (HoleGroup == 2)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                    }
                    else if (HoleGroup == 1)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else if (HoleGroup == 3)
                    {
                        SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                    }
                }
            }
        }

        /// <summary>
        /// With a rotation schedule, the tees go first, tenth, nineteenth and back to first, and a
        /// name that matches none of them gives null. Without a schedule, Front goes to Middle,
        /// Middle to Back, and any other input, including null, gives "Front".
        /// </summary>
        public string RotateTee(string teeType)
        {
            // Compares exact strings, and the first matching field wins.
            if (TeeRotationSchedule != null)
            {
                if (TeeRotationSchedule.FirstTee == teeType)
                    return TeeRotationSchedule.TenthTee;
                else if (TeeRotationSchedule.TenthTee == teeType)
                    return TeeRotationSchedule.NineteenthTee;
                else if (TeeRotationSchedule.NineteenthTee == teeType)
                    return TeeRotationSchedule.FirstTee;
                else
                    return null;
            }
            else
            {
                if (teeType == "Front")
                {
                    teeType = "Middle";
                }
                else if (teeType == "Middle")
                {
                    teeType = "Back";
                }
                else
                {
                    teeType = "Front";
                }
                return teeType;
            }
        }

        /// <summary>
        /// Sets HoleGroup and the hole group selections from SelectedTeeBookingHoleGroup, compared
        /// case-insensitively with the three implementation names. For a new 18-hole booking with
        /// BlockTurnTimes, it also picks the turn group and returns early. Otherwise the final
        /// block sets only HoleGroup and the existing group. Only NumOfHolesChecked is read from
        /// the argument.
        /// </summary>
        private void SetTeeBookingGroupSlot(AddEditTeeBookingPopupViewModel teeBookingSlot)
        {
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                // The turn branch applies only to new bookings, so an 18-hole edit falls through
                // to the final plain update.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        string nextTeeSheetName = null;
                        string implementationType = null;
                        // SelectedTeeBookingHoleGroup and the implementation names must be
                        // non-null, or ToLower throws.
                        if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
                        {
                            implementationType = "Back";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
                        {
                            implementationType = "Front";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
                        {
                            implementationType = "Middle";
                        }

                        switch (implementationType)
                        {
                            case "Front":
                                {
                                    nextTeeSheetName = RotateTee("Front");
                                    break;
                                }
                            case "Back":
                                {
                                    nextTeeSheetName = RotateTee("Back");
                                    break;
                                }
                            case "Middle":
                                {
                                    nextTeeSheetName = RotateTee("Middle");
                                    break;
                                }
                        }
                        // A key match in TeeSheetResource replaces the tee name with its display
                        // value. If RotateTee gave null, the Contains lookup that follows throws.
                        foreach (KeyValuePair<string, string> kv in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (kv.Key == nextTeeSheetName)
                            {
                                 nextTeeSheetName = kv.Value;
                                break;
                            }
                        }
                        // Each branch sets HoleGroup and returns, so the final block does not
                        // overwrite the turn selection.
                        if (implementationType == "Back")
                        {
                            HoleGroup = (int)HolesGroupEnum.BACK;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                        else if (implementationType == "Front")
                        {
                            HoleGroup = (int)HolesGroupEnum.FRONT;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                        else if (implementationType == "Middle")
                        {
                            HoleGroup = (int)HolesGroupEnum.MIDDLE;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        // The single-group layout books and turns on front, whatever the
                        // selection.
                        HoleGroup = (int)HolesGroupEnum.FRONT;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        return;
                    }
                    else
                    {
                        // A selection that matches no implementation name falls through to the
                        // final block, which also finds no match and leaves everything unchanged.
                        if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.BACK;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            return;
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.FRONT;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            return;
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.MIDDLE;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            return;
                        }
                    }
                }
            }

            // Back gives BACK, front gives FRONT and middle gives MIDDLE; an unmatched name
            // changes nothing.
            if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.BACK;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
            }
            else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.FRONT;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
            }
            else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.MIDDLE;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
            }
        }

        /// <summary>
        /// Applies the start time of the picked slot, with the end one Interval later. A new
        /// 18-hole booking with BlockTurnTimes also gets a turn from start plus
        /// DefaultBlockTurnTime, or 120 when blank, for one Interval. The method then reprices
        /// every player, updates the lottery restriction and time picker, and checks for a shotgun
        /// slot only when start or end changed.
        /// </summary>
        private void SetTeeBookingSlot(AddEditTeeBookingPopupViewModel teeBookingSlot)
        {
            string convertedTime;
            // Normalises the picked start to "HH:mm" and derives the matching end, for example
            // "09:05" with a 10-minute Interval gives "09:15".
            convertedTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            DateTime newStartTime = Convert.ToDateTime(convertedTime);
            newStartTime = newStartTime.AddMinutes(Interval);
            string newEndTime = newStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            // Compares against the values before they are overwritten, so picking the slot already
            // shown skips the shotgun check.
            bool StartEndTimeChanged = StartTime != convertedTime || EndTime != newEndTime;
            string blockTurnTime = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    // "HH:mm" drops the date, so times wrap past midnight. For example, start
                    // 08:00, Interval 10 and a 120-minute turn give an end of 08:10 and a turn of
                    // 10:00–10:10, while 23:00 plus 120 gives a turn start of "01:00".
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    DateTime oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                    oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Convert.ToInt32(blockTurnTime));
                    TeeTurnStartTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                    oldStartTime = Convert.ToDateTime(TeeTurnStartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    TeeTurnEndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
                else
                {
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    DateTime oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                DateTime oldStartTime = Convert.ToDateTime(StartTime);
                oldStartTime = oldStartTime.AddMinutes(Interval);
                EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            }

            // Each price fetch runs on its own task and is not awaited, so prices can arrive after
            // this method has returned.
            PlayerList.ToList().ForEach(p =>
            {
                Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(p, false, true);
                });
            });

            // set as the begin of new booking start time 
            DateTime startEndTime = Convert.ToDateTime(StartTime);
            // The lottery restriction takes the new start's time of day.
            SelectedLotteryStartEndTimeRestrict = startEndTime.TimeOfDay;
            SetIntervalForTimePicker();
            // The hole group number is resolved only when a shotgun check is needed.
            if(StartEndTimeChanged)
            {
                var holeGroup = GetHoleGroupBasedOnNumber();
                CheckIfBookingIsInShotGunSlot(StartTime, EndTime, holeGroup);
            }
        }

        /// <summary>
        /// Saves for the action named by bookingConfiguration: "Reserve", "Checkin",
        /// "SplitReserve", "QuickPay", "EditSave" or null. It first checks the error flag, past
        /// time, price rules, member flags and player fields. A new booking is added, or
        /// split-reserved. An edit is sent when the configuration is null or the form is dirty;
        /// otherwise the unchanged booking is checked in, quick-paid or split. As async void, any
        /// exception surfaces on the caller's synchronization context.
        /// </summary>
        private async void AddTeeBookingCheckin2(object bookingConfiguration)
        {
            IsBusy = true;
            string IsReserveOnly = null;
            string IsCheckinRequired = null;
            string ShouldSplit = null;
            string IsQuickPay = null;
            string IsEditSave = null;
            // Each known configuration sets exactly one flag to "Y", and a null or unknown value
            // sets none.
            if ((string)bookingConfiguration == "Reserve")
            {
                IsReserveOnly = "Y";
            }

            if ((string)bookingConfiguration == "Checkin")
            {
                IsCheckinRequired = "Y";
            }
            if ((string)bookingConfiguration == "SplitReserve")
            {
                ShouldSplit = "Y";
            }
            if ((string)bookingConfiguration == "QuickPay")
            {
                IsQuickPay = "Y";
            }
            if ((string)bookingConfiguration == "EditSave")
            {
                IsEditSave = "Y";
            }
            // The button is re-enabled only at the very end, so each early return leaves it
            // disabled.
            IsAddTeeBookingButtonEnabled = false;
            string finalStartTime = StartTime + ":00";
            // A pending ErrorMessage stops the save before any other check.
            if (ShowErrorMessage)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    RadWindow.Alert(ErrorMessage);
                }));
                IsBusy = false;
                return;
            }

            if (!IsEdit)
            {
                bool canCreateBookingsInPast = false;
                // A null setting forbids past bookings. The string round trip accepts only "True"
                // or "False" text.
                if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
                {
                    canCreateBookingsInPast = false;
                }
                else
                {
                    canCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
                }
                // Only new bookings are checked. The selected date at StartTime's hour and minute
                // must be later than now, so booking 08:00 today at 08:00:30 is rejected.
                var SelectedDateTime = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, Convert.ToDateTime(StartTime).Hour, Convert.ToDateTime(StartTime).Minute, 0);

                if (!canCreateBookingsInPast && SelectedDateTime <= DateTime.Now)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        MessageBox.Show("Reservation time should be later than now.");
                    }));
                    IsBusy = false;
                    return;
                }
            }

            // Every player needs a price rule. Anonymous players are checked first, and each group
            // gets its own message.
            if (PlayerList.Any(p => p.IsAnonymous == true && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for anonymous customer.");
                }));
                IsBusy = false;
                return;
            }
            if (PlayerList.Any(p => p.IsAnonymous == false && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for customer.");
                }));
                IsBusy = false;
                return;
            }

            // An anonymous player may not use ClasskRateObject's ID as a rule, while named players
            // may.
            if (ClasskRateObject != null)
            {
                var result = PlayerList.Any(p =>
                {
                    if (p.IsAnonymous == true)
                    {
                        return (long?)p.SelectPricePlan.RuleId == ClasskRateObject?.ID;
                    }
                    return false;
                });

                if (result)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        HandleResponseMessage("Please configure customer to rule.");
                    }));
                    IsBusy = false;
                    return;
                }

            }
            // Players with a CustomerId are checked for active member flags before any field
            // validation.
            var customerPlayerList = PlayerList.Where(x => x.CustomerId != null).ToList();
            if (customerPlayerList.Count() > 0)
            {
                // Drops the first character of TotalAmount, for example "$45.00" becomes "45.00",
                // which must parse as a decimal or the conversion throws.
                var cPrice = TotalAmount.Remove(0, 1);
                if (!string.IsNullOrEmpty(cPrice))
                    Convert.ToDecimal(cPrice);

                List<string> customerMsg = new List<string>();

                List<string> customersId = new List<string>();
                foreach (var pl in customerPlayerList)
                {
                    customersId.Add(Convert.ToString(pl.CustomerId));
                }

                await ApplicationData.Instance.OrderViewModel.CheckIfMemberHasActiveFlags(customerMsg, customersId);
            }

            var newBookPlayers = new List<TeeBookingGroupMember>();
            SetValidationBrush(PlayerList);
            POSApp.Data.DataModels.PlayerValidationModel playerValidation = null;
            // Players are validated in list order. A bad email or mobile stops any save, and the
            // required fields from PlayerValidationList, matched by SerialNumber to GId, are
            // enforced only for new bookings.
            foreach (PlayerDetail item in PlayerList)
            {
                if (!(string.IsNullOrEmpty(item.EmalAddress)))
                {
                    if (!CommonFunctions.IsEmailValid(item.EmalAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Valid Email");
                        IsBusy = false;
                        return;
                    }
                }
                if (!(string.IsNullOrEmpty(item.MobileNum)))
                {
                    if (!CommonFunctions.IsValidPhoneNumber(item.MobileNum))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Valid Mobile number");
                        IsBusy = false;
                        return;
                    }
                }
                playerValidation = TeeSheetSettings.PlayerValidationList.Where(p => p.SerialNumber == item.GId).FirstOrDefault();
                if ((playerValidation != null))
                {
                    // Only the first missing field of a player is marked red and reported, in the
                    // order last name, first name, email, phone.
                    if (!(IsEdit))
                    {
                        if (((playerValidation.EnableLastName == true) && (string.IsNullOrWhiteSpace(item.LastName))))
                        {
                            item.ValidationLastNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Messages name the player by GId, so GId 2 appears as "P2".
                                HandleResponseMessage("Please enter the Last Name for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnableFirstName == true) && (string.IsNullOrWhiteSpace(item.FirstName))))
                        {
                            item.ValidationFirstNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                HandleResponseMessage("Please enter the First Name for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnableEmail == true) && (string.IsNullOrWhiteSpace(item.EmalAddress))))
                        {
                            item.ValidationEmailBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                HandleResponseMessage("Please enter the Email Address for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnablePhone == true) && (string.IsNullOrWhiteSpace(item.MobileNum))))
                        {
                            item.ValidationPhoneBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                RadWindow.Alert("Please enter the Mobile Number for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                    }
                }

                TeeBookingGroupMember newBookPlayer = new TeeBookingGroupMember();
                // A player with no first name, last name, email or mobile is sent as anonymous,
                // and its GolferId and CustomerId are cleared on the form too.
                bool isAnonymous = (string.IsNullOrWhiteSpace(item.FirstName) && string.IsNullOrWhiteSpace(item.LastName) && string.IsNullOrWhiteSpace(item.EmalAddress) && string.IsNullOrWhiteSpace(item.MobileNum));
                if (isAnonymous)
                {
                    item.GolferId = null;
                    item.CustomerId = null;
                }
                newBookPlayer.IsAnonymous = isAnonymous;
                newBookPlayer.ID = item.Id;
                newBookPlayer.GolferId = item.GolferId;
                newBookPlayer.CustomerId = item.CustomerId;
                newBookPlayer.FirstName = item.FirstName;
                newBookPlayer.LastName = item.LastName;
                newBookPlayer.MobileNo = item.MobileNum;
                newBookPlayer.Email = item.EmalAddress;
                // The first player in the list is the organiser.
                newBookPlayer.IsOrganiser = PlayerList.IndexOf(item) == 0;
                newBookPlayer.Price = item.SelectPricePlan.Price;
                // Rack rules go to RACKRateId and CLASS rules to ClassRuleId. Any other type shows
                // a message, but the player is still added.
                if (item.SelectPricePlan.RuleType == "Rack")
                {
                    newBookPlayer.RACKRateId = item.SelectPricePlan.RuleId;
                }
                else if (item.SelectPricePlan.RuleType == "CLASS")
                {
                    newBookPlayer.ClassRuleId = item.SelectPricePlan.RuleId;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                newBookPlayer.ClassName = item.SelectPricePlan.ClassName;
                newBookPlayer.CartNumber = item.CartNumber;
                newBookPlayer.MembershipId = item.MemberNum;
                newBookPlayer.Notes = item.Notes;
                newBookPlayer.PunchCardRateId = item.SelectPricePlan.PunchCardRateId;
                newBookPlayers.Add(newBookPlayer);
            }

            // The request carries the main slot, plus a turn slot when one applies.
            List<TeeBookingSlot> bookslots = new List<TeeBookingSlot>();
            TeeBookingSlot currentTeeBookingSlot = null;


            // The main slot gets the lower-cased selection only when it is in
            // TeesheetResourcesList; otherwise its HoleGroup stays null.
            currentTeeBookingSlot = new TeeBookingSlot();
            currentTeeBookingSlot.StartTime = StartTime;
            currentTeeBookingSlot.EndTime = EndTime;
            foreach (var ids in TeesheetResourcesList)
            {
                if (ids == SelectedTeeBookingHoleGroup)
                {
                    currentTeeBookingSlot.HoleGroup = SelectedTeeBookingHoleGroup.ToLower();
                }
            }
            bookslots.Add(currentTeeBookingSlot);

            TeeBookingSlot currentTeeBookingSlotForTee = new TeeBookingSlot();

            // 18 holes with BlockTurnTimes adds a turn slot, and in edit mode the slots are
            // rebuilt from the existing ones.
            if (NumOfHolesChecked == 18 && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                if (IsEdit)
                {
                    if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
                    {
                        foreach (var existSlot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // One existing slot that is not fully paid is resent as stored, with
                            // its hole group mapped to the implementation value when a key
                            // matches, and the turn takes the computed times.
                            if(TeeBookingSlotsforTeeTurnExistingList.Count() == 1 && TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault().TeeBooking.FirstOrDefault().PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                            {
                                bookslots.Clear();

                                var bookslotchecking1 = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);

                                // The stored hole group is turned into the implementation value
                                // when any key occurs in it; otherwise it is only lower-cased.
                                if (ApplicationData.Instance.TeeSheetResourceImplementation.Any(a => bookslotchecking1.HoleGroup.Contains(a.Key)))
                                {
                                    bookslotchecking1.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == bookslotchecking1.HoleGroup.ToLower()).FirstOrDefault().Value;
                                }
                                else
                                {
                                    bookslotchecking1.HoleGroup = bookslotchecking1.HoleGroup.ToLower();
                                }

                                bookslots.Add(bookslotchecking1);

                                currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                                currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;

                                foreach (var ids2 in TeesheetResourcesList)
                                {
                                    if (ids2 == SelectedTeesTurnHoleGroup)
                                    {
                                        currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                    }
                                }

                                // With a single existing slot, this is the only iteration.
                                continue;
                            }
                           
                            
                            
                            // Every non-selected slot becomes the turn and keeps its ID and
                            // virtual flag. The selected slot is resent with the form's times and
                            // hole group, and with more than two slots the last non-selected one
                            // wins.
                            if (existSlot.ID != SelectedTeeBookingSlotsforTeeTurn.ID)
                            {
                                bookslots.Clear();

                                var bookslotchecking = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);
                                var currentTeeBookingSlot2 = new TeeBookingSlot()
                                {
                                    ID = bookslotchecking.ID,
                                    IsVirtual = bookslotchecking.IsVirtual,
                                    StartTime = StartTime,
                                    EndTime = EndTime,
                                    HoleGroup = SelectedTeeBookingHoleGroup.ToLower(),
                                    TeeBooking = bookslotchecking.TeeBooking,
                                    TeeBookingGroupMember = bookslotchecking.TeeBookingGroupMember,
                                    TeeBookingRepetitionRule = bookslotchecking.TeeBookingRepetitionRule,
                                };
                                bookslots.Add(currentTeeBookingSlot2);
                                currentTeeBookingSlotForTee.ID = existSlot.ID;


                                currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                                currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;
                                currentTeeBookingSlotForTee.IsVirtual = existSlot.IsVirtual;
                                foreach (var ids3 in TeesheetResourcesList)
                                {
                                    if (ids3 == SelectedTeesTurnHoleGroup)
                                    {
                                        currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                    }
                                }
                            }
                        }
                    }
                }
                else 
                {
                    currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                    currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;
                    foreach (var ids3 in TeesheetResourcesList)
                    {
                        if (ids3 == SelectedTeesTurnHoleGroup)
                        {
                            currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                        }
                    }
                }
                // The turn slot is added if any of its fields was set. For a new booking with no
                // turn times and no matching turn group, it is left out.
                if (currentTeeBookingSlotForTee.HoleGroup != null || currentTeeBookingSlotForTee.StartTime != null || currentTeeBookingSlotForTee.EndTime != null)
                {
                    bookslots.Add(currentTeeBookingSlotForTee);
                }
            }
            else if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
            {
                // Without a turn, an edited booking is resent as its first existing slot with the
                // form's times and hole group, so no other existing slot is sent.
                bookslots.Clear();
                var existingSlot = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault();
                var currentTeeBookingSlot2 = new TeeBookingSlot()
                {
                    ID = existingSlot.ID,
                    StartTime = StartTime,
                    EndTime = EndTime,
                    HoleGroup = SelectedTeeBookingHoleGroup.ToLower(),
                    IsVirtual = existingSlot.IsVirtual,
                    TeeBooking = existingSlot.TeeBooking,
                    TeeBookingGroupMember = existingSlot.TeeBookingGroupMember,
                    TeeBookingRepetitionRule = existingSlot.TeeBookingRepetitionRule,
                };
                bookslots.Add(currentTeeBookingSlot2);
            }

            // A null BookingId means a new booking, and Id is then sent as 0.
            if (BookingId == null)
            {
                TeeBookingRequestBody teeBook = new TeeBookingRequestBody()
                {
                    BookingTotal = getTotalAmount(),
                    Holes = NumOfHolesChecked,
                    Players = newBookPlayers.Count(),
                    TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                    Id = BookingId.GetValueOrDefault(),
                    CourseId = App.CourseId,
                    Notes = Notes,
                    BookingClerkName = Initials,
                    TeeBookingSlots = bookslots,
                    TeeBookingGroupMember = newBookPlayers,
                    TerminalId = ApplicationData.Instance.TerminalId,
                    IgnoreAvailability = IgnoreAvailability,
                    SendConfirmationEmail = EmailConfirmation,
                    SendConfirmationText = TextConfirmation,
                };
                // A booking from the lottery sheet must pass the group and time checks. It is sent
                // as a wait-list entry with lottery ID 0.
                if (OpenFromWhichView == "LotterySheetView")
                {
                    if (!IsLotteryTimeAllowed(true))
                        return;
                    teeBook.IsInLotteryWaitList = true;
                    teeBook.LotteryRequest = new LotteryRequest()
                    {
                        ID = 0,
                        CourseId = App.CourseId,
                        EarliestStartTime = SelectedLotteryEarliestStartingTime,
                        LatestStartTime = SelectedLotteryLatestStartingTime,
                        StartTime = StartTime,
                    };
                }
                // Slot hole groups are turned from display values back to lower-cased keys; a
                // value with no match is kept as it is.
                foreach (TeeBookingSlot slot in teeBook.TeeBookingSlots)
                {
                    slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
                }
                // A negative price on any player blocks the request. Anonymous players are checked
                // first, and only the alert is shown.
                if (newBookPlayers.Any(x => x.IsAnonymous == true && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for anonymous customer.");
                    }));
                } 
                else if (newBookPlayers.Any(x => x.IsAnonymous == false && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for a customer.");
                    }));
                }
                else if (ShouldSplit == "Y")
                {
                    IsBusy = true;
                    BusyContent = "Booking..";
                    // A 401 logs out. A 200 with Status 0 shows the server's Message and keeps the
                    // dialog open. Any other 200 reloads, closes the dialog and publishes. Any
                    // other status goes to the unprocessable-response handler with alertUser
                    // false.
                    POSDataAccess.ReserveSplitTeeBookings(teeBook, (response) =>
                    {
                        BusyContent = "";
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);
                            // The cast needs Status to be a JSON integer, and Status 0 is the
                            // failure reply.
                            if ((long)responseResult.SelectToken("Status").Value<JValue>().Value == 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                                }));
                                return;
                            }
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                LoadAfterPasteEvent?.Invoke(this, new LoadEventArgs());
                            }));

                            // FRONT publishes ViewModelCommunicationEvent and every other group
                            // publishes ViewModelCommunicationOtherEvent, each carrying
                            // IsCheckinRequired.
                            if (HoleGroup == (int)HolesGroupEnum.FRONT)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);
                                }));
                            }

                            // A split never sets IsCheckinRequired, so the server message is
                            // always shown here.
                            if (IsCheckinRequired != "Y")
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                                }));
                            }
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(alertUser: false);
                            IsBusy = false;
                        }
                    });
                }
                else
                {
                    IsBusy = true;
                    BusyContent = "Booking..";
                    // A new booking posts through AddTeeBookings, and a non-OK status goes to the
                    // handler with its default alert.
                    POSDataAccess.AddTeeBookings(teeBook, (response) =>
                    {
                        BusyContent = "";
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            HandleUnprocessableResponseErrorMessage();
                            IsBusy = false;
                            return;
                        }

                        var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);

                        // The body is parsed twice: as a JContainer for Status and Message, and as
                        // a JObject for Record.
                        JObject info = JObject.Parse(response.Content);
                        var booking = ((JToken)info).Value<JObject>("Record");
                        if (booking != null)
                        {
                            // The new booking's ID is kept before Status is checked, and it is
                            // reset to 0 for reserve-only or a null configuration.
                            LastCheckedInBookingId = ((JToken)booking).Value<long>("ID");
                        }

                        if ((long)responseResult.SelectToken("Status").Value<JValue>().Value == 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                System.Windows.MessageBox.Show(responseResult.SelectToken("Message").Value<JValue>().ToString());
                            }));
                            return;
                        }
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            LoadAfterPasteEvent?.Invoke(this, new LoadEventArgs());
                        }));

                        // Reserve-only closes the dialog and publishes as the split path does,
                        // then shows the server message.
                        if (IsReserveOnly == "Y")
                        {
                            
                            if (HoleGroup == (int)HolesGroupEnum.FRONT)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);
                                    // The lottery sheet reloads only when the booking is on the
                                    // FRONT group.
                                    if (OpenFromWhichView == "LotterySheetView")
                                    {
                                        LoadLotterySheetEvent?.Invoke(this, new POSApp.Views.LoadEventArgs());
                                    }
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);
                                }));
                            }

                            LastCheckedInBookingId = 0;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                            }));
                        }
                        else if (IsCheckinRequired == "Y")
                        {
                            // Check-in builds a minimal TeeBooking from Record's ID, CourseId,
                            // IsVirtual and TeeDate, marks it checked in, and passes it to
                            // InitiateCheckinTeeBookingToPOSOrder. Without a Record, the dialog
                            // closes and the message is shown.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (booking != null)
                                {
                                    // Convert.ToInt32 throws OverflowException for an ID above
                                    // int.MaxValue.
                                    TeeBooking selectedTeeBookingToEdit = new TeeBooking()
                                    {
                                        Id = Convert.ToInt32(((JToken)booking).Value<long>("ID")),
                                        CourseId = Convert.ToString(((JToken)booking).Value<long>("CourseId")),
                                        CheckInStatus = TeeBookingStatus.CheckedIn,
                                        IsVirtual = ((JToken)booking).Value<bool>("IsVirtual"),
                                        TeeDate = ((JToken)booking).Value<DateTime>("TeeDate"),
                                    };
                                    InitiateCheckinTeeBookingToPOSOrder(selectedTeeBookingToEdit);
                                    return;
                                }

                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    addEditTeeBookingPopupView.Close();
                                    IsBusy = false;
                                    System.Windows.MessageBox.Show(responseResult.SelectToken("Message").Value<JValue>().ToString());
                                }));
                            }));
                            // IsBusy is cleared now, and the queued check-in sets it true again
                            // until the status change returns.
                            IsBusy = false;
                        }
                        else if (IsQuickPay == "Y")
                        {
                            // Quick pay publishes EditAppoinmentQuickPayEvent with "Y" and closes
                            // the dialog.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                EventAggregator.GetEvent<EditAppoinmentQuickPayEvent>().Publish(IsQuickPay);
                                IsBusy = false;
                                addEditTeeBookingPopupView.Close();
                            }));
                        }
                        // With a null configuration, the dialog closes and the server message is
                        // shown.
                        if (bookingConfiguration == null)
                        {
                            LastCheckedInBookingId = 0;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                addEditTeeBookingPopupView.Close();
                                AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                            }));
                        }
                    });
                }
            }
            else
            {
                // An edit looks up whether the booking is virtual, and a virtual booking with any
                // history-priced player cannot be updated.
                bool isVirtual = CommonFunctions.IsBookingVirtual((long)(BookingId));
                if (isVirtual)
                {
                    if (PlayerList.Any(p => p.IsHistoryBooking))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            HandleResponseMessage("Repetition booking with old tee pricing plan cannot be updated.");
                        }));
                        IsBusy = false;
                        return;
                    }
                }

                // A request is sent when the configuration is null or the form is dirty. An
                // unchanged form with Checkin, QuickPay or SplitReserve acts on the stored
                // booking. Any other unchanged configuration only clears IsBusy.
                if (bookingConfiguration == null || isDirty)
                {
                    EditTeeBookingRequestBody teeBook = new EditTeeBookingRequestBody()
                    {
                        BookingTotal = getTotalAmount(),
                        Holes = NumOfHolesChecked,
                        Players = newBookPlayers.Count(),
                        TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                        ID = (long)BookingId,
                        CourseId = App.CourseId,
                        Notes = Notes,
                        BookingClerkName = Initials,
                        TeeBookingGroupMember = newBookPlayers,
                        IsVirtual = isVirtual,
                        IgnoreAvailability = IgnoreAvailability,
                        TeeBookingSlots = bookslots,
                        SendConfirmationText = TextConfirmation,
                    };

                    // An edit from the lottery sheet, or of a booking with a lottery request, is
                    // checked against the window, and the hole group is checked only when it was
                    // opened from the sheet. SelectedLotteryRequest supplies the ID, so it must be
                    // set.
                    if (OpenFromWhichView == "LotterySheetView" || SelectedLotteryRequest != null)
                    {
                        if (!IsLotteryTimeAllowed(OpenFromWhichView == "LotterySheetView"))
                            return;

                        teeBook.IsInLotteryWaitList = true;
                        teeBook.LotteryRequest = new LotteryRequest()
                        {
                            ID = SelectedLotteryRequest.ID,
                            CourseId = App.CourseId,
                            EarliestStartTime = SelectedLotteryEarliestStartingTime,
                            LatestStartTime = SelectedLotteryLatestStartingTime,
                            StartTime = StartTime,
                        };
                    }
                    // The same display-to-key mapping as for a new booking is applied before
                    // sending.
                    foreach (TeeBookingSlot slot in teeBook.TeeBookingSlots)
                    {
                        slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
                    }

                    if (newBookPlayers.Any(x => x.IsAnonymous == true && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for anonymous customer.");
                        }));
                    }
                    else if (newBookPlayers.Any(x => x.IsAnonymous == false && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for a customer.");
                        }));
                    }
                    else
                    {
                        IsBusy = true;
                        BusyContent = "Saving..";
                        POSDataAccess.EditTeeBookings(teeBook, (response) =>
                        {
                            // The whole reply is handled on the dispatcher, and IsBusy is cleared
                            // first whatever the outcome.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
                            {
                                IsBusy = false;
                                BusyContent = "";
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                    return;
                                }
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);
                                    var status = (long)responseResult.SelectToken("Status").Value<JValue>().Value;
                                    var message = responseResult.SelectToken("Message").Value<JValue>().ToString();
                                    // With a Record, the sheet reloads, the dialog closes and one
                                    // follow-up runs: reserve-only shows the message, split calls
                                    // SplitBooking, check-in and quick pay change the status
                                    // first, and EditSave updates the POS order. Without a Record,
                                    // any message is shown and the dialog stays open.
                                    var editedBooking = ((JToken)responseResult).Value<JObject>("Record");
                                    if (editedBooking != null)
                                    {
                                        var editedTeeBooking = ((JToken)editedBooking).Value<JObject>("TeeBooking");
                                        long bookingId = ((JToken)editedTeeBooking).Value<long>("ID");
                                        // Record.TeeBooking is turned into a TeeBooking by a JSON
                                        // round trip.
                                        TeeBooking editedSelectedTeeBookingToEdit = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(editedTeeBooking));
                                        LoadAfterPasteEvent?.Invoke(this, new LoadEventArgs());
                                        addEditTeeBookingPopupView.Close();
                                        if (IsReserveOnly == "Y")
                                        {
                                            if (OpenFromWhichView == "LotterySheetView")
                                            {
                                                LoadLotterySheetEvent?.Invoke(this, new POSApp.Views.LoadEventArgs());
                                            }
                                            AlertManager.ShowAlert(message, duration: 2000);
                                        }
                                        else if (ShouldSplit == "Y")
                                        {
                                            // The split reads the virtual flag and tee date of the
                                            // edited booking.
                                            bool isEditedBookingVirtual = CommonFunctions.IsBookingVirtual((long)bookingId);
                                            DateTime? bookingDate = new DateTime?(editedSelectedTeeBookingToEdit.TeeDate);
                                            SplitBooking(bookingId, isEditedBookingVirtual, bookingDate);
                                        }
                                        else
                                        {
                                            if (IsCheckinRequired == "Y")
                                            {
                                                // The status change runs first, and a null result
                                                // stops before the POS order step.
                                                reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(
                                                    editedSelectedTeeBookingToEdit,
                                                    TeeBookingStatus.CheckedIn,
                                                    (changedTeeBooking) =>
                                                    {
                                                        if (changedTeeBooking == null)
                                                        {
                                                            return;
                                                        }

                                                        reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(changedTeeBooking, true);
                                                    });
                                            }
                                            else if (IsQuickPay == "Y")
                                            {
                                                reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(editedSelectedTeeBookingToEdit, TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
                                                {
                                                    if (changedTeeBooking == null)
                                                    {
                                                        return;
                                                    }

                                                    reserveTeeViewModelObj.QuickCheckinTeeBooking(changedTeeBooking, true);
                                                });
                                            }

                                            else if (IsEditSave == "Y")
                                            {
                                                // Copies pricing plans from the player at the same
                                                // index, so the server must return the members in
                                                // the form's order and no more of them than
                                                // PlayerList holds.
                                                int count = -1;

                                                foreach (var bookingPlayer in editedSelectedTeeBookingToEdit.TeeBookingGroupMember)
                                                {
                                                    count++;
                                                    bookingPlayer.SelectedCustomerPricingPlans = PlayerList[count].SelectPricePlan;
                                                    bookingPlayer.CustomerPricingPlans = PlayerList[count].CustomerPricingPlans.ToList();
                                                }
                                                ApplicationData.Instance.OrderViewModel.UpdateTeeBookingIntoPosOrder(editedSelectedTeeBookingToEdit, EventAggregator);
                                            }




                                        }
                                        // Every edit that returns a Record ends by publishing
                                        // ViewModelCommunicationEvent with an empty string.
                                        EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                    }
                                    else if (!string.IsNullOrEmpty(message))
                                    {
                                        // Without a Record, a non-empty message is shown as a
                                        // short alert.
                                        AlertManager.ShowAlert(message, duration: 2000);
                                    }
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(alertUser: false);
                                }
                            }));
                        });
                    }
                }
                else if (IsCheckinRequired == "Y" && !isDirty)
                {
                    // An unchanged booking is checked in by TeeCheckInID, or by 0 when that is
                    // unset.
                    this.CheckinBooking(TeeCheckInID.GetValueOrDefault());
                }
                else if (IsQuickPay == "Y" && !isDirty)
                {
                    this.QuickPayBooking(TeeCheckInID.GetValueOrDefault());
                }
                else if (ShouldSplit == "Y" && !isDirty)
                {
                    // The split takes its tee date from GetBookingTeeDate for the stored booking.
                    this.SplitBooking((long)BookingId, isVirtual, CommonFunctions.GetBookingTeeDate((long)BookingId));
                }

                // In the edit branch, IsBusy is cleared once the request has been issued, and the
                // reply handler clears it again.
                IsBusy = false;
            }
            // Reached only by paths that did not return early.
            IsAddTeeBookingButtonEnabled = true;
        }

        /// <summary>
        /// Checks the booking in on the server, closes the dialog and puts the checked-in booking
        /// on the POS order.
        /// </summary>
        /// <summary>
        /// Lottery entries must start on the front implementation group, or on the first tee of the
        /// rotation when a schedule exists; the hole group is checked only when checkHoleGroup is set.
        /// The start time must lie within the lottery window, bounds included. For example, earliest
        /// "07:00" and latest "09:00" accept "07:00" and "09:00" but reject "09:10". A rejected
        /// booking shows the alert, clears IsBusy and returns false.
        /// </summary>
        private bool IsLotteryTimeAllowed(bool checkHoleGroup)
        {
            string lotteryHoleGroup = ApplicationData.Instance.Settings.FrontImplementation;
            if (TeeRotationSchedule != null)
            {
                // With a rotation schedule, the first tee's key is matched case-insensitively in
                // TeeSheetResource, and that key must exist or Value.ToString throws.
                lotteryHoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == TeeRotationSchedule.FirstTee.ToLower()).FirstOrDefault().Value.ToString();
            }
            // The hole group comparison is exact and case-sensitive.
            if (checkHoleGroup && SelectedTeeBookingHoleGroup != lotteryHoleGroup)
                return RejectLotteryBooking("Lottery can be processed only on " + lotteryHoleGroup + " hole group.");
            // All three times are parsed as time spans, so "7:00" and "07:00" compare as equal.
            if (TimeSpan.Parse(SelectedLotteryEarliestStartingTime) > TimeSpan.Parse(StartTime))
                return RejectLotteryBooking("Booking time cannot be before Earliest Start Time");
            if (TimeSpan.Parse(SelectedLotteryLatestStartingTime) < TimeSpan.Parse(StartTime))
                return RejectLotteryBooking("Booking time cannot be after Latest Start Time");
            return true;
        }

        /// <summary>
        /// Queues the alert and returns false at once, so callers can return its result directly.
        /// </summary>
        private bool RejectLotteryBooking(string message)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                RadWindow.Alert(message);
            }));
            IsBusy = false;
            return false;
        }

        /// <summary>
        /// Marks the booking checked in through the tee sheet model, then clears IsBusy and closes
        /// the popup window whatever the result. Only a non-null changed booking goes to the POS
        /// order, and a null argument does nothing.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(TeeBooking teeBookingData)
        {
            if (teeBookingData == null) return;
            IsBusy = true;
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(teeBookingData, POSApp.Notations.TeeBookingStatus.CheckedIn, changed =>
            {
                IsBusy = false;
                // ClosePopupWindow is virtual, so the twin popup closes its own window here.
                ClosePopupWindow();
                if (changed != null)
                {
                    reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(changed, true);
                }
            });
        }

        /// <summary>
        /// Checks in the unchanged booking of the given tee booking slot.
        /// </summary>
        protected void CheckinBooking(int teeCheckInId)
        {
            // A booking that GetTeeBooking cannot find arrives as null and is ignored.
            InitiateCheckinTeeBookingToPOSOrder(reserveTeeViewModelObj.GetTeeBooking(teeCheckInId));
        }

        /// <summary>
        /// Checks in the unchanged booking of the given tee booking slot and starts its quick payment.
        /// </summary>
        protected void QuickPayBooking(int teeCheckInId)
        {
            var teeBooking = reserveTeeViewModelObj.GetTeeBooking(teeCheckInId);
            // Follows the same order as check-in, but the changed booking goes to quick check-in.
            if (teeBooking == null) return;
            IsBusy = true;
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(teeBooking, POSApp.Notations.TeeBookingStatus.CheckedIn, changed =>
            {
                IsBusy = false;
                ClosePopupWindow();
                if (changed != null)
                {
                    reserveTeeViewModelObj.QuickCheckinTeeBooking(changed, true);
                }
            });
        }

        /// <summary>
        /// Splits each player of the booking into a booking of their own, closes the dialog and
        /// reloads the tee sheet.
        /// </summary>
        protected void SplitBooking(long bookingId, bool isVirtual, DateTime? teeDate)
        {
            // The pin-lock admin id is 0 when there is no pin-lock user or its Id is not a number.
            // Convert.ToInt64 gives 0 for a null current user Id and throws for non-numeric text.
            var split = new TeeBookingSplit
            {
                ID = bookingId,
                IsVirtual = isVirtual,
                TeeDate = teeDate,
                CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinLockUserId) ? pinLockUserId : 0,
                AdminUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                TerminalId = ApplicationData.Instance.CurrentTerminal?.Id
            };
            IsBusy = true;
            // A 401 logs out, and any other non-OK status goes to the error handler with the
            // response. Success closes the popup window and reloads the tee sheet.
            POSDataAccess.EditSplitTeeBookings(split, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, x);
                    return;
                }
                // The close and the reload run on the dispatcher, in that order.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ClosePopupWindow();
                    reserveTeeViewModelObj?.GetData(null, false);
                }));
            });
        }
    }
}

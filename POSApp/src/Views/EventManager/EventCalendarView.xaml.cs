/*
 * Drives the event calendar screen: a Telerik RadScheduleView that lists events of several
 * categories, opens an editor when an event is double-clicked, offers creation dialogs from a
 * right-click menu on an empty day, and exports the visible calendar as a PDF. Choosing a month in
 * the side calendar works out a range of whole Sunday-to-Saturday weeks and passes it to the view
 * model's LoadCalendarEventsByDate. A double-click reads the appointment's Type, fetches details
 * through POSDataAccess.EventDetails, and opens the editor window for that category.
 * RadContextMenu_Opening stores the clicked slot in selectedSlot, and the menu item handlers later
 * read it to pre-fill start and end dates. The AfterEdit and AfterAdd handlers reload a category
 * in the view model or close the dialog, then check that category's radio button. The PDF export
 * hides controls, renders the control to a bitmap, goes through a temporary PNG, and writes a
 * numbered file under Downloads.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using POSApp.ViewModels.EventManager;
using POSApp.Data.DataModels.EventManager;
using POSApp.Views.Settings;
using System.Net;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using System.Linq;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows;
using System.Windows.Threading;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using System.IO;

namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for EventCalendarView.xaml
    /// </summary>
    [Export]
    public partial class EventCalendarView : UserControl
    {
        /// <summary>
        /// One-shot lockout timer. Each accepted double-click creates a new one, and its tick is
        /// the only code besides Loaded that sets _canClick back to true.
        /// </summary>
        DispatcherTimer _clickTimer;
        /// <summary>
        /// These dialog references are overwritten each time a dialog of that kind opens. The
        /// AfterAdd/Close handlers below close whichever window the field holds at that moment.
        /// </summary>
        AddEditEventsWindow objAddEditEventsWindow;
        BanquetAddNewEventWindow objBanquetAddNewEventWindow;
        GolfOutingAddNewEventWindow objGolfOutingAddNewEventWindow;
        AddGolfLeague objGolfLeagueWindow;
        AddEventPopup addEventPopup;
        AddGolfOutingEventPopup addGolfOutingEventPopup;
        AddActivityOutingEventPopup addActivityOutingEventPopup;
        AddGolfLeague addgolfleague;
        AddActivityLeagueManager addActivityLeague;
        ActivityOutingAddNewEventWindow activityOutingAddNewEventWindow;
        /// <summary>
        /// Gate for the double-click handler. It is set false after each handled double-click and
        /// restored by the timer tick or by Loaded.
        /// </summary>
        private bool _canClick = true;

        /// <summary>
        /// Written by RadContextMenu_Opening and read by every *_Click creation handler. It holds
        /// the slot that was selected when the menu last opened, or null if no RadScheduleView was
        /// found.
        /// </summary>
        Slot selectedSlot = null;

        /// <summary>
        /// Handed to the popup view models and editor windows built below. It is not used by the
        /// view itself.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }


        public EventCalendarView()
        {
            InitializeComponent();
            Loaded += EventCalendarView_Loaded;
            // A view model is created here so DataContext is never empty. An import through the
            // viewModel property's setter replaces it.
            DataContext = new ViewModels.EventManager.EventCalendarViewModel();
        }

        private void EventCalendarView_Loaded(object sender, RoutedEventArgs e)
        {
            // Resetting on every load means a view that is loaded again while the 500 ms lockout
            // is running accepts double-clicks at once.
            _canClick = true;
            // Seeds the selected date and the PDF date range before the user changes month. The
            // stored end date is one day earlier than VisibleRange.End, the same adjustment the
            // month-change handler makes.
            viewModel.CurrentSelectedDate = radsched.CurrentDate;
            viewModel.startDateOfUI_for_PDF = radsched.VisibleRange.Start;
            viewModel.endDateOfUI_for_PDF = radsched.VisibleRange.End.AddDays(-1);
        }

        /// <summary>
        /// The setter writes straight into DataContext, so an instance assigned by MEF replaces the
        /// one the constructor made. The getter returns null if DataContext holds any other type.
        /// </summary>
        [Import]
        public EventCalendarViewModel viewModel
        {
            get { return DataContext as EventCalendarViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Runs once per accepted double-click: it stops the timer so it does not fire again, then
        /// re-enables clicks.
        /// </summary>
        private void OnClickTimerTick(object sender, EventArgs e)
        {
            _clickTimer.Stop();
            _canClick = true;
        }

        private void radsched_AppointmentCreated(object sender, AppointmentCreatedEventArgs e)
        {

        }

        //updates events list when user clicks within the calendar to view a different month
        private void PART_Calendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model's date and PDF range are synced from the scheduler before the load
            // range is worked out from the calendar's own SelectedDate.
            viewModel.CurrentSelectedDate = radsched.CurrentDate;
            viewModel.startDateOfUI_for_PDF = radsched.VisibleRange.Start;
            viewModel.endDateOfUI_for_PDF = radsched.VisibleRange.End.AddDays(-1);

            DateTime SelectedDate = Convert.ToDateTime((sender as RadCalendar).SelectedDate);
            DateTime StartDate;
            DateTime EndDate;


            // The last day of the month is found by moving to the 1st of the next month and
            // stepping back one day. This gives the right answer for 28-, 29-, 30- and 31-day
            // months alike.
            DateTime firstDateOfMonth = new DateTime(SelectedDate.Year, SelectedDate.Month, 1);
            DateTime lastDateOfMonth;
            // Reused below as a scratch value by both switches. It does not keep this initial
            // meaning.
            DateTime lastDateOfCurrMonth = new DateTime(SelectedDate.Year, SelectedDate.Month, 1);
            lastDateOfMonth = lastDateOfCurrMonth.AddMonths(1);
            lastDateOfMonth = lastDateOfMonth.AddDays(-1);

            // Both names come from ToString("dddd") in the current culture, and each switch
            // matches them against English day names.
            string DayOffirstDayOfMonth = firstDateOfMonth.ToString("dddd");
            string DayOflastDayOfMonth = lastDateOfMonth.ToString("dddd");
            int noOfDaysInMonth = DateTime.DaysInMonth(firstDateOfMonth.Year, firstDateOfMonth.Month);

            //if sunday
            switch (DayOffirstDayOfMonth)
            {
                // Every case builds the 1st of the selected month (the previous month's 1st plus
                // one month) and steps back to the Sunday before it: Monday goes back 1 day,
                // Tuesday 2, and so on up to Saturday 6. A month that starts on Sunday goes back a
                // full 7 days, so the range still opens with one complete week of the previous
                // month.
                case "Sunday":     //check for number of days in month
                    if (noOfDaysInMonth == 31)
                    {
                        // January builds the previous month as December of Year - 1, because Month
                        // - 1 would be 0 and the DateTime constructor rejects it. Both arms end on
                        // the 1st of the selected month.
                        if (firstDateOfMonth.Month == 1)
                        {

                            lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                            lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                            StartDate = lastDateOfCurrMonth.AddDays(-7);
                        }
                        else
                        {
                            lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                            lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                            StartDate = lastDateOfCurrMonth.AddDays(-7);
                        }
                    }
                    else
                    {
                        if (firstDateOfMonth.Month == 1)
                        {

                            lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                            lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                            StartDate = lastDateOfCurrMonth.AddDays(-7);
                        }
                        else
                        {
                            lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                            lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                            StartDate = lastDateOfCurrMonth.AddDays(-7);
                        }
                    }
                    break;
                //if monday
                case "Monday":
                    // Example: if the 1st is a Monday, the 1st minus 1 day is the Sunday just
                    // before it.
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-1);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-1);
                    }
                    break;
                //if tuesday
                case "Tuesday":
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-2);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-2);
                    }
                    break;
                case "Wednesday":
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-3);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-3);
                    }
                    break;
                case "Thursday":
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-4);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-4);
                    }
                    break;
                case "Friday":
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-5);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-5);
                    }
                    break;
                // Example: if the 1st is a Saturday, stepping back 6 days reaches the Sunday that
                // opens that week.
                case "Saturday":
                    if (firstDateOfMonth.Month == 1)
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year - 1, 12, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-6);
                    }
                    else
                    {
                        lastDateOfCurrMonth = new DateTime(firstDateOfMonth.Year, firstDateOfMonth.Month - 1, 1);
                        lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                        StartDate = lastDateOfCurrMonth.AddDays(-6);
                    }
                    break;
                // A day name that matches no case leaves StartDate at default(DateTime), which is
                // DateTime.MinValue.
                default:
                    StartDate = default(DateTime);
                    break; ;
            }

            // Each case adds an offset to the 1st of the next month so that EndDate lands on the
            // Saturday after the month's last day. A month ending on Saturday gets +6, which adds
            // a full trailing week. Example: a month ending on a Thursday has its next 1st on a
            // Friday, and +1 gives Saturday the 2nd.
            switch (DayOflastDayOfMonth)
            {
                case "Sunday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+5);
                    break;
                case "Monday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+4);
                    break;
                case "Tuesday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+3);
                    break;
                case "Wednesday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+2);
                    break;
                case "Thursday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+1);
                    break;
                case "Friday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+0);
                    break;
                case "Saturday":
                    lastDateOfCurrMonth = new DateTime(lastDateOfMonth.Year, lastDateOfMonth.Month, 1);
                    lastDateOfCurrMonth = lastDateOfCurrMonth.AddMonths(1);
                    EndDate = lastDateOfCurrMonth.AddDays(+6);
                    break;
                // As with StartDate, a day name that matches no case gives DateTime.MinValue here.
                default:
                    EndDate = default(DateTime);
                    break;
            }



            // When both day names match, the range covers whole Sunday-to-Saturday weeks. A 30-day
            // month starting on a Wednesday loads 3 + 30 + 2 = 35 days. A 28-day month starting on
            // a Sunday loads 7 + 28 + 7 = 42 days.
            viewModel.LoadCalendarEventsByDate(StartDate, EndDate);
        }

        /// <summary>
        /// Marking the routed event handled stops handlers further along the route from reacting to
        /// the scheduler's own appointment edit.
        /// </summary>
        private void radsched_AppointmentEdited(object sender, AppointmentEditedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opens the matching editor for the double-clicked appointment. Untyped events open at
        /// once from local data. Typed events are fetched first and then shown asynchronously. A
        /// 500 ms lockout afterwards keeps a repeated double-click from opening a second dialog.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_canClick)
            {
                // Only the second press of a double-click acts. Single presses, and double-clicks
                // while _canClick is false, are ignored.
                if (e.ClickCount == 2)
                {
                    // The timer starts before any dialog opens. Its tick, 500 ms later, stops it
                    // and sets _canClick true, which ends the lockout that begins at the end of
                    // this block.
                    _clickTimer = new DispatcherTimer();
                    _clickTimer.Interval = TimeSpan.FromMilliseconds(500);
                    _clickTimer.Tick += OnClickTimerTick;
                    _clickTimer.Start();

                    var objBanquetEvent = new BanquetEvent();
                    CustomCalendarEvent objevent = new CustomCalendarEvent();
                    // The clicked border's DataContext is the scheduler's AppointmentItemProxy.
                    // Its Appointment is cast to CustomCalendarEvent, which supplies EventId, Type
                    // and Title.
                    objevent = ((AppointmentItemProxy)((FrameworkElement)sender).DataContext).Appointment as CustomCalendarEvent;
                    // The ID is parked in a BanquetEvent only for the zero check below. The typed
                    // branches' callbacks later overwrite this same captured local with the
                    // fetched event.
                    objBanquetEvent.ID = objevent.EventId;

                    // Checks for null event id if not then show the edit dialog box with data
                    if (objBanquetEvent.ID != 0)
                    {
                        // A null Type opens the course editor straight from the appointment's ID
                        // and Title, with no server call. No AfterEdit handler is attached, so
                        // nothing in this view reloads after that edit.
                        if (objevent.Type == null)
                        {
                            var objCourseEvent = new CourseEvent();
                            objCourseEvent.ID = Convert.ToInt32(objBanquetEvent.ID);
                            objCourseEvent.Title = objevent.Title;
                            objAddEditEventsWindow = new AddEditEventsWindow(WindowMode.Edit, objCourseEvent);
                            objAddEditEventsWindow.Owner = Application.Current.MainWindow;
                            objAddEditEventsWindow.ShowDialog();
                            // ShowDialog blocks, but DispatcherTimer ticks still run in the modal
                            // loop, so the first lockout may already have ended. Restarting the
                            // timer here means the _canClick = false set below lasts until one
                            // more tick after the dialog closes.
                            _clickTimer.Start();
                        }
                        else if (objevent.Type == "Online")
                        {
                            CourseEvent objCourseEvent = new CourseEvent();

                            // Every typed branch calls EventDetails and builds its window in the
                            // callback. This handler therefore returns, and sets _canClick false,
                            // before the dialog appears. Only an HttpStatusCode.OK response has
                            // its Content deserialised.
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {

                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    // BeginInvoke moves window creation onto the UI thread's
                                    // dispatcher, whichever thread delivers the callback.
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        // Online events deserialise into OnlineEventResponseBody,
                                        // whose Record.Event is a CourseEvent. Every other type
                                        // uses BanquetEventResponseBody.
                                        OnlineEventResponseBody objResponse = JsonConvert.DeserializeObject<OnlineEventResponseBody>(xx.Content);
                                        objCourseEvent = objResponse.Record.Event;
                                        objAddEditEventsWindow = new AddEditEventsWindow(WindowMode.Edit, objCourseEvent);
                                        objAddEditEventsWindow.viewModel.AfterEdit += ViewModel_AfterEdit;
                                        objAddEditEventsWindow.Owner = Application.Current.MainWindow;
                                        objAddEditEventsWindow.ShowDialog();
                                        // Stop halts the timer without touching _canClick. Clicks
                                        // were re-enabled only if a tick fired while the dialog
                                        // was open; otherwise they wait for the next Loaded.
                                        _clickTimer.Stop();
                                    });
                                }
                                else
                                {
                                    // Online and Banquet report a non-OK status with this message
                                    // box. The golf and activity branches below do nothing on a
                                    // non-OK status.
                                    MessageBox.Show("Something went wrong");
                                }
                            });
                        }
                        else if (objevent.Type == "Banquet")
                        {
                            // The banquet editor gets the fetched BanquetEvent and the event
                            // aggregator. Saving reloads banquets through ViewModel_AfterEdit1.
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        BanquetEventResponseBody objResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                        objBanquetEvent = objResponse.Record.Event;
                                        objBanquetAddNewEventWindow = new BanquetAddNewEventWindow(objBanquetEvent, EventAggregator);
                                        objBanquetAddNewEventWindow.viewModel.AfterEdit += ViewModel_AfterEdit1;
                                        objBanquetAddNewEventWindow.Owner = Application.Current.MainWindow;
                                        objBanquetAddNewEventWindow.ShowDialog();
                                        _clickTimer.Stop();
                                    });
                                }
                                else
                                {
                                    MessageBox.Show("Something went wrong");
                                }
                            });
                        }
                        else if (objevent.Type == "GolfOuting")
                        {
                            // Golf outings reuse the BanquetEventResponseBody and BanquetEvent
                            // shapes but open their own window. Saving reloads outings through
                            // ViewModel_AfterEdit2.
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        BanquetEventResponseBody objResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                        objBanquetEvent = objResponse.Record.Event;
                                        objGolfOutingAddNewEventWindow = new GolfOutingAddNewEventWindow(objBanquetEvent, EventAggregator);
                                        objGolfOutingAddNewEventWindow.viewModel.AfterEdit += ViewModel_AfterEdit2;
                                        objGolfOutingAddNewEventWindow.Owner = Application.Current.MainWindow;
                                        objGolfOutingAddNewEventWindow.ShowDialog();
                                        _clickTimer.Stop();
                                    });
                                }
                            });
                        }
                        else if (objevent.Type == "GolfLeague")
                        {
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        BanquetEventResponseBody objResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                        objBanquetEvent = objResponse.Record.Event;
                                        objGolfLeagueWindow = new AddGolfLeague(objBanquetEvent, EventAggregator);
                                        // IsOtherTabsEnable is set true when an existing golf
                                        // league is opened. GolfLeagueEvent_Click, which creates a
                                        // new league, does not set it.
                                        objGolfLeagueWindow.viewModel.IsOtherTabsEnable = true;
                                        objGolfLeagueWindow.viewModel.AfterEdit += ViewModel_AfterEdit3;
                                        objGolfLeagueWindow.Owner = Application.Current.MainWindow;
                                        objGolfLeagueWindow.ShowDialog();
                                        // Start is used here and in both activity branches, so the
                                        // timer ticks again after the dialog closes and sets
                                        // _canClick true.
                                        _clickTimer.Start();
                                    });
                                }
                            });
                        }
                        else if (objevent.Type == "ActivityLeague")
                        {
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        BanquetEventResponseBody objResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                        objBanquetEvent = objResponse.Record.Event;
                                        addActivityLeague = new AddActivityLeagueManager(objBanquetEvent, EventAggregator);
                                        // An existing activity league opens with its other tabs
                                        // enabled. ActivityLeagueEvent_Click sets the same flag
                                        // false for a new league.
                                        addActivityLeague.viewModel.IsOtherTabsEnable = true;
                                        addActivityLeague.viewModel.AfterEdit += ViewModel_AfterEdit4;
                                        addActivityLeague.Owner = Application.Current.MainWindow;
                                        addActivityLeague.ShowDialog();
                                        _clickTimer.Start();
                                    });
                                }
                            });
                        }
                        else if (objevent.Type == "ActivityOuting")
                        {
                            POSDataAccess.EventDetails(objevent.EventId, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        BanquetEventResponseBody objResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                        objBanquetEvent = objResponse.Record.Event;
                                        activityOutingAddNewEventWindow = new ActivityOutingAddNewEventWindow(objBanquetEvent, EventAggregator);
                                        // The window's DataContext is set to its view model before
                                        // AfterEdit is wired and the dialog is shown.
                                        activityOutingAddNewEventWindow.DataContext = activityOutingAddNewEventWindow.viewModel;
                                        activityOutingAddNewEventWindow.viewModel.AfterEdit += ViewModel_AfterEdit5;
                                        activityOutingAddNewEventWindow.Owner = Application.Current.MainWindow;
                                        activityOutingAddNewEventWindow.ShowDialog();
                                        _clickTimer.Start();
                                    });
                                }
                            });
                        }
                    }
                    else
                    {
                        // A zero EventId opens nothing and only shows this message. The lockout
                        // below still applies until the timer ticks.
                        MessageBox.Show("Event Id is Null");
                    }
                    // Set after the branch, so it applies whether or not a dialog opened. Every
                    // path relies on the timer started above, or restarted in a branch, to set it
                    // back.
                    _canClick = false;
                }
            }
        }
        /// <summary>
        /// After an outing edit, reloads golf outings in the view model and checks the golf outing
        /// radio button.
        /// </summary>
        private void ViewModel_AfterEdit2(object? sender, EventArgs? e)
        {
            this.viewModel.OnPopulateGolfOuting();
            golfoutingradiobtn.IsChecked = true;
        }
        /// <summary>
        /// Used both after editing an existing golf league and by the new-league dialog from
        /// GolfLeagueEvent_Click.
        /// </summary>
        private void ViewModel_AfterEdit3(object? sender, EventArgs? e)
        {
            this.viewModel.OnPopulateGolfLeague();
            golfleagueradiobtn.IsChecked = true;
        }
        /// <summary>
        /// Shared by the edit path and ActivityLeagueEvent_Click, so both refresh activity leagues
        /// the same way.
        /// </summary>
        private void ViewModel_AfterEdit4(object sender, EventArgs e)
        {
            this.viewModel.OnPopulateActivityLeague();
            activityleagueradiobtn.IsChecked = true;
        }
        private void ViewModel_AfterEdit5(object sender, EventArgs e)
        {
            this.viewModel.OnPopulateActivityOuting();
            activityoutingradiobtn.IsChecked = true;
        }
        private void ViewModel_AfterEdit1(object? sender, EventArgs? e)
        {
            this.viewModel.OnPopulateBanquets();
            banquetradiobtn.IsChecked = true;
        }
        /// <summary>
        /// Unlike the other AfterEdit handlers, the online one calls no OnPopulate method. It only
        /// checks the online radio button.
        /// </summary>
        private void ViewModel_AfterEdit(object? sender, EventArgs? e)
        {
            onlineeventradiobtn.IsChecked = true;
        }

        /// <summary>
        /// Whatever the button's Tag holds is passed as the parameter to DeleteEventCommand. A
        /// sender that is not a RadButton does nothing.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as RadButton;
            if (button != null)
            {
                viewModel.DeleteEventCommand.Execute(button.Tag);
            }
        }

        /// <summary>
        /// Setting Handled is how each rejected case keeps the menu closed. The menu stays open
        /// only when the click landed on a Grid whose Parent is a RadTransitionControl, that is,
        /// empty calendar space rather than an appointment or highlight.
        /// </summary>
        private void RadContextMenu_Opening(object sender, RadRoutedEventArgs e)
        {
            // Clicks on a highlighted slot or an existing appointment get no menu. Appointments
            // are opened by double-click instead.
            if ((sender as RadContextMenu).GetClickedElement<Telerik.Windows.Controls.HighlightItem>() != null)
            {
                e.Handled = true;
                return;
            }
            else if ((sender as RadContextMenu).GetClickedElement<Telerik.Windows.Controls.AppointmentItem>() != null)
            {
                e.Handled = true;
                return;
            }
            else if((sender as RadContextMenu).GetClickedElement<System.Windows.Controls.Grid>() == null)
            {
                // With no Grid under the click, or a Grid with no Parent, there is nothing to
                // test, so the menu is suppressed.
                e.Handled = true;
                return;
            }
            else if((sender as RadContextMenu).GetClickedElement<System.Windows.Controls.Grid>().Parent == null)
            {
                e.Handled = true;
                return;
            }
            else
            {
                // The check is exact type equality, so a subclass of RadTransitionControl also
                // suppresses the menu. This branch does not return, so selectedSlot below is
                // refreshed even when the menu stays closed.
                if((sender as RadContextMenu).GetClickedElement<Grid>().Parent.GetType() != typeof(Telerik.Windows.Controls.RadTransitionControl))
                {
                    e.Handled = true;
                }
            }
            // The scheduler's SelectedSlot at the moment the menu opens is kept for the creation
            // handlers. If no RadScheduleView is found, rsv is null and selectedSlot becomes null.
            RadScheduleView rsv = (sender as RadContextMenu).GetClickedElement<RadScheduleView>();
            selectedSlot = rsv?.SelectedSlot;
            if (selectedSlot is not null)
            {
                System.TimeSpan duration = (rsv as RadScheduleView).SelectedSlot.Duration();
            }
        }

        /// <summary>
        /// Each creation handler reads the slot stored by RadContextMenu_Opening, so it depends on
        /// the menu having opened over a selected slot.
        /// </summary>
        private void OnlineEvent_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            objAddEditEventsWindow = new AddEditEventsWindow(WindowMode.Add, null);
            objAddEditEventsWindow.Owner = Application.Current.MainWindow;
            // The end is moved back a day. For a slot running from midnight of day D to midnight
            // of day D+1, the dialog gets start D and end D.
            objAddEditEventsWindow.viewModel.StartDate = slot.Start;
            objAddEditEventsWindow.viewModel.EndDate = slot.End.AddDays(-1);
            objAddEditEventsWindow.DataContext = objAddEditEventsWindow.viewModel;
            // The window is kept in objAddEditEventsWindow so that
            // AddEventPopupViewModel_AfterAdd1 can close it and check the online radio button once
            // the add completes.
            objAddEditEventsWindow.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd1;
            objAddEditEventsWindow.ShowDialog();
        }

        private void BanquetEvent_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            addEventPopup = new AddEventPopup();
            // The popup's view model is created and assigned before the dates, because the dates
            // are written into that view model instance.
            addEventPopup.viewModel = new ViewModels.EventManager.AddEventPopupViewModel(EventAggregator);
            addEventPopup.viewModel.EventStartDate = slot.Start;
            addEventPopup.viewModel.EventEndDate = slot.End.AddDays(-1);
            addEventPopup.DataContext = addEventPopup.viewModel;
            addEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd2;
            addEventPopup.Owner = Application.Current.MainWindow;
            addEventPopup.ShowDialog();
        }

        private void GolfOutingEvent_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            addGolfOutingEventPopup = new AddGolfOutingEventPopup();
            addGolfOutingEventPopup.viewModel = new ViewModels.EventManager.AddGolfOutingEventPopupViewModel(EventAggregator);
            addGolfOutingEventPopup.viewModel.EventStartDate = slot.Start;
            addGolfOutingEventPopup.viewModel.EventEndDate = slot.End.AddDays(-1);
            addGolfOutingEventPopup.DataContext = addGolfOutingEventPopup.viewModel;
            addGolfOutingEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd3;
            addGolfOutingEventPopup.Owner = Application.Current.MainWindow;
            addGolfOutingEventPopup.ShowDialog();
        }

        private void GolfLeagueEvent_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            // A null event means a new league. Only AfterEdit is wired, to ViewModel_AfterEdit3,
            // which reloads golf leagues but does not close this window.
            addgolfleague = new AddGolfLeague(null, EventAggregator);
            addgolfleague.viewModel.EventStartDate = slot.Start;
            addgolfleague.viewModel.EventEndDate = slot.End.AddDays(-1);
            addgolfleague.DataContext = addgolfleague.viewModel;
            addgolfleague.viewModel.AfterEdit += ViewModel_AfterEdit3;
            addgolfleague.Owner = Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }

        private void ActivityOutingEvent_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            addActivityOutingEventPopup = new AddActivityOutingEventPopup();
            addActivityOutingEventPopup.viewModel = new ViewModels.EventManager.AddActivityOutingEventPopupViewModel(EventAggregator);
            addActivityOutingEventPopup.viewModel.EventStartDate = slot.Start;
            addActivityOutingEventPopup.viewModel.EventEndDate = slot.End.AddDays(-1);
            addActivityOutingEventPopup.DataContext = addActivityOutingEventPopup.viewModel;
            // After an add, ActivityOutingAddEventPopupClose closes this popup through the
            // addActivityOutingEventPopup field and checks the activity outing radio button.
            addActivityOutingEventPopup.viewModel.AfterAdd += ActivityOutingAddEventPopupClose;
            addActivityOutingEventPopup.Owner = Application.Current.MainWindow;
            addActivityOutingEventPopup.ShowDialog();
        }
        private void ActivityLeagueEvent_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = selectedSlot;
            addActivityLeague = new AddActivityLeagueManager(null, EventAggregator);
            // A new league opens with its other tabs disabled. The double-click edit path sets
            // this flag true.
            addActivityLeague.viewModel.IsOtherTabsEnable = false;
            addActivityLeague.viewModel.EventStartDate = slot.Start;
            addActivityLeague.viewModel.EventEndDate = slot.End.AddDays(-1);
            addActivityLeague.DataContext = addActivityLeague.viewModel;
            addActivityLeague.viewModel.AfterEdit += ViewModel_AfterEdit4;
            addActivityLeague.Owner = Application.Current.MainWindow;
            addActivityLeague.ShowDialog();

        }

        /// <summary>
        /// Each AfterAdd/Close handler closes the window last stored in its field and then checks
        /// that category's radio button. The null check skips both steps when the field has never
        /// been assigned.
        /// </summary>
        public void AddEventPopupViewModel_AfterAdd1(object? sender, EventArgs? e)
        {
            if (objAddEditEventsWindow is not null)
            {
                objAddEditEventsWindow.Close();
                onlineeventradiobtn.IsChecked = true;
            }
        }
        public void AddEventPopupViewModel_AfterAdd2(object? sender, EventArgs? e)
        {
            if (addEventPopup is not null)
            {
                addEventPopup.Close();
                banquetradiobtn.IsChecked = true;
            }
        }
        public void AddEventPopupViewModel_AfterAdd3(object? sender, EventArgs? e)
        {
            if (addGolfOutingEventPopup is not null)
            {
                addGolfOutingEventPopup.Close();
                golfoutingradiobtn.IsChecked = true;
            }
        }
        /// <summary>
        /// Closes the window held in addgolfleague and checks the golf league radio button.
        /// </summary>
        public void AddEventPopupViewModel_AfterAdd4(object? sender, EventArgs? e)
        {
            if (addgolfleague is not null)
            {
                addgolfleague.Close();
                golfleagueradiobtn.IsChecked = true;
            }
        }

        public void ActivityOutingAddEventPopupClose(object? sender, EventArgs? e)
        {
            if (addActivityOutingEventPopup is not null)
            {
                addActivityOutingEventPopup.Close();
                activityoutingradiobtn.IsChecked = true;
            }
        }

        /// <summary>
        /// Closes the window held in addActivityLeague, whether it came from the add path or the
        /// edit path, and checks the activity league radio button.
        /// </summary>
        public void ActivityLeagueAddEventPopupClose(object? sender, EventArgs? e)
        {
            if (addActivityLeague is not null)
            {
                addActivityLeague.Close();
                activityleagueradiobtn.IsChecked = true;
            }
        }
        /// <summary>
        /// Hides the tab strip, the export buttons and the scheduler's scroll bars. It then
        /// captures the whole control synchronously, saves it as a PDF, and puts everything back in
        /// the same handler.
        /// </summary>
        private void PrintPdfButton_Click(object sender, RoutedEventArgs e)
        {
            // Hide the buttons in the view
            ExportView.Visibility = Visibility.Hidden;
            ExportPDF.Visibility = Visibility.Hidden;
            AllEventTabs.Visibility = Visibility.Hidden;

            // Hide the horizontal and vertical scroll bars
            var horizontalScrollBar = radsched.Template.FindName("PART_HorizontalScrollBar", radsched) as ScrollBar;
            // FindName returns null when the scheduler's template has no part with that name. Each
            // scroll bar is hidden only if found, and restored under the same check.
            if (horizontalScrollBar != null)
            {
                horizontalScrollBar.Visibility = Visibility.Hidden;
            }

            var verticalScrollBar = radsched.Template.FindName("PART_VerticalScrollBar", radsched) as ScrollBar;
            if (verticalScrollBar != null)
            {
                verticalScrollBar.Visibility = Visibility.Hidden;
            }


            // Capture the UserControl as an image
            RenderTargetBitmap bitmap = CaptureElement(this);

            // Convert the image to a PDF and save it
            SaveAsPdf(bitmap);

            // Show the buttons again and scroll bars
            AllEventTabs.Visibility = Visibility.Visible;
            // Restoring here also covers SaveAsPdf's early returns, which skip that method's own
            // restore. The scroll bars are restored only here.
            ExportView.Visibility = Visibility.Visible;
            ExportPDF.Visibility = Visibility.Visible;
            if (horizontalScrollBar != null)
            {
                horizontalScrollBar.Visibility = Visibility.Visible;
            }
            if (verticalScrollBar != null)
            {
                verticalScrollBar.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Renders any element to a 32-bit premultiplied bitmap sized to the bounds of its rendered
        /// content.
        /// </summary>
        private RenderTargetBitmap CaptureElement(UIElement element)
        {
            // GetDescendantBounds is the union of what the element and its descendants draw, in
            // the element's own coordinates. Content that is scrolled out of view is not part of
            // it.
            var bounds = VisualTreeHelper.GetDescendantBounds(element);
            // At 96 DPI, one pixel equals one device-independent unit. Fractional sizes are
            // truncated, so a width of 1200.6 becomes 1200 pixels.
            var renderTargetBitmap = new RenderTargetBitmap(
                (int)bounds.Width, (int)bounds.Height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);

            // Drawing through a VisualBrush into a rectangle at (0,0) puts the content at the
            // bitmap's origin, whatever the element's offset within its parent.
            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                var visualBrush = new VisualBrush(element);
                drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), bounds.Size));
            }

            // The DrawingVisual is rendered into the bitmap once. The caller receives the finished
            // bitmap.
            renderTargetBitmap.Render(drawingVisual);
            return renderTargetBitmap;
        }

        /// <summary>
        /// Converts the bitmap to a one-page PDF sized to the image, saves it under Downloads with
        /// the first unused numbered name, and tries to open it. The PNG goes through a temporary
        /// file because PdfSharp's XImage is loaded from a path here.
        /// </summary>
        private void SaveAsPdf(RenderTargetBitmap bitmap)
        {
            // The stream only holds the encoded PNG bytes. The using block disposes it on every
            // return path below.
            using (var stream = new MemoryStream())
            {
                // Step 1: Encode the RenderTargetBitmap and save it to a temporary file
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(stream);

                // The temp folder is built from the user profile path rather than
                // Path.GetTempPath. CreateDirectory does nothing if the folder already exists.
                var tempDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AppData", "Local", "Temp", "MyAppTemp");
                Directory.CreateDirectory(tempDirectory);  // Ensure the directory exists

                // The file name includes the local time down to milliseconds, so successive
                // exports write separate files.
                var timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");  // Generate timestamp to avoid conflicts
                string tempPngFile = Path.Combine(tempDirectory, $"tempImage_{timestamp}.png");

                File.WriteAllBytes(tempPngFile, stream.ToArray());

                // Retry logic to access the temporary file
                bool fileAccessed = false;
                int retryCount = 0;
                int maxRetries = 5;

                // Up to 5 load attempts, sleeping 100 ms after each IOException. The UI thread can
                // block for roughly half a second, and exceptions other than IOException leave the
                // method.
                while (retryCount < maxRetries && !fileAccessed)
                {
                    try
                    {
                        // Try to access the file and break the loop if successful
                        var xImage = PdfSharp.Drawing.XImage.FromFile(tempPngFile);
                        fileAccessed = true;
                    }
                    catch (IOException)
                    {
                        retryCount++;
                        System.Threading.Thread.Sleep(100);  // Delay before retrying
                    }
                }

                // After 5 failures the method stops with a message. No PDF is created, and
                // PrintPdfButton_Click restores the hidden controls.
                if (!fileAccessed)
                {
                    // If it fails after 5 attempts, show an error message
                    MessageBox.Show("Failed to access the temporary file after multiple attempts.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                try
                {
                    // Step 2: Create a new PDF document and add a page with landscape orientation
                    var pdfDoc = new PdfSharp.Pdf.PdfDocument();
                    var page = pdfDoc.AddPage();
                    page.Orientation = PdfSharp.PageOrientation.Landscape;  // Set the page orientation

                    // Step 3: Load the temporary PNG file as an XImage
                    var xImage = PdfSharp.Drawing.XImage.FromFile(tempPngFile);

                    // Set the page size to match the image size
                    page.Width = xImage.PixelWidth * 0.75;
                    // Both sides use pixels × 0.75, which is 72 points per inch over 96 pixels per
                    // inch, so the page matches the image's size at 96 DPI. Example: a 1600×900
                    // image gives a 1200×675-point page.
                    page.Height = xImage.PixelHeight * 0.75;

                    // Step 4: Draw the image on the page
                    using (var gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                    {
                        gfx.DrawImage(xImage, 0, 0, page.Width, page.Height);
                    }

                    // Step 5: Save the PDF file to the Downloads folder
                    int fileNumber = 1;
                    // Candidate names count up from EventsCalendar(1).pdf until one does not
                    // exist. If (1) and (2) are already in Downloads, the PDF is saved as
                    // EventsCalendar(3).pdf.
                    string baseFileName = "EventsCalendar";
                    string downloadFilePath;

                    do
                    {
                        downloadFilePath = GetDownloadFilePath($"{baseFileName}({fileNumber}).pdf");
                        fileNumber++;
                    } while (File.Exists(downloadFilePath));

                    // The whole PDF is written here. An IOException from this save is caught by
                    // the outer catch below.
                    pdfDoc.Save(downloadFilePath);

                    // Step 6: Open the saved PDF file
                    try
                    {
                        // UseShellExecute set to true makes the OS open the file in whichever
                        // program is associated with .pdf.
                        var processStartInfo = new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = downloadFilePath,
                            UseShellExecute = true
                        };
                        System.Diagnostics.Process.Start(processStartInfo);
                    }
                    catch (Exception ex)
                    {
                        // A failure to open the PDF is reported only as information. The method
                        // then goes on to restore the controls and confirm the download.
                        MessageBox.Show("PDF saved successfully, but it could not be opened automatically. " + ex.Message,
                                        "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (IOException ex)
                {
                    // On an IOException while building or saving the PDF, the method shows the
                    // error and returns. The finally block still deletes the temp PNG before the
                    // return completes; other exception types propagate after it runs.
                    MessageBox.Show("Error occurred while saving the PDF: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                finally
                {
                    // Step 7: Clean up by deleting the temporary file after use
                    try
                    {
                        // Deletion is best effort. An IOException, for example while the file is
                        // still in use, is ignored and the file is left behind.
                        File.Delete(tempPngFile);
                    }
                    catch (IOException)
                    {
                    }
                }

                // Show the buttons again
                AllEventTabs.Visibility = Visibility.Visible;
                // This restores only the tab strip and the export buttons. The caller restores
                // them again, along with the scroll bars.
                ExportView.Visibility = Visibility.Visible;
                ExportPDF.Visibility = Visibility.Visible;

                // Alert the user that the file has been saved
                MessageBox.Show("Download complete. The PDF has been saved.", "Download Complete", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Returns the file name joined to the Downloads folder under the user profile. The
        /// single-argument inner Path.Combine returns its input unchanged.
        /// </summary>
        private string GetDownloadFilePath(string fileName)
        {
            var desktopPath = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"));
            return Path.Combine(desktopPath, fileName);
        }

        /// <summary>
        /// GetTempFileName creates a uniquely named empty .tmp file. The PNG is written to the same
        /// name with a .png extension, and the caller receives that path and is responsible for
        /// deleting it.
        /// </summary>
        private string SaveBitmapAsTemporaryPng(RenderTargetBitmap bitmap)
        {
            // Use a more robust temporary file path
            string tempFilePath = Path.GetTempFileName();
            tempFilePath = Path.ChangeExtension(tempFilePath, ".png"); // Manually add .png extension

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (var fs = new FileStream(tempFilePath, FileMode.Create))
            {
                encoder.Save(fs);
            }

            return tempFilePath;
        }


        private void TodayButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the scheduler to the current date and time. The view model's date and range
            // are updated only by the Loaded and calendar selection handlers.
            radsched.CurrentDate = DateTime.Now;
        }
    }
}

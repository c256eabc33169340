/*
 * Scheduler view that shows venue bookings and opens dialogs to add, edit or cancel them. The
 * constructor creates a view model, which the MEF import may replace; once imports are satisfied,
 * the view subscribes to that view model's LoadComplete, which scrolls the day view to the current
 * time. Changing the visible range reloads bookings. Double clicks and context-menu items map the
 * slot's or appointment's resource to a venue resource Id. They then fill an
 * AddEditVenueCenterViewModel through the shared addEditVenueCenterViewModel field and show the
 * window modally. Bookings tied to an event instead fetch the event and open the window for its
 * type.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Models;
using POSApp.ViewModels;
using Telerik.Windows;
using Telerik.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels.EventManager;
using System.Net;
using Newtonsoft.Json;
using System.Windows;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using System.Windows.Controls;
using System.Windows.Media;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Windows.Threading;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    [Export]
    public partial class VenueCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Supplied by MEF and handed to every dialog window this view opens.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Shared between the Show and Init/Edit helpers: the Show method assigns it from the new
        /// window before the helper that fills it runs.
        /// </summary>
        public AddEditVenueCenterViewModel addEditVenueCenterViewModel;
        public AddEditVenueCenterWindow addEditVenueCenterWindow;
        public BanquetAddNewEventWindow objBanquetAddNewEventWindow;
        public GolfOutingAddNewEventWindow objGolfOutingAddNewEventWindow;
        public ActivityOutingAddNewEventWindow objActivityOutingAddNewEventWindow;
        public VenueCenterView()
        {
            InitializeComponent();
            // Registration happens on Loaded, and again each time a dialog is filled, so
            // ApplicationData always points at this instance.
            Loaded += SomeView_Loaded;
            viewModel = new VenueCenterViewModel();
        }

        private void SomeView_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationData.Instance.VenueCenterView = this;
        }

        /// <summary>
        /// The setter replaces DataContext, so an import after construction swaps out the view
        /// model made in the constructor.
        /// </summary>
        [Import]
        public VenueCenterViewModel viewModel
        {
            get { return DataContext as VenueCenterViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Week, month and timeline views all reload bookings for the exact visible start and end.
        /// The day view reloads through GetVenueCenterData only once the view model reports
        /// IsViewLoad.
        /// </summary>
        private void RadScheduleView1_VisibleRangeChanged(object sender, EventArgs e)
        {
            var radScheduleView = sender as RadScheduleView;
            if (radScheduleView.ActiveViewDefinition is WeekViewDefinition)
            {
                var fromDate = radScheduleView.VisibleRange.Start;
                var toDate = radScheduleView.VisibleRange.End;

                viewModel.GetVenueCenterDataBetweenTwoDates(fromDate, toDate);
            }
            else if (radScheduleView.ActiveViewDefinition is MonthViewDefinition)
            {
                var fromDate = radScheduleView.VisibleRange.Start;
                var toDate = radScheduleView.VisibleRange.End;

                viewModel.GetVenueCenterDataBetweenTwoDates(fromDate, toDate);
            }
            else if (radScheduleView.ActiveViewDefinition is TimelineViewDefinition)
            {
                var fromDate = radScheduleView.VisibleRange.Start;
                var toDate = radScheduleView.VisibleRange.End;

                viewModel.GetVenueCenterDataBetweenTwoDates(fromDate, toDate);
            }
            else if (radScheduleView.ActiveViewDefinition is DayViewDefinition)
            {
                if (viewModel.IsViewLoad)
                {
                    viewModel.GetVenueCenterData();
                }
            }
        }

        /// <summary>
        /// Cancelling the built-in appointment dialog leaves editing to the custom windows opened
        /// from the handlers below.
        /// </summary>
        private void ScheduleView1_ShowDialog(object sender, ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        #region RadContextMenu

        private void RadScheduleView1_AppointmentDeleted(object sender, AppointmentDeletedEventArgs e)
        {
            (DataContext as VenueCenterViewModel).CancelVenueCenterBooking(e.Appointment as VenueCenterAppt);
        }

        // Function to show HoleGroup Tee Booking Dialog.
        private void ShowAddTeeBookingDialog(VenueCenterViewModel venueCenterViewModel, RadScheduleView myRadSchedule, DateTime startTime, DateTime endTime, int holeGroup, string resourseTypeid)
        {
            // The window is owned by the main window so it stays on top of it, and ShowDialog
            // blocks until it is closed.
            var addEditVenueCenterWindow = new AddEditVenueCenterWindow(EventAggregator, venueCenterViewModel);
            addEditVenueCenterWindow.Owner = System.Windows.Application.Current.MainWindow;
            // This must be assigned before InitAddEditTeeBookingDialog, which writes through the
            // field.
            addEditVenueCenterViewModel = addEditVenueCenterWindow.DataContext as AddEditVenueCenterViewModel;

            InitAddEditTeeBookingDialog(venueCenterViewModel, startTime, endTime, holeGroup, addEditVenueCenterWindow,  resourseTypeid);
            addEditVenueCenterWindow.ShowDialog();
        }

        // Function to initially populates values in AddEditVenueCenter controls.
        private void InitAddEditTeeBookingDialog(VenueCenterViewModel venueCenterViewModel, DateTime startTime, DateTime endTime, int holeGroup, AddEditVenueCenterWindow addEditVenueCenterWindow,  string resourseTypeid)
        {
                //set values in popup or window
                addEditVenueCenterViewModel.IsEdit = false;
                // Times are written as 24-hour text, so a 2:30 PM slot becomes "14:30".
                addEditVenueCenterViewModel.StartTime = startTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                addEditVenueCenterViewModel.EndTime = endTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                addEditVenueCenterViewModel.SelectedFromDate = venueCenterViewModel.SelectedDate.Date;
                // A new booking starts and ends on the view model's selected day, whatever the
                // slot's own dates are.
                addEditVenueCenterViewModel.SelectedToDate = venueCenterViewModel.SelectedDate.Date;
                // Convert.ToInt64 parses the resource Id string built by the caller.
                addEditVenueCenterViewModel.ResourseTypeid = Convert.ToInt64(resourseTypeid);
                addEditVenueCenterWindow.DataContext = addEditVenueCenterViewModel;
                addEditVenueCenterViewModel.GenerateReservationResourceCommand.Execute(1); // generate holegroups

                ApplicationData.Instance.VenueCenterView = this;

        }

        /// <summary>
        /// A double click on an empty slot opens a new booking of the slot's venue.
        /// </summary>
        private void ScheduleView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Returns without a dialog when there is no view model or selected slot, or when an
            // appointment is selected, so double-clicking a booking never opens the add dialog.
            var myRadSchedule = sender as RadScheduleView;
            var venueCenterViewModel = myRadSchedule?.DataContext as VenueCenterViewModel;
            var slot = myRadSchedule?.SelectedSlot;
            if (venueCenterViewModel == null || slot == null || myRadSchedule.SelectedAppointment != null)
            {
                return;
            }
            // The slot's first Resource is matched by title against every venue resource across
            // all types, and the first matching Id is used.
            var resource = slot.Resources.OfType<Resource>().FirstOrDefault();
            string resourseTypeid = venueCenterViewModel.EventVenueResourcesAndTypesCollection.SelectMany(x => x.EventVenueResources).Where(y => y.Title == resource?.ResourceName).Select(y => y.Id).FirstOrDefault().ToString();
            ShowAddTeeBookingDialog(venueCenterViewModel, myRadSchedule, slot.Start, slot.End, 1, resourseTypeid);
            // Runs only after the modal dialog has closed, clearing the dirty flag it may have
            // set.
            EditAppointmentDialogViewModel.isDirty = false;
        }

        // Function to Handle click on RadContextMenu for appointment.
        private void MenuItem_Click(object sender, RadRoutedEventArgs e)
        {

            // Reuses the double-click path with the schedule view as sender; that handler never
            // reads its event args, so null is accepted.
            ScheduleView1_MouseDoubleClick(RadScheduleView1, null);
        }

        private void Checkin_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
        }

        private void Repeat_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
        }

        // Function used internally to find parent of given UI element.
        public T GetVisualParent<T>(object childObject) where T : Visual
        {
            // Walks up the visual tree until it reaches a T. It returns the object itself if it
            // already is one, and null if the walk reaches the root or the input is not a
            // DependencyObject.
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }

        // Function to handle click on RacContextMenu for time slot.
        private void Edit_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            var menuItem = sender as RadMenuItem;
            if (menuItem != null)
            {
                // The menu item's CommandParameter carries its RadContextMenu, whose UIElement is
                // the grid the menu opened on. Climbing from that grid finds the owning schedule
                // view.
                var v = menuItem.CommandParameter as RadContextMenu;
                if (v != null)
                {
                    var grid = v.UIElement as Grid;
                    RadScheduleView myRadSchedule = GetVisualParent<RadScheduleView>(grid);
                    var venueCenterViewModel = (myRadSchedule.DataContext as VenueCenterViewModel);
                    var attr = myRadSchedule.SelectedAppointment as VenueCenterAppt;
                    var resoursetypename = (attr.Resources.FirstOrDefault() as Resource);
                    // The first resource type whose list has a resource titled like the
                    // appointment's first resource is found, and that resource's Id is read from
                    // within that type.
                    var resourseid = (venueCenterViewModel.EventVenueResourcesAndTypesCollection.Where(x => x.EventVenueResources.Any(y => y.Title == resoursetypename?.ResourceName)).FirstOrDefault())?.EventVenueResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.Id).FirstOrDefault().ToString();
                  
                    // Plain bookings have no EventId and open the venue edit dialog. Bookings
                    // created by an event open that event's own window instead.
                    if (attr.EventId is null)
                    {
                        ShowEditVenueCenterDialog(myRadSchedule, venueCenterViewModel, 1, resourseid);
                        EditAppointmentDialogViewModel.isDirty = false;
                    }
                    else
                    {
                        ShowEditEventDialog(myRadSchedule);
                    }
                }
            }
        }

        // Function to show AddEditVenueCenter Dialog for UPDATE operation.
        private void ShowEditVenueCenterDialog(RadScheduleView myRadSchedule, VenueCenterViewModel venueCenterViewModel, int? holeGroup, string resourseid)
        {
            var addEditVenueCenterWindow = new AddEditVenueCenterWindow(EventAggregator, venueCenterViewModel);
            addEditVenueCenterWindow.Owner = System.Windows.Application.Current.MainWindow;

            // The appointment is read again from the schedule view's current selection, not passed
            // in by the caller.
            var attr = myRadSchedule.SelectedAppointment as VenueCenterAppt;

            EditTeeBookingSlot(attr, venueCenterViewModel, resourseid, addEditVenueCenterWindow);
            addEditVenueCenterWindow.ShowDialog();
        }

        private void ShowEditEventDialog(RadScheduleView MyRadScheduleView)
        {
            VenueCenterAppt attr = MyRadScheduleView.SelectedAppointment as VenueCenterAppt;

            if (attr != null)
            {
                // An EventId of 0 is treated like null and only shows a message.
                if (attr.EventId != null && attr.EventId != 0)
                {
                    // EventDetails reports back through the callback. A non-OK status shows a
                    // generic message, and nothing else happens.
                    POSDataAccess.EventDetails((Int64)attr.EventId,
                        (xx =>
                        {
                            HttpStatusCode a = HttpStatusCode.OK;
                            if (xx.StatusCode == a)
                            {
                                // The window work is queued on the UI dispatcher so windows are
                                // created on the UI thread, whichever thread runs the callback.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var EventManageResposne = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                                    if (EventManageResposne != null && EventManageResposne.Record != null)
                                    {
                                        var eventManageRecord = EventManageResposne.Record.Event;
                                        if (eventManageRecord != null)
                                        {

                                            // FenvoriaEventType chooses the window: "Banquet",
                                            // "GolfOuting" or "ActivityOuting". Any other value
                                            // opens nothing.
                                            if (eventManageRecord.FenvoriaEventType == "Banquet")
                                            {
                                                objBanquetAddNewEventWindow = new BanquetAddNewEventWindow(eventManageRecord, EventAggregator);
                                                objBanquetAddNewEventWindow.Owner = System.Windows.Application.Current.MainWindow;
                                                objBanquetAddNewEventWindow.ShowDialog();
                                            }
                                            else if (eventManageRecord.FenvoriaEventType == "GolfOuting")
                                            {
                                                objGolfOutingAddNewEventWindow = new GolfOutingAddNewEventWindow(eventManageRecord, EventAggregator);
                                                objGolfOutingAddNewEventWindow.Owner = System.Windows.Application.Current.MainWindow;
                                                objGolfOutingAddNewEventWindow.ShowDialog();
                                            }
                                            else if (eventManageRecord.FenvoriaEventType == "ActivityOuting")
                                            {
                                                objActivityOutingAddNewEventWindow = new ActivityOutingAddNewEventWindow(eventManageRecord, EventAggregator);
                                                objActivityOutingAddNewEventWindow.Owner = System.Windows.Application.Current.MainWindow;
                                                objActivityOutingAddNewEventWindow.ShowDialog();
                                            }
                                        }
                                    }
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        }));

                }
                else
                {
                    MessageBox.Show("Event Id is Null");
                }
            }
        }
        // Function to populate values in AddEditVenueCenter controls for Update operation.
        private void EditTeeBookingSlot(VenueCenterAppt editObj, VenueCenterViewModel venueCenterViewModel, string resourseid, AddEditVenueCenterWindow addEditVenueCenterWindow)
        {
            // Uses the view model the window already exposes, and fills it before the window is
            // shown.
            addEditVenueCenterViewModel = addEditVenueCenterWindow.viewModel;
            addEditVenueCenterViewModel.IsEdit = true;
            addEditVenueCenterViewModel.StartTime = editObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            addEditVenueCenterViewModel.EndTime = editObj.End.ToString("HH:mm", CultureInfo.InvariantCulture);
            // SelectedToDate comes from the appointment's end, so a booking that runs past
            // midnight keeps both days.
            addEditVenueCenterViewModel.SelectedDate = editObj.Start.Date;
            addEditVenueCenterViewModel.SelectedFromDate = editObj.Start.Date;
            addEditVenueCenterViewModel.SelectedToDate = editObj.End.Date;
            addEditVenueCenterViewModel.Notes = editObj.Notes;
            addEditVenueCenterViewModel.BookingId = editObj.ID;
            addEditVenueCenterViewModel.EventId = editObj.EventId;
            addEditVenueCenterViewModel.ResourseTypeid = Convert.ToInt64(resourseid);
            addEditVenueCenterWindow.DataContext = addEditVenueCenterViewModel;

            // Counts the stored VenueCenter records that share this booking's ID. For example,
            // three records with ID 12 pass 3 to GenerateReservationResourceAndType.
            var ff = ApplicationData.Instance.VenueCenter.Record.VenueCenter.Where(x => x.Id == editObj.ID).ToList();
            addEditVenueCenterViewModel.GenerateReservationResourceAndType(ff.Count); // generate holegroups

            ApplicationData.Instance.VenueCenterView = this;

        }

        // Function to Handle click on RadContextMenu for cancel.
        private void Cancel_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            // Nothing is cancelled unless the user answers Yes in this Windows Forms prompt.
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("Are you sure, you want to Cancel Booking ?", "Venue", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                var menuItem = sender as RadMenuItem;
                // The menu item's Tag holds the appointment the menu was opened for.
                var attr = (VenueCenterAppt)menuItem.Tag;
                (this.DataContext as VenueCenterViewModel).CancelVenueCenterBooking(attr);
            }
        }

        // Function to handle opening of RadContextMenu.
        // The menu is suppressed on appointments and highlighted slots,
        // and opens only when user clicks on empty space in VenueCenter Grid.
        private void RadContextMenu_Opening(object sender, RadRoutedEventArgs e)
        {
            var radContextMenu = sender as RadContextMenu;
            // Setting Handled stops the menu from opening, both for highlighted slots and for
            // existing appointments.
            if (radContextMenu.GetClickedElement<HighlightItem>() != null) // when click on HighlightItem.
            {
                e.Handled = true;
            }
            else if (radContextMenu.GetClickedElement<AppointmentItem>() != null) // when click on AppointmentItem.
            {
                e.Handled = true;
            }
            else
            {
                var grid = radContextMenu.GetClickedElement<Grid>();

                // Even on empty space, the menu opens only when the clicked Grid's direct parent
                // is a RadTransitionControl. A grid with no parent or any other parent is
                // suppressed.
                if ((grid == null) || (grid.Parent == null))
                {
                    e.Handled = true;
                }
                else if (grid.Parent.GetType() != typeof(RadTransitionControl))
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region IPartImportsSatisfiedNotification
        /// <summary>
        /// Runs after MEF has set the imports, so the handler attaches to the view model that
        /// DataContext holds at that point.
        /// </summary>
        public void OnImportsSatisfied()
        {
            (DataContext as VenueCenterViewModel).LoadComplete += ReserveTeeView_LoadComplete;
        }

        private void ReserveTeeView_LoadComplete()
        {
            // The reset is queued at Background priority, so it runs after higher-priority
            // dispatcher work such as layout. Wait blocks the caller until it has run.
            RadScheduleView1.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() =>
                {
                    IsFinished = false;
                })).Wait();
        }
        #endregion

        #region Scrolling
        private bool _IsFinished = false;
        /// <summary>
        /// Setting this to false is a one-shot trigger in the day view. It scrolls the time ruler,
        /// if due, and then sets the property back to true; the nested true assignment skips the
        /// block, so there is no further recursion.
        /// </summary>
        public bool IsFinished
        {
            get { return _IsFinished; }
            set
            {
                _IsFinished = value;
                if (!_IsFinished && RadScheduleView1 != null && RadScheduleView1.ActiveViewDefinition is DayViewDefinition)
                {
                    // Scrolling happens only when the shown day is today. At 09:15:30, for
                    // example, the ruler is brought to 09:15:30.
                    if (viewModel.SelectedDate.Date == DateTime.Today)
                    {
                        TimeSpan _DayTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        RadScheduleView1.ScrollTimeRuler(_DayTime,true);
                    }
                    IsFinished = true;
                }
            }
        }
        #endregion
    }
}

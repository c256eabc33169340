/*
 * Code-behind for a tee sheet with three schedule views (hole groups 1, 2 and 3), a rate map and a
 * distribution channel grid. The constructor sets up controls and the DataContext, and
 * OnImportsSatisfied then subscribes to the view model's load events. Context menu items carry
 * their booking or blocked slot in Tag, and handlers read that Tag and pass it to the view model
 * or to a dialog. Add to order, check-in, quick check-in, un-check-in and no-show actions go
 * through ExecuteWithPinIfRequired, which may ask for a PIN before running them. Edit, delete and
 * cancel do not go through it. IsFinished is the hook that scrolls the time rulers to the current
 * time once a load completes.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.ViewModels;
using POSApp.Data.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System.ComponentModel.Composition;
using Newtonsoft.Json;
using System.Net.Http;
using RestSharp;
using System.Net;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
using POSApp.Notations;
using System.IO;
using PusherClient;
using Rh.DateRange.Picker;
using POSApp.Data;
using Telerik.Windows.Controls.GridView;
using System.Windows.Shapes;
using Path = System.IO.Path;
using System.Windows.Markup;
using Color = System.Drawing.Color;
using System.Drawing;
using Point = System.Drawing.Point;
using MailMessage = System.Net.Mail.MailMessage;
using Image = System.Drawing.Image;
using Application = System.Windows.Application;
using Grid = System.Windows.Controls.Grid;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// MEF builds the view with its view model and event aggregator; event subscriptions wait
        /// for OnImportsSatisfied rather than being made here.
        /// </summary>
        [ImportingConstructor]
        public ReserveTeeView(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator)
        {
            // InitializeComponent runs first, so the named controls that the handlers use exist
            // before the DataContext is set and bindings resolve.
            InitializeComponent();
            viewModel = reserveTeeViewModel;
            EventAggregator = eventAggregator;
            // Setting the DataContext lets handlers cast DataContext back to ReserveTeeViewModel;
            // it is the same object held in viewModel.
            DataContext = viewModel;
        }

        /// <summary>
        /// The view draws the heat map and rate map and scrolls to the current time when its view
        /// model reports that data is loaded.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // MEF calls this after all imports are satisfied, so viewModel is set by the time
            // these handlers are attached.
            viewModel.LoadEvent += LoadData;
            viewModel.UpdateDataEvent += UpdateData;
            viewModel.LoadRateEvent += LoadRateData;
            viewModel.UpdateRateDataEvent += UpdateRateData;
            viewModel.HideUnhideRateMapEvent += HideUnhideRateMap;
            viewModel.LoadComplete += ReserveTeeView_LoadComplete;
            // Booking updates pushed through the PusherHandler singleton go straight to the view
            // model, not through this view.
            PusherHandler.Instance.TeeGroupBookingUpdateRecieved += viewModel.AddUpdateTeeGroupBooking;
        }

        /// <summary>
        /// Runs when the view model signals that loading is complete; it resets IsFinished to
        /// false, whose setter does the scrolling.
        /// </summary>
        private void ReserveTeeView_LoadComplete()
        {
            // Background priority queues the reset behind pending layout and render work on the
            // schedule view's dispatcher, so the time rulers can scroll over rows that are already
            // laid out.
            scheduleView.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { IsFinished = false; }));
        }

        private void AddToOrder_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is read inside the action, so nothing about the booking is looked at until
            // any required PIN has been accepted.
            ExecuteWithPinIfRequired(() =>
            {
                POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;

                // A virtual (repeating) appointment is refused if any of its members carries a
                // TeePricingPlanId; a null appointment skips this check and is passed on to the
                // view model unchanged.
                if (customAppointment != null && customAppointment.IsVirtual && customAppointment.MemBerList != null)
                {
                    if (customAppointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                    {
                        // The message is queued on the UI dispatcher, and the return below leaves
                        // the action before the view model is called, so no order line is created.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                        }));
                        return;
                    }
                }

                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).InitiateAddTeeBookingToPOSOrder(customAppointment);
            });
        }

        /// <summary>
        /// Same guard and PIN gate as adding to an order, but this starts a check-in and passes
        /// true as the view model's second argument.
        /// </summary>
        private void Checkin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;

                // Repeating bookings with members on a tee pricing plan are blocked from check-in,
                // exactly as in the add-to-order path.
                if (customAppointment != null && customAppointment.IsVirtual && customAppointment.MemBerList != null)
                {
                    if (customAppointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                        }));
                        return;
                    }
                }

                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).InitiateCheckinTeeBookingToPOSOrder(customAppointment, true);
            });
        }

        /// <summary>
        /// Un-checking in has no pricing-plan guard; any Tag value, including null, goes straight
        /// to the view model after the PIN gate.
        /// </summary>
        private void UnCheckin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;
                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).InitiateUnCheckinTeeBookingToPOSOrder(customAppointment);
            });
            
        }

        /// <summary>
        /// Quick check-in follows the same PIN gate and repeating-booking guard as the normal
        /// check-in, then calls the quick variant on the view model.
        /// </summary>
        private void QuickCheckin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;

                if (customAppointment != null && customAppointment.IsVirtual && customAppointment.MemBerList != null)
                {
                    if (customAppointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                        }));
                        return;
                    }
                }

                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).InitiateQuickCheckinTeeBookingToPOSOrder(customAppointment, true);
            });
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time until it reaches an element of type T. The
        /// start object is returned when it is itself a T. The result is null when the start is not
        /// a DependencyObject or when no ancestor matches.
        /// </summary>
        public T GetVisualParent<T>(object childObject) where T : System.Windows.Media.Visual
        {
            System.Windows.DependencyObject parentObject = childObject as System.Windows.DependencyObject;

            // For example, starting from a Grid inside a RadScheduleView with T set to
            // RadScheduleView, the loop climbs past the intermediate panels and stops at the
            // schedule view.
            while (parentObject != null && !(parentObject is T))
                parentObject = System.Windows.Media.VisualTreeHelper.GetParent(parentObject);

            return parentObject as T;
        }

        /// <summary>
        /// Finds the schedule view that owns the right-clicked cell and takes its view model. It
        /// creates the booking dialog view model that lstBox_KeyEnterBack later uses, then opens
        /// the edit dialog for that schedule's selected appointment.
        /// </summary>
        private void Edit_MenuItem_Click(object sender, RoutedEventArgs e)
        {

            RadMenuItem item = sender as RadMenuItem;
            if (item != null)
            {
                // The menu item's CommandParameter is expected to be its own RadContextMenu; any
                // other value makes this handler do nothing.
                RadContextMenu menu = item.CommandParameter as RadContextMenu;
                if (menu != null)
                {
                    Grid grid = menu.UIElement as Grid;
                    object ob = grid.DataContext;
                    // The schedule view is found from the clicked element rather than from a
                    // field, so the handler works for the front, back and middle schedules alike.
                    RadScheduleView sv = GetVisualParent<RadScheduleView>(grid); //ScheduleView
                    POSApp.ViewModels.ReserveTeeViewModel vm = sv.DataContext as POSApp.ViewModels.ReserveTeeViewModel;
                    // This is the only place editAppointmentDialogVm is assigned; until an Edit
                    // click has happened, the Enter handler on the player list does nothing.
                    editAppointmentDialogVm = new EditAppointmentDialogViewModel(vm.RegionManager, vm.ServiceLocator, vm.EventAggregator, vm);
                    POSApp.ViewModels.customAppt appointment = item.Tag as POSApp.ViewModels.customAppt;
                    // A null Tag passes null on as the hole group text; the mapping from text to
                    // number is left to GetHoleGroupBasedOnString.
                    int holeGroup = GetHoleGroupBasedOnString(appointment?.HoleGroup.ToLower());
                    // The dialog edits scheduleView.SelectedAppointment, not the Tag, so the
                    // right-click must have selected the same appointment.
                    ShowEditTeeBookingDialog(sv, vm, holeGroup);
                    // The dialog is modal, so the dirty flag is reset only after it has closed.
                    EditAppointmentDialogViewModel.isDirty = false;
                }
            }
        }

        private void Delete_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs a Yes in this confirmation box but no PIN; any other answer leaves
            // the booking untouched.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to Delete Booking ?", "Order", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;
                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).DeleteTeeBooking(customAppointment);
            }
        }

        private void Cart_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Cancelling the schedule view's built-in appointment dialog leaves editing to this view's
        /// own booking dialogs, opened by double click, Enter or the menu.
        /// </summary>
        private void scheduleView_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same suppression of the built-in appointment dialog for the back schedule view.
        /// </summary>
        private void scheduleView1_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same suppression of the built-in appointment dialog for the middle schedule view.
        /// </summary>
        private void scheduleView2_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Moves by the difference between the two day-of-week values, with Sunday as 0 and
        /// Saturday as 6. A Wednesday date asked for Saturday moves by 6 - 3 = 3 days. Saturday
        /// itself moves by 0. A target earlier in the week than dt gives a negative shift.
        /// </summary>
        private DateTime GetSaturday(DateTime dt, DayOfWeek day)
        {
            return dt.AddDays(day - dt.DayOfWeek);
        }

        private void ButtonCurrentDate_Click(object sender, RoutedEventArgs e)
        {
            // Setting SelectedDate on the view model is what drives the reload for the new day.
            viewModel.SelectedDate = DateTime.Today;
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // The date is set before GetRateMap, so the rate map is rebuilt for the new day rather
            // than the one just left.
            DateTime dayOfWeek = viewModel.SelectedDate;
            DateTime nextdayOfWeek = dayOfWeek.AddDays(-1);
            viewModel.SelectedDate = nextdayOfWeek;
            viewModel.GetRateMap(); // will recalculate the rate which was showing previous date's rate in case of next or previous date update
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            DateTime dayOfWeek = viewModel.SelectedDate;
            DateTime nextdayOfWeek = dayOfWeek.AddDays(1);
            viewModel.SelectedDate = nextdayOfWeek;
            viewModel.GetRateMap();  // will recalculate the rate which was showing next date's rate in case of next or previous date update
        }


        /// <summary>
        /// Gives the Saturday of the current Sunday-to-Saturday week, which is today when today is
        /// Saturday.
        /// </summary>
        private void ButtonSaturday_Click(object sender, RoutedEventArgs e)
        {
            DateTime dater = GetSaturday(DateTime.Today, System.DayOfWeek.Saturday);
            viewModel.SelectedDate = dater;
        }

        private void ButtonSunday_Click(object sender, RoutedEventArgs e)
        {
            // DayOfWeek casts to 0 for Sunday through 6 for Saturday.
            DayOfWeek dayOfWeek = DateTime.Now.DayOfWeek;
            int day = (int)dayOfWeek;

            // On any day but Sunday, adding 7 - day reaches the coming Sunday; a Thursday (4) adds
            // 3 days. Date drops the time of day.
            if (day != 0)
            {
                DateTime nextdayOfWeek = DateTime.Now.AddDays(7 - day);
                DateTime newDate = nextdayOfWeek.Date;
                viewModel.SelectedDate = newDate;
            }
            else
            {
                // On a Sunday the target is today itself, not the following week.
                viewModel.SelectedDate = DateTime.Today;
            }
        }

        private void ButtonTomorrow_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other shortcut buttons, this keeps the current time of day on the
            // selected date, because DateTime.Now is used without taking its Date.
            DateTime newDate = DateTime.Now.AddDays(1);
            viewModel.SelectedDate = newDate;
        }

        /// <summary>
        /// Shows the cancel confirmation window modally, then copies its choices onto the view
        /// model. That copy happens before CancelTeeBookingToPOSOrder runs, so the cancellation
        /// sees whether to send an email and whether to record no-show revenue.
        /// </summary>
        private void Cancel_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;
            POSApp.DialogWindows.CancelBookingCOnfirmationPopUpWindow cancelBookingWindow = new CancelBookingCOnfirmationPopUpWindow();
            // The no-show revenue option is offered only for bookings whose payment status is
            // DEPOSITRECEIVED; for any other status the checkbox is hidden.
            if (customAppointment.PaymentStatus != TeeBookingPaymentStatus.DEPOSITRECEIVED)
            {
                cancelBookingWindow.CheckBoxNoShowRevenue.Visibility = Visibility.Collapsed;
            }
            cancelBookingWindow.ShowDialog();
            // Only a Yes result cancels; closing the window or answering No leaves the view
            // model's email and no-show settings as they were.
            if(cancelBookingWindow.viewModel.CancelMessgeBoxResult == MessageBoxResult.Yes)
            {
                //Adding parameters in viewMOdel
                viewModel.ShouldSendCancellationEmail = cancelBookingWindow.ShouldSendCancellationEmail;
                viewModel.NoShowRevenue = cancelBookingWindow.NoShoeRevenue;
                ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).CancelTeeBookingToPOSOrder(customAppointment);      
            }            
        }

        /// <summary>
        /// Asks for confirmation, then passes the PIN gate, then sends a no-show revenue request
        /// for the single booking in the menu's Tag, timestamped with the local time at the click.
        /// </summary>
        private void NoShowRevenue_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("Are you sure, you want to generate no show revenue?", "No-Show Confirmation", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ExecuteWithPinIfRequired(() =>
				{
					try
					{
						POSApp.ViewModels.customAppt customAppointment = (POSApp.ViewModels.customAppt)((RadMenuItem)sender).Tag;
						DateTime currentDateTime = DateTime.Now;
						long? userId = null;
						// The PIN lock user's Id is a string; "42" becomes 42, while a missing
						// user or a non-numeric Id sends a null user.
						if(ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long parsedValue))
						{
							userId = parsedValue;
						}
						long? terminalId = (long)ApplicationData.Instance.CurrentTerminal.Id;
						// The request carries the selected course, the booking id, the user and
						// the current terminal's id; its result arrives in the callback.
						POSDataAccess.NoShowRevenueOrder(currentDateTime, ApplicationData.Instance.SelectedCourse.ID, customAppointment.TeeBookingId, userId, terminalId, xx =>
						{
							// Only a 200 response is read and shown as an alert on the UI thread;
							// other status codes produce no message here.
							if (xx.StatusCode == HttpStatusCode.OK)
							{
								var LocalTeeSheetDataRootDTO = JsonConvert.DeserializeObject<TeeSheetNotesDateResponseBody>(xx.Content);
								Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									POSApp.Common.AlertManager.ShowAlert(LocalTeeSheetDataRootDTO.Message);
								}));
							}
						});
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				});  
            }
        }

        /// <summary>
        /// Same confirmation and PIN gate, but the view model applies no-show handling to the day's
        /// bookings in one call instead of one Tag booking.
        /// </summary>
        private void NoShowRevenueAll_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("Are you sure, you want to generate no show revenue?", "No-Show Confirmation", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ExecuteWithPinIfRequired(() =>
                {
                    ((POSApp.ViewModels.ReserveTeeViewModel)this.DataContext).NoShowAllTeeBookings();
                 });
            }
        }

        /// <summary>
        /// Setting this to false triggers the scroll to the current time; the setter then sets it
        /// back to true itself. Other code therefore sees false only while the schedule is not in
        /// day view.
        /// </summary>
        public bool IsFinished
        {
            get { return _IsFinished; }
            set
            {
                _IsFinished = value;
                if (!_IsFinished)
                {
                    // Nothing happens outside day view, and the flag then stays false until the
                    // next assignment.
                    if (scheduleView != null && scheduleView.ActiveViewDefinition is DayViewDefinition)
                    {
                        // Only today's sheet scrolls. For example, a load finishing at 14:05:30
                        // moves all three schedule views' time rulers to 14:05:30.
                        if (dt.SelectedDate?.Date == DateTime.Today)
                        {
                            var time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                            this.scheduleView.ScrollTimeRuler(time, true);
                            this.ScheduleView1.ScrollTimeRuler(time, true);
                            this.ScheduleView2.ScrollTimeRuler(time, true);
                        }
                        // The recursive assignment stores true and does no more work, because the
                        // scroll branch runs only on false.
                        IsFinished = true;
                    }
                }
            }
        }

        /// <summary>
        /// Routes an "Add Booking" click to the double-click handler of the schedule view named in
        /// the item's Tag. That handler edits an existing selected booking or adds one on the
        /// selected slot.
        /// </summary>
        private void MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // The header text and the Tag strings must match the XAML exactly; a renamed header or
            // Tag makes the click do nothing except reset the dirty flag.
            if ((sender as RadMenuItem).Header.ToString() == "Add Booking")
            {
                if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView")
                {
                    // The event args are null, which is fine because OpenBookingOnSchedule does
                    // not read them.
                    scheduleView_MouseDoubleClick(scheduleView, null);
                }
                else if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView1")
                {
                    ScheduleView1_MouseDoubleClick(ScheduleView1, null);
                }
                else if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView2")
                {
                    ScheduleView2_MouseDoubleClick(ScheduleView2, null);
                }
            }
            EditAppointmentDialogViewModel.isDirty = false;
        }

        /// <summary>
        /// Decides whether the empty-slot menu opens and which items it shows. Marking the event
        /// handled keeps the menu closed. Items are found by header text, so a changed header in
        /// XAML leaves that item's visibility untouched.
        /// </summary>
        private void RadContextMenu_Opening(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {

            RadContextMenu menu = sender as RadContextMenu;

            // Right-clicks on highlights or on appointments do not open this slot menu.
            if (menu.GetClickedElement<HighlightItem>() != null)
            {
                e.Handled = true;
                return;
            }

            if (menu.GetClickedElement<AppointmentItem>() != null)
            {
                e.Handled = true;
                return;
            }

            // Only clicks on a Grid that has a parent can open the menu.
            var grid = menu.GetClickedElement<Grid>();
            if (grid == null || grid.Parent == null)
            {
                e.Handled = true;
                return;
            }
            // A Grid whose parent is not a RadTransitionControl marks the event handled but does
            // not return, so the visibility updates below still run.
            if (!(grid.Parent.GetType() == typeof(Telerik.Windows.Controls.RadTransitionControl)))
            {
                e.Handled = true;
            }


            // Without a loaded interval on the view model there is nothing to book, so the menu
            // stays closed.
            if (viewModel != null && viewModel.Interval == null)
            {
                e.Handled = true;
                return;
            }

            // With a selected slot, the slot actions are shown. Add Booking appears only when the
            // selection spans exactly one interval: with a 10-minute TimeInterval, one 10-minute
            // slot shows it, while a 20-minute drag across two slots hides it but keeps Block Slot
            // and the others.
            if (menu.GetClickedElement<Telerik.Windows.Controls.RadScheduleView>()?.SelectedSlot != null)
            {
                var duration = menu.GetClickedElement<Telerik.Windows.Controls.RadScheduleView>()?.SelectedSlot.Duration();
                if (duration.HasValue)
                {
                    var addBooking = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Booking");
                    if (addBooking != null)
                    {
                        addBooking.Visibility = duration.Value == viewModel.TimeInterval ? Visibility.Visible : Visibility.Collapsed;
                    }

                    var blockSlot = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Block Slot");
                    if (blockSlot != null)
                    {
                        blockSlot.Visibility = Visibility.Visible;
                    }

                    var addInstructions = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Instructions");
                    if (addInstructions != null)
                    {
                        addInstructions.Visibility = Visibility.Visible;
                    }



                    var addGroupReservation = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Group Reservation");
                    if (addGroupReservation != null)
                    {
                        addGroupReservation.Visibility = Visibility.Visible;
                    }

                    var addGolfOutingEvent = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Golf Outing Event");
                    if (addGolfOutingEvent != null)
                    {
                        addGolfOutingEvent.Visibility = Visibility.Visible;
                    }

                    var addGolfLeagueEvent = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Golf League Event");
                    if (addGolfLeagueEvent != null)
                    {
                        addGolfLeagueEvent.Visibility = Visibility.Visible;
                    }

                    var paste = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Paste");
                    if (paste != null)
                    {
                        paste.Visibility = Visibility.Visible;
                    }
                }

            }
            else if (ViewMode == POSApp.Common.ViewMode.Normal)
            {
                var addBooking = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Booking");
                if (addBooking != null)
                {
                    addBooking.Visibility = Visibility.Collapsed;
                }

                var blockSlot = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Block Slot");
                if (blockSlot != null)
                {
                    blockSlot.Visibility = Visibility.Collapsed;
                }

                var addInstructions = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Instructions");
                if (addInstructions != null)
                {
                    addInstructions.Visibility = Visibility.Collapsed;
                }

                var addGroupReservation = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Group Reservation");
                if (addGroupReservation != null)
                {
                    addGroupReservation.Visibility = Visibility.Collapsed;
                }

                var addGolfOutingEvent = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Golf Outing Event");
                if (addGolfOutingEvent != null)
                {
                    addGolfOutingEvent.Visibility = Visibility.Collapsed;
                }
                var addGolfLeagueEvent = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add Golf League Event");
                if (addGolfLeagueEvent != null)
                {
                    addGolfLeagueEvent.Visibility = Visibility.Collapsed;
                }

                var paste = menu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Paste");
                if (paste != null)
                {
                    paste.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The view model flag is cleared before the block dialog closes, so the view model no
        /// longer treats the block dialog as open.
        /// </summary>
        private void blockBookingClose_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsBlockTeeSlotOpen = false;
            blockDialog.Close();
        }


        /// <summary>
        /// Picks the editor by the slot's Type from the menu Tag. Golf outings and golf leagues
        /// both open through EditGolfOuting with league check-in mode off. Any other Type does
        /// nothing.
        /// </summary>
        private void EditBlockedSlot_MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            POSApp.Models.TeeBlockSlot slot = ((System.Windows.Controls.MenuItem)sender).Tag as Models.TeeBlockSlot;

            if (slot.Type == Models.TeeBlockSlotType.BlockedSlot)
            {
                EditTeeBlockedSlot(slot);
            }
            else if (slot.Type == Models.TeeBlockSlotType.GolfOuting)
            {
                IsGolfLeagueChekinMode = false;
                EditGolfOuting((long)slot.EventId);
            }
            else if (slot.Type == Models.TeeBlockSlotType.GolfLeague)
            {
                IsGolfLeagueChekinMode = false;
                EditGolfOuting((long)slot.EventId);
            }
        }

        /// <summary>
        /// A golf league slot opens through EditGolfOuting in league check-in mode, for its
        /// schedule.
        /// </summary>
        private void CheckinGolfLeague_MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            POSApp.Models.TeeBlockSlot slot = ((System.Windows.Controls.MenuItem)sender).Tag as Models.TeeBlockSlot;

            // The check-in mode flag is set before EditGolfOuting runs, and the schedule id is
            // passed so the specific league date is opened; other slot types are ignored.
            if (slot.Type == Models.TeeBlockSlotType.GolfLeague)
            {
                IsGolfLeagueChekinMode = true;
                EditGolfOuting((long)slot.EventId, slot.EventScheduleId);
            }
        }

        /// <summary>
        /// Opens the repeat window for the blocked slot in the menu Tag, owned by the main window,
        /// with a fresh RepeatBlockViewModel built from that slot.
        /// </summary>
        private void RepeatBlockedSlot_MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            POSApp.Models.TeeBlockSlot slot = ((System.Windows.Controls.MenuItem)sender).Tag as Models.TeeBlockSlot;
            
            POSApp.DialogWindows.RepeatBlockedSlotWindow repeatBlockedSlot = new POSApp.DialogWindows.RepeatBlockedSlotWindow();
            repeatBlockedSlot.Owner = Application.Current.MainWindow;

            POSApp.ViewModels.RepeatBlockViewModel vm = new POSApp.ViewModels.RepeatBlockViewModel(slot);
            
            repeatBlockedSlot.DataContext = vm;
            
            // on save repetition ensures the window to close and date selection to get updated. 
            vm.AfterDone += (s, events) =>
            {
                repeatBlockedSlot.Close();
                // The reload is queued on the dispatcher instead of called inline, so it runs
                // after the AfterDone handler and the window close have finished.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    viewModel.GetData(null, false);
                }));
            };

            // ShowDialog blocks until the window closes, whether through AfterDone or by the user.
            repeatBlockedSlot.ShowDialog();
        }

        #region Booking dialogs and schedule handlers

        /// <summary>
        /// Each of these dialog fields holds the most recently opened instance; a new click
        /// replaces it with a new window.
        /// </summary>
        private POSApp.DialogWindows.SpecialEvent.AddGolfLeague addgolfleague;
        private POSApp.DialogWindows.SpecialEvent.AddGolfOutingEventPopup addGolfOutingEventPopup;
        private POSApp.DialogWindows.SpecialEvent.GolfOutingAddNewEventWindow golfOutingAddNewEventWindow;
        private GolfLeagueCheckinPopup chekinpopup;
        /// <summary>
        /// Starts as true so the scroll in the IsFinished setter runs only when a load completion
        /// sets it to false.
        /// </summary>
        private bool _IsFinished = true;

        /// <summary>
        /// Runs the action at once, or, when the terminal requires a PIN to add, edit or pay, after
        /// a valid PIN has been entered; the PIN's user becomes the current PIN lock user.
        /// </summary>
        internal static void ExecuteWithPinIfRequired(Action action)
        {
            // A missing terminal, or a terminal whose flag is false or null, runs the action at
            // once without a prompt.
            if (ApplicationData.Instance.CurrentTerminal?.RequiresPinOnAddEditPay != true)
            {
                action();
                return;
            }
            var pinPopup = new AdminUserPinPopup();
            pinPopup.Owner = Application.Current.MainWindow;
            // The login button is disabled while the PIN check is in flight, so repeated clicks
            // cannot send overlapping requests.
            pinPopup.Login.Click += (s, args) =>
            {
                pinPopup.Login.IsEnabled = false;
                POSDataAccess.GetUniqueIdentificationPin2(ApplicationData.Instance.SelectedCourse.Club.ClubId, pinPopup.Pin, response =>
                {
                    // The response is handled on the UI thread, so the popup, the message box and
                    // the action itself all run there.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var apiResponse = JsonConvert.DeserializeObject<UniquePinModel2>(response.Content);
                        // A PIN counts only when the status is 1, the record says it is valid and
                        // a user is attached; a response that fails to deserialize falls to the
                        // failure branch.
                        if (apiResponse != null && apiResponse.Status == 1 && apiResponse.record.Valid && apiResponse.record.User != null)
                        {
                            ApplicationData.Instance.CurrentPinLockUser = apiResponse.record.User;
                            pinPopup.Close();
                            // The popup is closed before the action runs, so any dialog the action
                            // opens is not stacked over the PIN window.
                            action();
                        }
                        else
                        {
                            // On failure the button is re-enabled, the server's message is shown
                            // (or "Invalid PIN" when there is none), and the entered PIN is
                            // cleared for another try.
                            pinPopup.Login.IsEnabled = true;
                            MessageBox.Show(apiResponse?.Message ?? "Invalid PIN", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            pinPopup.ClearBtn_Click(null, null);
                        }
                    }));
                });
            };
            // The popup is modal. If it is closed without a valid PIN, the action is never run.
            pinPopup.ShowDialog();
        }

        /// <summary>
        /// The booking dialog of the tee sheet's booking menu (edit, customer search, remove).
        /// </summary>
        private EditAppointmentDialogViewModel editAppointmentDialogVm;

        /// <summary>
        /// Opens the add booking dialog for the given time on the given hole group (1 front,
        /// 2 back, 3 middle) and reloads the tee sheet after it closes.
        /// </summary>
        private void ShowAddTeeBookingDialog(ReserveTeeViewModel reserveTeeViewModel, DateTime startTime, DateTime endTime, int holeGroup)
        {
            // The interval collection holds at most one entry, the view model's current
            // TeeTimeInterval, and is empty when that is null.
            var intervals = new System.Collections.ObjectModel.ObservableCollection<TeeTimeInterval>();
            if (reserveTeeViewModel.TeeTimeInterval != null)
            {
                intervals.Add(reserveTeeViewModel.TeeTimeInterval);
            }
            Window dialog;
            // The view model flag chooses between the two booking windows; both receive the same
            // start, end, hole group and rotation schedule.
            if (reserveTeeViewModel.IsNewAddEditTeeBookingPopupEnable)
            {
                dialog = new TeeBookingAddEditPopupWindow("ReserveTeeView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, EventAggregator, holeGroup, startTime, endTime, intervals, reserveTeeViewModel.TeeRotationSchedule, reserveTeeViewModel);
            }
            else
            {
                dialog = new AddEditTeeBookingPopupView("ReserveTeeView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, EventAggregator, holeGroup, startTime, endTime, intervals, reserveTeeViewModel.TeeRotationSchedule, reserveTeeViewModel);
            }
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the edit booking dialog for the appointment selected on the schedule view.
        /// </summary>
        private void ShowEditTeeBookingDialog(RadScheduleView scheduleView, ReserveTeeViewModel reserveTeeViewModel, int holeGroup)
        {
            EditTeeBookingSlot(scheduleView.SelectedAppointment as customAppt, reserveTeeViewModel, holeGroup);
        }

        /// <summary>
        /// Opens the edit booking dialog for the appointment on the given hole group.
        /// </summary>
        private void EditTeeBookingSlot(customAppt appointment, ReserveTeeViewModel reserveTeeViewModel, int holeGroup)
        {
            // With no appointment selected, no dialog opens.
            if (appointment == null)
            {
                return;
            }
            var intervals = new System.Collections.ObjectModel.ObservableCollection<TeeTimeInterval>();
            if (reserveTeeViewModel.TeeTimeInterval != null)
            {
                intervals.Add(reserveTeeViewModel.TeeTimeInterval);
            }
            Window dialog;
            if (reserveTeeViewModel.IsNewAddEditTeeBookingPopupEnable)
            {
                // This edit form of the windows takes the appointment in place of a start and end
                // time.
                dialog = new TeeBookingAddEditPopupWindow("ReserveTeeView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, EventAggregator, holeGroup, appointment, intervals, reserveTeeViewModel);
            }
            else
            {
                dialog = new AddEditTeeBookingPopupView("ReserveTeeView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, EventAggregator, holeGroup, appointment, intervals, reserveTeeViewModel);
            }
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// A double click opens the booking under the mouse, or a new booking on the selected slot.
        /// </summary>
        private void OpenBookingOnSchedule(object sender, int holeGroup)
        {
            // Picks edit or add from the schedule's selection. When neither an appointment nor a
            // slot is selected, only the dirty flag is reset.
            var schedule = sender as RadScheduleView;
            if (schedule == null || viewModel == null)
            {
                return;
            }
            // Only an appointment with a positive ID opens as an edit; one with ID 0 falls through
            // to adding a booking on the selected slot.
            if (schedule.SelectedAppointment is customAppt appointment && appointment.ID > 0)
            {
                ShowEditTeeBookingDialog(schedule, viewModel, holeGroup);
            }
            else if (schedule.SelectedSlot != null)
            {
                ShowAddTeeBookingDialog(viewModel, schedule.SelectedSlot.Start, schedule.SelectedSlot.End, holeGroup);
            }
            EditAppointmentDialogViewModel.isDirty = false;
        }

        /// <summary>
        /// Each schedule view passes its own fixed hole group number; MenuItem_Click also calls
        /// these handlers, with null event args.
        /// </summary>
        private void scheduleView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenBookingOnSchedule(sender, 1);
        }

        private void ScheduleView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenBookingOnSchedule(sender, 2);
        }

        private void ScheduleView2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenBookingOnSchedule(sender, 3);
        }

        /// <summary>
        /// Enter on a schedule view adds a booking on its selected slot.
        /// </summary>
        private void AddBookingOnEnter(object sender, KeyEventArgs e, int holeGroup)
        {
            // Keys other than Enter are left unhandled, so the schedule view keeps its normal
            // keyboard behaviour.
            if (e.Key != Key.Enter)
            {
                return;
            }
            var schedule = sender as RadScheduleView;
            // Enter is marked handled on both key down and key up, but only the KeyUp event opens
            // the dialog, so one press opens one dialog.
            if (schedule?.SelectedSlot != null && e.RoutedEvent == Keyboard.KeyUpEvent)
            {
                ShowAddTeeBookingDialog(viewModel, schedule.SelectedSlot.Start, schedule.SelectedSlot.End, holeGroup);
                EditAppointmentDialogViewModel.isDirty = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The front schedule adds on hole group 1, the back on 2 and the middle on 3, matching the
        /// double-click handlers.
        /// </summary>
        private void scheduleView_KeyEnterFront(object sender, KeyEventArgs e)
        {
            AddBookingOnEnter(sender, e, 1);
        }

        private void scheduleView_KeyEnterBack(object sender, KeyEventArgs e)
        {
            AddBookingOnEnter(sender, e, 2);
        }

        private void scheduleView_KeyEnterMiddle(object sender, KeyEventArgs e)
        {
            AddBookingOnEnter(sender, e, 3);
        }

        /// <summary>
        /// Delete on a schedule view deletes the booking, as the Delete menu item does.
        /// </summary>
        private void scheduleView_AppointmentDeleted(object sender, AppointmentDeletedEventArgs e)
        {
            // Deleting through the schedule view asks no confirmation here, unlike the Delete menu
            // item; appointments that are not customAppt are ignored.
            if (e.Appointment is customAppt appointment)
            {
                viewModel.DeleteTeeBooking(appointment);
            }
        }

        /// <summary>
        /// Enter in the player list of the booking dialog takes the first customer found.
        /// </summary>
        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Enter with a player selected takes the first customer in that player's search
            // results.
            if (e.Key == Key.Return && editAppointmentDialogVm?.SelectedPlayer != null)
            {
                var customer = editAppointmentDialogVm.SelectedPlayer.CustomerItems?.FirstOrDefault();
                if (customer != null)
                {
                    // The search text is cleared only when a customer was found. SelectedCustomer
                    // is assigned even when it is null, and the price is recalculated either way.
                    editAppointmentDialogVm.SelectedPlayer.Search = null;
                }
                editAppointmentDialogVm.SelectedPlayer.SelectedCustomer = customer;
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer);
            }
        }

        /// <summary>
        /// Starts a golf outing from the middle schedule's selected slot, prefilling the event's
        /// dates and times from that slot.
        /// </summary>
        private void Middle_GolfOuting_Event_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlotMiddle;
            addGolfOutingEventPopup = new POSApp.DialogWindows.SpecialEvent.AddGolfOutingEventPopup();
            addGolfOutingEventPopup.viewModel = new POSApp.ViewModels.EventManager.AddGolfOutingEventPopupViewModel(EventAggregator);
            // Formatting to "yyyy-MM-dd" and parsing back drops the time. A slot starting at 09:30
            // gives a start date at midnight of that day and a start time of 09:30.
            addGolfOutingEventPopup.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addGolfOutingEventPopup.viewModel.EventEndTime = slot.End.TimeOfDay;
            addGolfOutingEventPopup.DataContext = addGolfOutingEventPopup.viewModel;
            // The completion handler is attached to the popup's view model; each click builds a
            // new popup and view model, so the handler is attached to the new one.
            addGolfOutingEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd3;
            addGolfOutingEventPopup.Owner = Application.Current.MainWindow;
            addGolfOutingEventPopup.ShowDialog();
        }

        /// <summary>
        /// Starts a golf league from the middle schedule's selected slot, with the other tabs
        /// disabled and the league day preset from the slot's date.
        /// </summary>
        private void Middle_GolfLeague_Event_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlotMiddle;
            addgolfleague = new POSApp.DialogWindows.SpecialEvent.AddGolfLeague(null, EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = false;
            addgolfleague.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventDay = slot.Start.DayOfWeek;
            // Exactly one weekday box is ticked, the one matching the slot's start day; a Tuesday
            // slot ticks IsCheckedTuesday only.
            switch (addgolfleague.viewModel.EventDay)
            {
                case DayOfWeek.Sunday: addgolfleague.viewModel.IsCheckedSunday = true; break;
                case DayOfWeek.Monday: addgolfleague.viewModel.IsCheckedMonday = true; break;
                case DayOfWeek.Tuesday: addgolfleague.viewModel.IsCheckedTuesday = true; break;
                case DayOfWeek.Wednesday: addgolfleague.viewModel.IsCheckedWednesday = true; break;
                case DayOfWeek.Thursday: addgolfleague.viewModel.IsCheckedThursday = true; break;
                case DayOfWeek.Friday: addgolfleague.viewModel.IsCheckedFriday = true; break;
                case DayOfWeek.Saturday: addgolfleague.viewModel.IsCheckedSaturday = true; break;
            }
            addgolfleague.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addgolfleague.viewModel.EventEndTime = slot.End.TimeOfDay;
            addgolfleague.DataContext = addgolfleague.viewModel;
            // Here the completion handler is attached to the window, not to its view model as in
            // the outing popup.
            addgolfleague.AfterAdd += AddEventPopupViewModel_AfterAdd4;
            addgolfleague.Owner = Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }

        /// <summary>
        /// A double click on the rate map goes to the slot of the clicked cell, as a click does.
        /// </summary>
        private void RateMapDataGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RateMapDataGridView_MouseLeftButtonUp(sender, e);
        }

        private void btnPreviousC_Click(object sender, RoutedEventArgs e)
        {
            // The view model date moves first, the date control is synced to it, and only then is
            // the distribution data reloaded for the new day.
            viewModel.SelectedDistributionEnginDate = viewModel.SelectedDistributionEnginDate.AddDays(-1);
            dtDistribution.SelectedDate = viewModel.SelectedDistributionEnginDate;
            viewModel.OnLoadDistributionEngin();
        }

        private void btnNextC_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedDistributionEnginDate = viewModel.SelectedDistributionEnginDate.AddDays(1);
            dtDistribution.SelectedDate = viewModel.SelectedDistributionEnginDate;
            viewModel.OnLoadDistributionEngin();
        }

        /// <summary>
        /// The channel menu offers only what the selected cells allow: fee details and a new
        /// override when cells are selected, the override details when one carries an override.
        /// </summary>
        private void RadContextMenu_Opening_1(object sender, RadRoutedEventArgs e)
        {
            bool anySelected = viewModel.SelectedDistributionEngineSheetCell != null && viewModel.SelectedDistributionEngineSheetCell.Any();
            ViewFeeDetails.IsEnabled = anySelected;
            CreateOverrideRate.IsEnabled = anySelected;
            CreateBlock.IsEnabled = anySelected;
            // Any returns false at once for an empty selection, and anySelected is false for a
            // null one, so the override check never enumerates a missing collection.
            ViewOverrideDetails.IsEnabled = anySelected && viewModel.SelectedDistributionEngineSheetCell.Any(a => a.OverrideRuleId != null);
        }

        /// <summary>
        /// Blocks the selected channel cells' tee times on the tee sheet.
        /// </summary>
        private void CreateBlockRadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            // The block uses the selected cells' start times, read from each cell's Name as a time
            // of day on the selected distribution date.
            var times = viewModel.SelectedStartTimeDistributionEngineSheetCell;
            if (times == null || !times.Any())
            {
                return;
            }
            var interval = viewModel.DistributionTeeBookingData?.TeeTimeInterval?.Interval ?? 0;
            var date = viewModel.SelectedDistributionEnginDate.Date;
            // The slot runs from the first cell's start to the last cell's start plus one
            // interval, in selection order. Cells "08:00", "08:10" and "08:20" with a 10-minute
            // interval give 08:00 to 08:30. A missing interval counts as 0, so the slot ends at
            // the last start.
            viewModel.SelectedSlot = new Slot(date + Convert.ToDateTime(times.FirstOrDefault().Name).TimeOfDay, date + Convert.ToDateTime(times.LastOrDefault().Name).TimeOfDay.Add(TimeSpan.FromMinutes(interval)));
            // The front block handler is reused with a synthetic menu item whose Tag is
            // "NoOnline"; it reads the SelectedSlot set on the line above.
            Front_Blocks_Holes_Click(new RadMenuItem { Tag = "NoOnline" }, e);
        }

        /// <summary>
        /// Shows the rack rate or class rule that prices the selected cells, when it is one.
        /// </summary>
        private void FeeDetailsRadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            // Collects the rack rate and class rule ids of the selected cells and looks them up in
            // the view model's lists.
            var cells = viewModel.SelectedDistributionEngineSheetCell;
            var rackRateIds = cells.Select(a => a.RackrateId).ToList();
            // Filtering the lists by id means a rate shared by many cells appears only once in the
            // text.
            var rackRates = viewModel.DistributionRackRate.Where(a => rackRateIds.Contains(a.ID)).ToList();
            var classRuleIds = cells.Select(a => a.ClassRuleId).ToList();
            var classRules = viewModel.DistributionClassRule.Where(a => classRuleIds.Contains(a.ID)).ToList();
            // Each matching rack rate, then each class rule, becomes one line through ToString. An
            // empty result shows "No fee details." instead of a blank alert.
            string details = string.Join(Environment.NewLine, rackRates.Select(r => r.ToString()).Concat(classRules.Select(c => c.ToString())));
            RadWindow.Alert(string.IsNullOrEmpty(details) ? "No fee details." : details);
        }

        #endregion
    }
}

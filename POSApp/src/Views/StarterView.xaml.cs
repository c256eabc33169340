/*
 * Code-behind for the starter tee sheet, a view whose DataContext is the imported
 * StarterViewModel; it opens booking, event and block dialogs and builds a heat-map grid from
 * view-model data. Schedule views send Enter presses and double-clicks here, and these open a
 * modal add or edit booking dialog for the selected slot or appointment, then reset the shared
 * StarterEditAppointmentDialogViewModel.isDirty flag. Context-menu handlers set a block title and
 * type on the view model and call InitiateBlockSlots with a section number. Once imports are
 * satisfied, the view model's LoadEvent rebuilds the heat-map columns to match the sheet's
 * resources and golfer limit, and UpdateDataEvent refills the grid rows.
 */
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.ViewModels;
using POSApp.ViewModels.EventManager;
using Rh.DateRange.Picker;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    public partial class StarterView
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The setter stores the view model as DataContext and the getter casts it back, so every
        /// handler that reads viewModel sees null if DataContext is later set to another type.
        /// </summary>
        [Import]
        public StarterViewModel viewModel
        {
            get { return DataContext as StarterViewModel; }
            set { DataContext = value; }
        }

        public StarterView()
        {
            InitializeComponent();
            ConnectEvents();
        }

        /// <summary>
        /// Runs after MEF has filled the imports, so viewModel is set by now; the two view-model
        /// events drive the heat-map build and refresh below, and group-booking pushes go straight
        /// to the view model without passing through this view.
        /// </summary>
        public void OnImportsSatisfied()
        {
            viewModel.LoadEvent += StarterLoadData;
            viewModel.UpdateDataEvent += StarterUpdateData;
            PusherHandler.Instance.TeeGroupBookingUpdateRecieved += viewModel.AddUpdateTeeGroupBooking;
        }

        #region Handlers of the starter sheet
            
        /// <summary>
        /// Raised by the golf outing popup's view model after a save; the field check guards
        /// against a call before any outing popup was opened, then the popup is closed and the
        /// sheet reloaded through GetData.
        /// </summary>
        public void AddEventPopupViewModel_AfterAdd3(object sender, EventArgs e)
        {
            if (addGolfOutingEventPopup != null)
            {
                addGolfOutingEventPopup.Close();
                viewModel.GetData();
            }
        }
      
        
       
        /// <summary>
        /// Same close-and-reload step as above, wired to the league popup's own AfterAdd event
        /// rather than to its view model.
        /// </summary>
        public void AddEventPopupViewModel_AfterAdd4(object sender, EventArgs e)
        {
            if (starterAddgolfleague != null)
            {
                starterAddgolfleague.Close();
                viewModel.GetData();
            }
        }

        /// <summary>
        /// Clears the view model's open flag before closing the dialog, so the bound state and the
        /// window agree.
        /// </summary>
        private void BookMultipleSlotsClose_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsBookMultipleSlotsOpen = false;
            BookMultipleSlotsDialog.Close();
        }

        /// <summary>
        /// Once the text holds 5 characters, every key is swallowed before the numeric filter runs,
        /// including keys that would not add a character.
        /// </summary>
        private void NumberOfGolflerTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(NumberOfGolflerTextBox.Text.Length == 5)
            {
                e.Handled = true;
                return;
            }

            ReserveTeeView.handleForNonNumericKey(e);            

        }

        /// <summary>
        /// Both price boxes share the decimal-input filter from ReserveTeeView, which receives the
        /// sender so it can inspect the box's current text.
        /// </summary>
        private void GroupPrice1TextBox_KeyDown(object sender, KeyEventArgs e)
        {

            ReserveTeeView.handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void GroupPrice2TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            ReserveTeeView.handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {
           
        }

        private void ScheduleView1_AppointmentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Cancelling only the AppointmentDialogViewModel case blocks the schedule view's built-in
        /// appointment editor, so bookings are edited through the custom popups opened by the key
        /// and double-click handlers; other dialog types still open.
        /// </summary>
        private void scheduleView_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        private void scheduleView1_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        private void scheduleView2_ShowDialog(object sender, Telerik.Windows.Controls.ShowDialogEventArgs e)
        {
            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        private void ButtonCurrentDate_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedDate = DateTime.Today;
        }


        private void ButtonSaturday_Click(object sender, RoutedEventArgs e)
        {
            // DayOfWeek values run from Sunday 0 to Saturday 6, so the difference is the number of
            // days to the coming Saturday: Wednesday (3) gives +3, Saturday gives 0 (today), and
            // Sunday gives +6.
            DateTime dater = DateTime.Today.AddDays(DayOfWeek.Saturday - DateTime.Today.DayOfWeek);
            viewModel.SelectedDate = dater;
        }

        private void ButtonSunday_Click(object sender, RoutedEventArgs e)
        {
            DayOfWeek dayOfWeek = DateTime.Now.DayOfWeek;
            int day = (int)dayOfWeek;

            // Sunday is 0, so today is chosen when it is already Sunday; otherwise 7 - day reaches
            // the next Sunday, e.g. Thursday (4) adds 3 days, and .Date drops the time.
            if (day != 0)
            {
                DateTime nextdayOfWeek = DateTime.Now.AddDays(7 - day);
                DateTime newDate = nextdayOfWeek.Date;
                viewModel.SelectedDate = newDate;
            }
            else
            {
                viewModel.SelectedDate = DateTime.Today;
            }
        }

        private void ButtonTomorrow_Click(object sender, RoutedEventArgs e)
        {
            DateTime newDate = DateTime.Now.AddDays(1);
            viewModel.SelectedDate = newDate;
        }

        /// <summary>
        /// Mirrors the multiple-slots close: the view model's open flag is cleared, then the block
        /// dialog is closed.
        /// </summary>
        private void blockBookingClose_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsBlockTeeSlotOpen = false;
            blockDialog.Close();
        }


        /// <summary>
        /// Kept in fields so the AfterAdd handlers above can close the popup that raised them.
        /// </summary>
        private POSApp.DialogWindows.SpecialEvent.StarterAddGolfLeague starterAddgolfleague;
        private POSApp.DialogWindows.SpecialEvent.AddGolfOutingEventPopup addGolfOutingEventPopup;

        /// <summary>
        /// Opens the starter's add booking dialog for the given time on the given number of tee
        /// resources.
        /// </summary>
        private void ShowAddTeeBookingDialog(StarterViewModel starterViewModel, DateTime startTime, DateTime endTime, int holeGroup)
        {
            // The dialog gets a collection holding at most the view model's single
            // TeeTimeInterval, or an empty one when that is null.
            var intervals = new System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>();
            if (starterViewModel.TeeTimeInterval != null)
            {
                intervals.Add(starterViewModel.TeeTimeInterval);
            }
            var dialog = new StarterAddEditTeeBookingPopupView("StarterView", null, null, EventAggregator, holeGroup, startTime, endTime, intervals, starterViewModel);
            dialog.Owner = Application.Current.MainWindow;
            // ShowDialog is modal, so callers that reset isDirty after this call do so only once
            // the dialog has closed.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the starter's edit booking dialog for the appointment selected on the schedule view.
        /// </summary>
        private void ShowEditTeeBookingDialog(RadScheduleView scheduleView, StarterViewModel starterViewModel, int holeGroup)
        {
            var appointment = scheduleView.SelectedAppointment as starterCustomAppt;
            // Nothing opens when the selection is empty or is not a starterCustomAppt.
            if (appointment == null)
            {
                return;
            }
            var intervals = new System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>();
            if (starterViewModel.TeeTimeInterval != null)
            {
                intervals.Add(starterViewModel.TeeTimeInterval);
            }
            var dialog = new StarterAddEditTeeBookingPopupView("StarterView", null, null, EventAggregator, holeGroup, appointment, intervals, starterViewModel);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        private void scheduleView_KeyEnterMiddle(object sender, KeyEventArgs e)
        {
            // All conditions must hold before a dialog opens; this handler passes hole group 3,
            // where the Enter handlers below pass 2.
            if (e.Key == Key.Enter && sender is RadScheduleView scheduleView && scheduleView.DataContext is StarterViewModel starterViewModel
                && starterViewModel.Interval != null && scheduleView.SelectedSlot != null)
            {
                ShowAddTeeBookingDialog(starterViewModel, scheduleView.SelectedSlot.Start, scheduleView.SelectedSlot.End, 3);
                StarterEditAppointmentDialogViewModel.isDirty = false;
            }
            // Every key, Enter or not, is marked handled, so no key press reaches the schedule
            // view's own key handling.
            if (e is not null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Delete on a schedule view deletes the booking, as the Delete menu item does.
        /// </summary>
        private void scheduleView_AppointmentDeleted(object sender, AppointmentDeletedEventArgs e)
        {
            // Appointments of other types are ignored; a starter booking is cancelled through the
            // view model's POS-order cancellation.
            if (e.Appointment is starterCustomAppt appointment)
            {
                viewModel.CancelTeeBookingToPOSOrder(appointment);
            }
        }
        private StarterEditAppointmentDialogViewModel starterEditAppointmentDialogVm;
        #endregion

        #region keyboardDoubleclick Functionality
        private void scheduleView_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Enter with a selected slot opens the add dialog with 2 tee resources; any other key
            // is marked handled and goes no further.
            if (e.Key == Key.Enter)
            {
                if (sender is RadScheduleView)
                {
                    var scheduleView = sender as RadScheduleView;
                    // This local shadows the viewModel property and is taken from the schedule
                    // view's own DataContext.
                    var viewModel = scheduleView.DataContext as StarterViewModel;

                    // Returns before marking the event handled, so Enter keeps propagating when no
                    // interval is configured.
                    if (viewModel.Interval == null)
                        return;


                    var selectedSlot = scheduleView.SelectedSlot;

                    // With no selected slot the key is still handled but no dialog opens.
                    if (selectedSlot != null)
                    {
                        var vm = viewModel;
                        var teeResources = 2;
                        ShowAddTeeBookingDialog(vm,selectedSlot.Start,selectedSlot.End,teeResources);
                    }

                    if (e is not null)
                    {
                        e.Handled = true;
                    }
                }
                // Reset after any Enter, including when the sender is not a RadScheduleView.
                StarterEditAppointmentDialogViewModel.isDirty = false;
            }
            else
            {
                
                if (e is not null)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion keyboardDoubleclick Functionality

        #region Events

        #region Souce Intialized
        private void Event_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }
        #endregion Souce Intialized

        #region Event Trigeers

        /// <summary>
        /// Same flow as scheduleView_KeyEnterBack, with the same 2 tee resources passed to the add
        /// dialog.
        /// </summary>
        private void scheduleView_KeyEnterFront(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (sender is RadScheduleView)
                {
                    var scheduleView = sender as RadScheduleView;
                    var viewModel = scheduleView.DataContext as StarterViewModel;

                    if( viewModel.Interval == null) 
                        return;


                    var selectedSlot = scheduleView.SelectedSlot;

                    if (selectedSlot != null)
                    {
                        var vm = viewModel;
                        var teeResources = 2;
                        ShowAddTeeBookingDialog(vm, selectedSlot.Start, selectedSlot.End, teeResources);
                    }

                    if (e is not null)
                    {
                        e.Handled = true;
                    }
                }
                StarterEditAppointmentDialogViewModel.isDirty = false;
            }
            else
            {

                if (e is not null)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion Event Trigeers

        #region On List Box With Enter Key
        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Enter in the customer list takes the first matching customer of the player selected
            // in the edit dialog, sets it as that player's customer and recomputes the price.
            if (e.Key == Key.Enter)
            {
                if (((this.starterEditAppointmentDialogVm) != null))
                {

                    CustomerData data = starterEditAppointmentDialogVm?.SelectedPlayer?.CustomerItems?.FirstOrDefault();

                    // The search text is cleared only when a customer was actually found, so a
                    // failed search keeps the typed text.
                    if (((starterEditAppointmentDialogVm.SelectedPlayer) != null) & data != null)
                    {
                        starterEditAppointmentDialogVm.SelectedPlayer.Search = null;
                    }
                    // SelectedCustomer is set even when data is null, which clears the player's
                    // customer before the price is recomputed.
                    if (starterEditAppointmentDialogVm.SelectedPlayer != null)
                    {
                        starterEditAppointmentDialogVm.SelectedPlayer.SelectedCustomer = data;
                        starterEditAppointmentDialogVm.GetCustomerPrice(starterEditAppointmentDialogVm.SelectedPlayer, false, false);
                    }
                }
            }
        }
        #endregion On List Box With Enter Key

        /// <summary>
        /// Double-click opens the edit dialog only for a selected starter appointment with a
        /// positive ID while no empty slot is selected; clicks on empty slots open nothing here.
        /// </summary>
        private void ScheduleView2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is RadScheduleView)
            {
                var scheduleView = sender as RadScheduleView;
                var viewModel = scheduleView.DataContext as StarterViewModel;

                if (viewModel.Interval == null)
                    return;

                var teeresources = 3;

                // SelectedSlot null with an appointment selected means the click landed on a
                // booking rather than on free time.
                if (scheduleView.SelectedSlot == null && scheduleView.SelectedAppointment != null && (scheduleView.SelectedAppointment as starterCustomAppt).ID > 0)
                {
                    ShowEditTeeBookingDialog(scheduleView, viewModel, teeresources);
                }

                if (e is not null)
                {
                    e.Handled = true;
                }
            }
            // Reset even when the sender is not a schedule view.
            StarterEditAppointmentDialogViewModel.isDirty = false;
        }

        private void Middle_GolfOuting_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // The slot is read from the view model's middle-section selection, not from the
            // clicked menu item.
            var slot = viewModel.SelectedSlotMiddle;
            addGolfOutingEventPopup = new AddGolfOutingEventPopup();
            addGolfOutingEventPopup.viewModel = new AddGolfOutingEventPopupViewModel(EventAggregator);
            // Formatting to yyyy-MM-dd and converting back keeps only the calendar day at
            // midnight; the time of day goes separately into EventStartTime, e.g. a slot starting
            // at 08:20 gives midnight of that day plus 08:20.
            addGolfOutingEventPopup.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addGolfOutingEventPopup.viewModel.EventEndTime = slot.End.TimeOfDay;
            addGolfOutingEventPopup.DataContext = addGolfOutingEventPopup.viewModel;
            // The subscription lets AddEventPopupViewModel_AfterAdd3 close this popup and reload
            // the sheet after a save.
            addGolfOutingEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd3;
            addGolfOutingEventPopup.Owner = Application.Current.MainWindow;
            addGolfOutingEventPopup.ShowDialog();
        }

        private void Middle_GolfLeague_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            var slot = viewModel.SelectedSlotMiddle;
            starterAddgolfleague = new StarterAddGolfLeague(null, this.EventAggregator);

            // The league popup opens with its other tabs disabled and its weekday preset from the
            // slot.
            starterAddgolfleague.viewModel.IsOtherTabsEnable = false;
            starterAddgolfleague.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            starterAddgolfleague.viewModel.EventDay = slot.Start.DayOfWeek;
            // The DayOfWeek name selects the matching weekday checkbox, so a league started from a
            // Tuesday slot is preset to Tuesday only.
            switch ((starterAddgolfleague.viewModel.EventDay).ToString())
            {
                case "Sunday":
                    starterAddgolfleague.viewModel.IsCheckedSunday = true;
                    break;
                case "Monday":
                    starterAddgolfleague.viewModel.IsCheckedMonday = true;
                    break;
                case "Tuesday":
                    starterAddgolfleague.viewModel.IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    starterAddgolfleague.viewModel.IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    starterAddgolfleague.viewModel.IsCheckedThursday = true;
                    break;
                case "Friday":
                    starterAddgolfleague.viewModel.IsCheckedFriday = true;
                    break;
                case "Saturday":
                    starterAddgolfleague.viewModel.IsCheckedSaturday = true;
                    break;
                default:

                    break;
            }

            starterAddgolfleague.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            starterAddgolfleague.viewModel.EventStartTime = slot.Start.TimeOfDay;
            starterAddgolfleague.viewModel.EventEndTime = slot.End.TimeOfDay;
            starterAddgolfleague.DataContext = starterAddgolfleague.viewModel;
            // Unlike the outing popup, AfterAdd is taken from the window itself here.
            starterAddgolfleague.AfterAdd += AddEventPopupViewModel_AfterAdd4;
            starterAddgolfleague.Owner = Application.Current.MainWindow;
            starterAddgolfleague.ShowDialog();
        }
        #endregion Events

        private void Add_RadButton_Middle_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // The button Tag holds a time string parsed with the invariant culture, e.g. "07:30";
            // only its hour and minute are combined with the selected date.
            var time = Convert.ToDateTime((sender as RadButton).Tag as string, CultureInfo.InvariantCulture);

            var xStart = new DateTime(viewModel.SelectedDate.Year, viewModel.SelectedDate.Month, viewModel.SelectedDate.Day,
                                  time.Hour, time.Minute, 0);

            // The end is the start plus the Minutes part of the configured interval, e.g. a
            // 10-minute interval builds "00:10:00" and turns 07:30 into 07:40.
            var xEnd = xStart.Add(TimeSpan.Parse("00:" + viewModel.Interval.Interval.Minutes.ToString() + ":00"));

            var teResources = 3;

            ShowAddTeeBookingDialog(viewModel, xStart, xEnd, teResources);

            StarterEditAppointmentDialogViewModel.isDirty = false;
        }

        /// <summary>
        /// Each block handler sizes the block dialog to this view's height, sets the title and
        /// block type, then calls InitiateBlockSlots; Front handlers pass 1, Middle handlers 3 and
        /// Back handlers 2.
        /// </summary>
        private void Front_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Add Instructions";
            // blockType is a plain string, so it must match the exact spelling the view model
            // expects, here "InstructionsBlock".
            viewModel.blockType = "InstructionsBlock";
            viewModel.InitiateBlockSlots(1);
        }

        private void Front_Special_9hole_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";
            viewModel.InitiateBlockSlots(1);
        }
        
        private void Front_Special_18hole_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";
            viewModel.InitiateBlockSlots(1);
        }

        private void Front_No_Online_Bookings(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";
            viewModel.InitiateBlockSlots(1);
        }

        private void Middle_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Add Instructions";
            viewModel.blockType = "InstructionsBlock";
            viewModel.InitiateBlockSlots(3);
        }

        private void Middle_9hole_Only_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";
            viewModel.InitiateBlockSlots(3);
        }

        private void Middle_18hole_Only_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";
            viewModel.InitiateBlockSlots(3);
        }

        private void Middle_No_Online_Bookings(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";
            viewModel.InitiateBlockSlots(3);
        }

        private void Back_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Add Instructions";
            viewModel.blockType = "InstructionsBlock";
            viewModel.InitiateBlockSlots(2);
        }

        private void Back_9hole_Only_Click(object sender, RoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";
            viewModel.InitiateBlockSlots(2);
        }

        private void Back_18hole_Only_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";
            viewModel.InitiateBlockSlots(2);
        }

        private void Back_No_Online_Bookings(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            this.blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";
            viewModel.InitiateBlockSlots(2);
        }

        private void ContextMenu_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {      
        }

        /// <summary>
        /// The appointment comes from the menu item's Tag, so the menu template must bind Tag to
        /// the booking for the cast to succeed.
        /// </summary>
        private void SendEmail_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            starterCustomAppt appointment = (starterCustomAppt)(sender as RadMenuItem).Tag;
            var Sender = (this.DataContext as POSApp.ViewModels.StarterViewModel);
            Sender.SendTeeBookingEmail(appointment);
        }


        /// <summary>
        /// Opens the raincheck or refund order for the booking carried in the menu item's Tag.
        /// </summary>
        private void RadMenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            
            starterCustomAppt appointment = (starterCustomAppt)(sender as RadMenuItem).Tag;
            var serializedAppointment = JsonConvert.SerializeObject(appointment);
            var Sender = (this.DataContext as POSApp.ViewModels.StarterViewModel);
            Sender.ViewRaincheckRefundOrderForTeeBooking(appointment);
        }

        
        /// <summary>
        /// Picks the column layout from the exact TeesheetResources text; any other value, or null,
        /// leaves the grid as it is, and a zero MaxGolfersPerSlot keeps maxGolfer at 0 so only time
        /// columns are built.
        /// </summary>
        private void StarterLoadData(object sender, StarterLoadEventArgs e)
        {
            int maxGolfer = 0;

            if (viewModel.TeesheetResources != null)
            {

                if (viewModel.MaxGolfersPerSlot != 0)
                {
                    maxGolfer = viewModel.MaxGolfersPerSlot;
                }

                if (viewModel.TeesheetResources == "Front")
                {
                    loadHeatMapDataFront(maxGolfer);

                }
                else if (viewModel.TeesheetResources == "Front and Back")
                {
                    loadHeatMapDataFrontBack(maxGolfer);

                }
                else if (viewModel.TeesheetResources == "Front Middle and Back")
                {
                    loadHeatMapDataFrontMiddleBack(maxGolfer);
                }
            }
        }

        /// <summary>
        /// Replaces all grid rows with the view model's current slots; it does not touch columns,
        /// so the column layout built on load must already match the row data.
        /// </summary>
        private void StarterUpdateData(object sender, StarterLoadEventArgs e)
        {
            this.HeatMapDataGridView.Items.Clear();
            this.HeatMapDataGridView.Items.AddRange(viewModel.HeatMapTeebookingSlots);
        }

        /// <summary>
        /// Columns are rebuilt before addFrontData runs, so the rows the view model supplies bind
        /// to the new column paths.
        /// </summary>
        private void loadHeatMapDataFront(int _maxGolfer)
        {
            var timeStyle = new Style();
            // Both setters target TextAlignment; the later Center setter is the one in effect.
            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Left));
            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            HeatMapDataGridView.Columns.Clear();
            HeatMapDataGridView.Columns.Add(CreateTimeColumn("FrontSlotDetails.TimeFront", timeStyle));
            AddPlayerColumns(_maxGolfer, "Front", () => new StarterNameToColor());

            viewModel.addFrontData();
        }

        private void loadHeatMapDataFrontBack(int _maxGolfer)
        {
            HeatMapDataGridView.Columns.Clear();

            HeatMapDataGridView.Columns.Add(CreateTimeColumn("FrontSlotDetails.TimeFront", CreateCenteredStyle()));
            AddPlayerColumns(_maxGolfer, "Front", () => new StarterNameToColor());

            HeatMapDataGridView.Columns.Add(CreateTimeColumn("BackSlotDetails.TimeBack", CreateCenteredStyle()));
            AddPlayerColumns(_maxGolfer, "Back", () => new StarterNameToColor());

            viewModel.addFrontBackData();
        }

        /// <summary>
        /// All three sections get a time column followed by their player columns; the Back section
        /// uses NameToColor while Front and Middle use StarterNameToColor.
        /// </summary>
        private void loadHeatMapDataFrontMiddleBack(int _maxGolfer)
        {
            HeatMapDataGridView.Columns.Clear();

            HeatMapDataGridView.Columns.Add(CreateTimeColumn("FrontSlotDetails.TimeFront", CreateCenteredStyle()));
            AddPlayerColumns(_maxGolfer, "Front", () => new StarterNameToColor());

            HeatMapDataGridView.Columns.Add(CreateTimeColumn("MiddleSlotDetails.TimeMiddle", CreateCenteredStyle()));
            AddPlayerColumns(_maxGolfer, "Middle", () => new StarterNameToColor());

            HeatMapDataGridView.Columns.Add(CreateTimeColumn("BackSlotDetails.TimeBack", CreateCenteredStyle()));
            AddPlayerColumns(_maxGolfer, "Back", () => new NameToColor());

            viewModel.addFrontMiddleBackData();
        }

        /// <summary>
        /// A new Style is returned on each call, so each time column gets its own style instance.
        /// </summary>
        private static Style CreateCenteredStyle()
        {
            var style = new Style();
            style.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));
            return style;
        }

        /// <summary>
        /// Time columns have a fixed width of 65 and bind to the given path, e.g.
        /// "FrontSlotDetails.TimeFront".
        /// </summary>
        private static DataGridTextColumn CreateTimeColumn(string bindingPath, Style cellStyle)
        {
            var timeColumn = new DataGridTextColumn
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new Binding(bindingPath)
            };
            timeColumn.CellStyle = cellStyle;
            return timeColumn;
        }

        private void AddPlayerColumns(int maxGolfer, string section, Func<IValueConverter> createConverter)
        {
            // Builds one column per golfer from 1 to maxGolfer; a maxGolfer of 0 adds none.
            for (int player = 1; player <= maxGolfer; player++)
            {
                // The path pairs a section with a player number, e.g. section "Middle" and player
                // 2 give "MiddleSlotDetails.col2Middle".
                string path = section + "SlotDetails.col" + player.ToString() + section;

                var playerColumn = new DataGridTextColumn
                {
                    Header = "P" + player.ToString(),
                    Binding = new Binding(path)
                };

                var cellStyle = new Style();
                // Background and foreground both bind to the cell's own value through a new
                // converter instance, with the binding path passed as the converter parameter so
                // the converter can tell which cell it is colouring.
                cellStyle.Setters.Add(new Setter(Control.BackgroundProperty,
                    new Binding(path) { Converter = createConverter(), ConverterParameter = path }));
                cellStyle.Setters.Add(new Setter(Control.ForegroundProperty,
                    new Binding(path) { Converter = createConverter(), ConverterParameter = path }));
                playerColumn.CellStyle = cellStyle;

                HeatMapDataGridView.Columns.Add(playerColumn);
            }
        }

        private void HeatMapDataGridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}

/*
 * Handles the tee sheet's slot context menus, the add buttons beside each schedule and key
 * filtering for the group booking fields, passing each action on to the shared view model or to a
 * dialog window. Each hole group carries a fixed number used across these handlers: front is 1,
 * back is 2 and middle is 3, so front maps to scheduleView, back to ScheduleView1 and middle to
 * ScheduleView2. Event editing first fetches the event details over the network, then opens its
 * window on the UI thread. The dialog windows are kept in fields so their AfterAdd and AfterEdit
 * handlers can close the right window and reload the tee sheet with GetData.
 */
using MenuItem = System.Windows.Controls.MenuItem;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using POSApp.DialogWindows;
using Telerik.Windows.Controls.ScheduleView;
using log4net;
using POSApp.Common;
using POSApp.ViewModels;
using Microsoft.Practices.Prism.Events;
using System.Globalization;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.ViewModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Data.Repository;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using System.Windows.Threading;
using static POSApp.ViewModels.ReserveTeeViewModel;
using System.ComponentModel.Design;
using MahApps.Metro.SimpleChildWindow;

namespace POSApp.Views
{
    public partial class ReserveTeeView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {

        #region Events

        /// <summary>
        /// Runs a booking action picked from a blocked slot's menu, choosing what to do from the
        /// item's Header text and the slot's HoleGroup. A header that matches none of the listed
        /// strings, or a hole group other than front, back or middle, does nothing beyond the
        /// clean-up at the end.
        /// </summary>
        private void TeeBlockedSlot__MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var header = ((MenuItem)sender).Header;
            // menuSlot holds the clicked slot while the booking handlers run, and is cleared
            // afterwards; those handlers can read it during the call.
            menuSlot = ((MenuItem)sender).Tag as TeeBlockSlot;
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
            // The slot's times are read before any handler runs and written back at the end, so
            // the slot shows the same Start and End after the call as it did at the click.
            DateTime start = menuSlot.Start;
            DateTime end = menuSlot.End;

            // A "No Tee Times" block refuses every booking item: the alert shows for 2000 ms and
            // the method returns before menuSlot is cleared or the times are written back.
            if(slot.BlockType== "NoTeeTimesBlock")
            {
                AlertManager.ShowAlert("Tee Booking are not allowed at this tee slot", null, 2000); 
                return;
            }

            if (slot.HoleGroup == "front")
            {
                if(header.ToString() == "Add Booking" || header.ToString() == "Tee Booking")
                {
                    // Passes a null event argument, so the double-click handler must not depend on
                    // mouse data when it is called from here.
                    scheduleView_MouseDoubleClick(scheduleView, null);
                }
                if (header.ToString() == "Add Multiplayer Booking")
                {
                    OpenAddMultiplayerTeeBookingWindow(scheduleView, 1);
                }
                if (header.ToString() == "Add Group Reservation")
                {
                    // HoleGroup18 is set before InitiateBookMultipleSlots, so the group booking
                    // starts on the same hole group as the clicked slot.
                    viewModel.HoleGroup18 = "front";
                    viewModel.InitiateBookMultipleSlots(1);
                }
            }
            if (slot.HoleGroup == "back")
            {
                if(header.ToString() == "Add Booking" || header.ToString() == "Tee Booking")
                {

                    ScheduleView1_MouseDoubleClick(ScheduleView1, null);
                }
                if (header.ToString() == "Add Multiplayer Booking")
                {
                    OpenAddMultiplayerTeeBookingWindow(ScheduleView1, 2);
                }

                if (header.ToString() == "Add Group Reservation")
                {
                    viewModel.HoleGroup18 = "back";
                    viewModel.InitiateBookMultipleSlots(2);
                }

            }
            if (slot.HoleGroup == "middle")
            {
                if(header.ToString() == "Add Booking" || header.ToString() == "Tee Booking")
                {
                    ScheduleView2_MouseDoubleClick(ScheduleView2, null);
                }
                if (header.ToString() == "Add Multiplayer Booking")
                {
                    OpenAddMultiplayerTeeBookingWindow(ScheduleView2, 3);
                }
                if (header.ToString() == "Add Group Reservation")
                {
                    viewModel.HoleGroup18 = "middle";
                    viewModel.InitiateBookMultipleSlots(3);
                }

            }
            // Clearing menuSlot here means later code never sees a stale slot from an earlier menu
            // click.
            menuSlot = null;
            // Writes back the Start and End captured before dispatch, undoing any change the
            // booking handlers made to this slot's times.
            slot.Start = start ;
            slot.End = end ;
            
        }
        /// <summary>
        /// Loads an event by id and opens a window chosen by the event's GolflerEventType and by
        /// IsGolfLeagueChekinMode. The request is asynchronous, so this method returns before any
        /// window opens. An event type other than GolfLeague or GolfOuting opens nothing.
        /// </summary>
        public void EditGolfOuting(long eventId, long? eventScheduleId = null)
        {
            var objBanquetEvent = new BanquetEvent();
            POSDataAccess.EventDetails(
                eventId,
                xx =>
                {
                    // Only a 200 response is parsed; any other status shows the response's
                    // ErrorMessage in a message box.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        
                        // BeginInvoke runs the window creation on the UI thread, because the
                        // response callback may arrive on another thread and WPF windows must be
                        // created on the thread that owns them.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var eventsResponse = JsonConvert.DeserializeObject<BanquetEventResponseBody>(
                                xx.Content
                            );
                            objBanquetEvent = eventsResponse.Record.Event;
                            if (objBanquetEvent.GolflerEventType == "GolfLeague")
                            {
                                if (IsGolfLeagueChekinMode)
                                {
                                    var date = Convert.ToDateTime(dt.SelectedDate);
                                    // The check-in popup receives the day as a "yyyy-MM-dd" string
                                    // together with the optional schedule id.
                                    var eventDay = date.ToString("yyyy-MM-dd");
                                    chekinpopup = new GolfLeagueCheckinPopup(objBanquetEvent, eventDay, EventAggregator, eventScheduleId);
                                    // On save, the check-in popup's AfterEdit closes it through
                                    // the chekinpopup field and then reloads the tee sheet.
                                    chekinpopup.viewModel.AfterEdit += ViewModel_AfterEditOnGolfLeagueCheckin;
                                    chekinpopup.Owner = Application.Current.MainWindow;

                                    chekinpopup.ShowDialog();

                                }
                                else
                                {
                                    addgolfleague = new AddGolfLeague(objBanquetEvent, EventAggregator);
                                    // Editing an existing league turns the other tabs on; the
                                    // create path from the menu turns them off.
                                    addgolfleague.viewModel.IsOtherTabsEnable = true;
                                    addgolfleague.viewModel.AfterEdit += ViewModel_AfterEditOnTeeSheetGolfLeague;
                                    // Both AfterEdit and AfterEditOnTeeSheetGolfLeague go to the
                                    // same reload handler, so the sheet refreshes whichever event
                                    // the view model raises.
                                    addgolfleague.viewModel.AfterEditOnTeeSheetGolfLeague += ViewModel_AfterEditOnTeeSheetGolfLeague;
                                    addgolfleague.Owner = Application.Current.MainWindow;
                                    addgolfleague.ShowDialog();
                                }
                            }

                            if (objBanquetEvent.GolflerEventType == "GolfOuting")
                            {
                                if (IsGolfLeagueChekinMode)
                                {
                                    // A golf outing cannot be checked in through the league flow,
                                    // so check-in mode only shows a notice here.
                                    MessageBox.Show("This is a golf outing event");
                                }
                                else
                                {
                                    golfOutingAddNewEventWindow = new GolfOutingAddNewEventWindow(objBanquetEvent, EventAggregator);
                                    golfOutingAddNewEventWindow.viewModel.AfterEdit += ViewModel_AfterEditOnTeeSheet;
                                    golfOutingAddNewEventWindow.viewModel.AfterEditOnTeeSheet += ViewModel_AfterEditOnTeeSheet;
                                    golfOutingAddNewEventWindow.Owner = Application.Current.MainWindow;
                                    golfOutingAddNewEventWindow.ShowDialog();
                                }
                            }
                        }));
                    }
                    else
                    {
                        MessageBox.Show(xx.ErrorMessage);                        
                    }
                }
            );

        }

        /// <summary>
        /// Closes the check-in popup before reloading, so the popup must still be held in
        /// chekinpopup when its view model raises AfterEdit.
        /// </summary>
        private void ViewModel_AfterEditOnGolfLeagueCheckin(object sender, EventArgs e)
        {
            chekinpopup.Close();
            viewModel.GetData();
            // UpdateLayout forces a layout pass straight after the reload instead of waiting for
            // the next one.
            this.UpdateLayout();
        }

        private void ViewModel_AfterEditOnTeeSheetGolfLeague(object sender, EventArgs e)
        {
            viewModel.GetData();
            this.UpdateLayout();
        }

        private void ViewModel_AfterEditOnTeeSheet(object sender, EventArgs e)
        {
            viewModel.GetData();
            this.UpdateLayout();
        }

        /// <summary>
        /// Opens the edit dialog for a blocked slot, first setting the window title from its
        /// BlockType. A block type that is not listed keeps whatever title the view model already
        /// holds.
        /// </summary>
        public void EditTeeBlockedSlot(TeeBlockSlot slot)
        {
            Action action = () =>
            {
                // The dialog is sized to this view's height before it opens.
                blockDialog.Height = this.Height;
                if (slot.BlockType == "18HolesOnlyBlock")
                {
                    viewModel.WindowTitile = "18 Holes Only Block";
                }
                if (slot.BlockType == "9HolesOnlyBlock")
                {
                    viewModel.WindowTitile = "9 Holes Only Block";
                }
                if (slot.BlockType == "NoOnlineBookings")
                {
                    viewModel.WindowTitile = "No Online Bookings";
                }
                if (slot.BlockType == "NoTeeTimesBlock")
                {
                    viewModel.WindowTitile = "No Tee Times Block";
                }
                if (slot.BlockType == "InstructionsBlock")
                {
                    viewModel.WindowTitile = "Add Instructions";
                }
                viewModel.InitiateEditBlockedSlots(slot);
            };

            // Instruction blocks open without a PIN check; every other block type goes through
            // ExecuteWithPinIfRequired, which decides whether to run the action.
            if (slot.BlockType == "InstructionsBlock")
                action();
            else
                ExecuteWithPinIfRequired(action);
        }

        private void DeleteBlockedSlot_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show("Are you sure, you want to delete this block?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
                viewModel.DeleteTeeBlockedSlot(slot);
            }
        }

        /// <summary>
        /// Builds an EventSchedule key from the slot to delete one scheduled event day. Date is
        /// taken from slot.Start.Date, so the time of day is dropped and only the calendar day is
        /// kept.
        /// </summary>
        private void DeleteEventScheduleSlot_MenuItem_Click(object sender, RoutedEventArgs e)
            {
                var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
                var evSchedule = new EventSchedule();
                evSchedule.ID = slot.Id;
                evSchedule.Date = slot.Start.Date;
                evSchedule.EventId = slot.EventId;
                evSchedule.HoleGroup = slot.HoleGroup;
                viewModel.DeleteEventScheduleSlot(evSchedule);
            }

        /// <summary>
        /// The slot comes from the menu item's Tag, which holds the TeeBlockSlot the menu was
        /// opened for.
        /// </summary>
        private void EditGroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
            viewModel.InitiateEditTeeGroupBooking(slot);
        }

        private void CheckinGroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is read inside the action, so the slot is looked up only after the PIN check
            // lets the action run.
            ExecuteWithPinIfRequired(() =>
            {
                var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
                viewModel.LoadMultipleCheckinCommand.Execute(slot);
            });
        }

        private void ViewCheckInCounts_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
            // slotId is set before the command runs, so the command's handler can read which slot
            // it is working on.
            viewModel.slotId = slot.Id;
            viewModel.ViewCheckInCountsCommand.Execute(slot);
        }

        private void DeleteGroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
            viewModel.DeleteTeeGroupBooking(slot);
        }

        /// <summary>
        /// The six methods that follow each set the dialog height, title and blockType before
        /// calling InitiateBlockSlots, because that call reads blockType and WindowTitile for the
        /// new block. Back passes 2, front 1 and middle 3. They take no arguments, unlike the menu
        /// Click handlers around them.
        /// </summary>
        private void Back_BlockSlot_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Tee Times Block";
            viewModel.blockType = "NoTeeTimesBlock";
            viewModel.InitiateBlockSlots(2);
        }
        private void Front_BlockSlot_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Tee Times Block";
            viewModel.blockType = "NoTeeTimesBlock";
            viewModel.InitiateBlockSlots(1);
        }

        private void Middle_BlockSlot_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Tee Times Block";
            viewModel.blockType = "NoTeeTimesBlock";
            viewModel.InitiateBlockSlots(3);
        }
        /// <summary>
        /// Same as the No Tee Times methods above, but it creates a TurnTimesOnlyBlock.
        /// </summary>
        private void Back_Turn_Times_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Turn Times Only Block";
            viewModel.blockType = "TurnTimesOnlyBlock";
            viewModel.InitiateBlockSlots(2);
        }
        private void Front_Turn_Times_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Turn Times Only Block";
            viewModel.blockType = "TurnTimesOnlyBlock";
            viewModel.InitiateBlockSlots(1);
        }

        private void Middle_Turn_Times_MenuItem_Click()
        {
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Turn Times Only Block";
            viewModel.blockType = "TurnTimesOnlyBlock";
            viewModel.InitiateBlockSlots(3);
        }

        /// <summary>
        /// Starts a group reservation on the front nine; HoleGroup18 must be set before the call,
        /// as in the slot menu handler above.
        /// </summary>
        private void Front_BookMultipleSlots_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            viewModel.HoleGroup18 = "front";
            viewModel.InitiateBookMultipleSlots(1);
        }
            
        private void Middle_BookMultipleSlots_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            viewModel.HoleGroup18 = "middle";
            viewModel.InitiateBookMultipleSlots(3);
        }
            
        /// <summary>
        /// Handles AfterAdd from the golf outing popups opened by the front and back menus. It
        /// closes the popup and reloads only when a popup is held in the field.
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
        /// Opens a new golf outing popup filled in from the selected front-nine slot.
        /// </summary>
        private void Front_GolfOuting_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlot;
            addGolfOutingEventPopup = new AddGolfOutingEventPopup();
            addGolfOutingEventPopup.viewModel = new AddGolfOutingEventPopupViewModel(EventAggregator);

            // Formatting to "yyyy-MM-dd" and parsing back drops the time part, so the start date
            // falls at midnight of the slot's day, while EventStartTime keeps the clock time. For
            // example, a slot at 07:30 gives that day at 00:00 and a start time of 07:30.
            addGolfOutingEventPopup.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addGolfOutingEventPopup.viewModel.EventEndTime = slot.End.TimeOfDay;
            // The popup binds to the view model given here, so its values must all be set before
            // ShowDialog.
            addGolfOutingEventPopup.DataContext = addGolfOutingEventPopup.viewModel;
            addGolfOutingEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd3;
            addGolfOutingEventPopup.Owner = Application.Current.MainWindow;
            addGolfOutingEventPopup.ShowDialog();
        }
      
        
       
        /// <summary>
        /// Handles AfterAdd from the league window: it closes the window and reloads the tee sheet
        /// only when a window is held in the field.
        /// </summary>
        public void AddEventPopupViewModel_AfterAdd4(object sender, EventArgs e)
        {
            if (addgolfleague != null)
            {
                addgolfleague.Close();
                viewModel.GetData();
            }
        }

        /// <summary>
        /// Opens a new golf league window filled in from the selected front-nine slot. A null event
        /// tells the window to create a league instead of editing one, and the other tabs stay off
        /// until the league exists.
        /// </summary>
        private void Front_GolfLeague_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlot;
            addgolfleague = new AddGolfLeague(null,EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = false;
            addgolfleague.viewModel.EventStartDate = System.Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventDay = slot.Start.DayOfWeek;

            // Ticks the checkbox for the slot's weekday, taken from DayOfWeek's English name; all
            // seven days have a case, so exactly one box is ticked.
            switch (addgolfleague.viewModel.EventDay.ToString())
            {
                case "Sunday":
                    addgolfleague.viewModel.IsCheckedSunday = true;
                    break;
                case "Monday":
                    addgolfleague.viewModel.IsCheckedMonday = true; ;
                    break;
                case "Tuesday":
                    addgolfleague.viewModel.IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    addgolfleague.viewModel.IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    addgolfleague.viewModel.IsCheckedThursday = true;
                    break;
                case "Friday":
                    addgolfleague.viewModel.IsCheckedFriday = true;
                    break;
                case "Saturday":
                    addgolfleague.viewModel.IsCheckedSaturday = true;
                    break;
            }

            addgolfleague.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addgolfleague.viewModel.EventEndTime = slot.End.TimeOfDay;
            addgolfleague.DataContext =addgolfleague.viewModel;
            // Unlike the outing popup, AfterAdd is taken from the window itself and not from its
            // view model.
            addgolfleague.AfterAdd += AddEventPopupViewModel_AfterAdd4;
            addgolfleague.Owner = Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }
        /// <summary>
        /// Same as the front golf outing handler, but it takes the selected back-nine slot,
        /// SelectedSlotBack.
        /// </summary>
        private void Back_GolfOuting_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlotBack;
            addGolfOutingEventPopup = new AddGolfOutingEventPopup();
            addGolfOutingEventPopup.viewModel = new AddGolfOutingEventPopupViewModel(EventAggregator);

            addGolfOutingEventPopup.viewModel.EventStartDate = Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addGolfOutingEventPopup.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addGolfOutingEventPopup.viewModel.EventEndTime = slot.End.TimeOfDay;
            addGolfOutingEventPopup.DataContext = addGolfOutingEventPopup.viewModel;
            addGolfOutingEventPopup.viewModel.AfterAdd += AddEventPopupViewModel_AfterAdd3;
            addGolfOutingEventPopup.Owner = Application.Current.MainWindow;
            addGolfOutingEventPopup.ShowDialog();
        }
        /// <summary>
        /// Same as the front golf league handler, but it takes the selected back-nine slot,
        /// SelectedSlotBack.
        /// </summary>
        private void Back_GolfLeague_Event_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Slot slot = viewModel.SelectedSlotBack;
            addgolfleague = new AddGolfLeague(null,EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = false;
            addgolfleague.viewModel.EventStartDate = System.Convert.ToDateTime(slot.Start.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventDay = slot.Start.DayOfWeek;

            switch (addgolfleague.viewModel.EventDay.ToString())
            {
                case "Sunday":
                    addgolfleague.viewModel.IsCheckedSunday = true;
                    break;
                case "Monday":
                    addgolfleague.viewModel.IsCheckedMonday = true; ;
                    break;
                case "Tuesday":
                    addgolfleague.viewModel.IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    addgolfleague.viewModel.IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    addgolfleague.viewModel.IsCheckedThursday = true;
                    break;
                case "Friday":
                    addgolfleague.viewModel.IsCheckedFriday = true;
                    break;
                case "Saturday":
                    addgolfleague.viewModel.IsCheckedSaturday = true;
                    break;
            }
            
            addgolfleague.viewModel.EventEndDate = Convert.ToDateTime(slot.End.ToString("yyyy-MM-dd"));
            addgolfleague.viewModel.EventStartTime = slot.Start.TimeOfDay;
            addgolfleague.viewModel.EventEndTime = slot.End.TimeOfDay;
            addgolfleague.DataContext = addgolfleague.viewModel;
            addgolfleague.AfterAdd += AddEventPopupViewModel_AfterAdd4;
            addgolfleague.Owner = Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }
        private void Back_BookMultipleSlots_MenuItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            viewModel.HoleGroup18 = "back";
            viewModel.InitiateBookMultipleSlots(2);
        }

        /// <summary>
        /// Clears the open flag before closing the dialog, so the view model does not still show
        /// the dialog as open.
        /// </summary>
        private void BookMultipleSlotsClose_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsBookMultipleSlotsOpen = false;
            BookMultipleSlotsDialog.Close();
        }
        #endregion

        /// <summary>
        /// Adds a booking on the front nine (hole group 1) at the time stored in the button's Tag,
        /// on the view model's selected date.
        /// </summary>
        private void Add_RadButton_Left_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is parsed with the invariant culture, so the time text reads the same
            // whatever the machine's regional settings are.
            DateTime dt = Convert.ToDateTime((sender as Telerik.Windows.Controls.RadButton).Tag as string, CultureInfo.InvariantCulture);
            DateTime dtNew = new DateTime(viewModel.SelectedDate.Year, viewModel.SelectedDate.Month, viewModel.SelectedDate.Day, dt.Hour, dt.Minute, 0);
            // Only the Minutes part of the interval is used. For example, with Tag "07:30" and a
            // 10-minute interval, the text "00:10:00" is parsed and the booking runs from 07:30 to
            // 07:40.
            DateTime dtNewEnd = dtNew.Add(TimeSpan.Parse("00:" + viewModel.Interval.Interval.Minutes.ToString() + ":00"));
            int holeGroup = 1;
            ShowAddTeeBookingDialog(viewModel, dtNew, dtNewEnd, holeGroup);
            // isDirty is reset after the dialog call returns, so the next dialog opens without
            // unsaved changes flagged.
            EditAppointmentDialogViewModel.isDirty = false;
        }
        private void Add_RadButton_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marks the double-click as handled in the preview phase, so handlers higher in the
            // tree do not also receive it from this button.
            e.Handled = true;
        }
        /// <summary>
        /// Same as the left button, but it books on the back nine (hole group 2).
        /// </summary>
        private void Add_RadButton_Right_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            DateTime dt = Convert.ToDateTime((sender as Telerik.Windows.Controls.RadButton).Tag as string, CultureInfo.InvariantCulture);
            DateTime dtNew = new DateTime(viewModel.SelectedDate.Year, viewModel.SelectedDate.Month, viewModel.SelectedDate.Day, dt.Hour, dt.Minute, 0);
            DateTime dtNewEnd = dtNew.Add(TimeSpan.Parse("00:" + viewModel.Interval.Interval.Minutes.ToString() + ":00"));
            int holeGroup = 2;
            ShowAddTeeBookingDialog(viewModel, dtNew, dtNewEnd, holeGroup);
            EditAppointmentDialogViewModel.isDirty = false;
        }

        private void NumberOfGolflerTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Once the box holds five characters, every key is swallowed, which keeps the field to
            // at most five characters.
            if(NumberOfGolflerTextBox.Text.Length == 5)
            {
                e.Handled = true;
                return;
            }

            handleForNonNumericKey(e);            

        }

        /// <summary>
        /// Lets only the top-row and keypad digits through; marking KeyDown as handled stops any
        /// other key from reaching the text box as input.
        /// </summary>
        public static void handleForNonNumericKey(KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                return;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void GroupPrice1TextBox_KeyDown(object sender, KeyEventArgs e)
        {

            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        /// <summary>
        /// Filters keys for a decimal field: digits, the four arrow keys and Backspace pass, and a
        /// point (keypad or main keyboard) passes only while the text has none. For example, with
        /// "12.5" a second "." is rejected, but "7" gives "12.57".
        /// </summary>
        internal static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            var key = e.Key;

            if (key == Key.Decimal || key == Key.OemPeriod)
            {
                // The sender must be a TextBox, since its text is read to look for an existing
                // point.
                if ((sender as System.Windows.Controls.TextBox).Text.Contains(".")) e.Handled = true;
            }
            else if (
                (e.Key >= Key.D0 && e.Key <= Key.D9)
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                || e.Key == Key.Down
                || e.Key == Key.Up
                || e.Key == Key.Right
                || e.Key == Key.Left
                || e.Key == Key.Back
                )
            {
                return;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void GroupPrice2TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {
           
        }

        /// <summary>
        /// Starts check-in for a group booking using the pricing option whose GroupId is 1. The
        /// booking is looked up by the slot's Id in the tee bookings held in ApplicationData.
        /// </summary>
        private void CheckinPrice1GroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;
            var groupSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            var groupPrice = groupSlot.TeeGroupBookingPricingOptions.FirstOrDefault(x => x.GroupId == 1);
            // With no GroupId 1 option, the user is told and no PIN is asked for.
            if (groupPrice == null)
            {
                MessageBox.Show("Group Price not available");
                return;
            }
            
            ExecuteWithPinIfRequired(() =>
            {
                // The slot's start and end are parsed and reduced to times of day; the holes, tee
                // date, rack rate and booking id come from the cached group booking.
                viewModel.GetGroupPircePlans(viewModel.Group2PricePlan, groupSlot.TeeGroupBooking.Holes, Convert.ToDateTime(groupSlot.StartTime).TimeOfDay, Convert.ToDateTime(groupSlot.EndTime).TimeOfDay, groupSlot.TeeGroupBooking.TeeDate, groupPrice, groupPrice.RackRateId, groupSlot.TeeGroupBooking.ID);
            });
        }
    }
}

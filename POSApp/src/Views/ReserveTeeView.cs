/*
 * Handles the context-menu, grid and dialog events of a tee-time scheduling view. The events cover
 * group-booking check-in at a chosen price group, split reserve, repeat bookings, copy, cut and
 * paste of single and group bookings, and customer-profile and membership lookups for players in
 * an edit-appointment popup. Many handlers read the clicked item from the sender's Tag or
 * DataContext, build a request object and pass it to viewModel or editAppointmentDialogVm, often
 * inside ExecuteWithPinIfRequired. Group slots are looked up by id in the day's bookings held on
 * ApplicationData.Instance. Copy and cut leave TeeGroupBookingCloneData set or null, and Paste
 * reads it later to choose between the group-booking and single-booking paste paths.
 */
using MenuItem = System.Windows.Controls.MenuItem;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using Microsoft.Practices.Prism.Events;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Models;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTee.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        private void CheckinPrice2GroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag carries the slot it was built for, and only its Id is used to
            // find the matching group slot in the day's bookings.
            var slotVal = (sender as MenuItem).Tag;
            var slot = slotVal as TeeBlockSlot;

            var groupSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            // Unlike the price 3 and 4 handlers, this match takes the first group 2 option whether
            // or not it is the default price.
            var groupPrice = groupSlot.TeeGroupBookingPricingOptions.FirstOrDefault(x => x.GroupId == 2);
            // With no option for this group the user is told and the handler returns before any
            // PIN prompt or view-model call.
            if (groupPrice == null)
            {
                System.Windows.MessageBox.Show("Group Price not available");
                return;
            }

            ExecuteWithPinIfRequired(() =>
            {
                // Start and end times are stored as strings on the slot, so they are converted to
                // DateTime and reduced to time of day. For example, a StartTime of "07:30" becomes
                // 07:30:00.
                viewModel.GetGroupPircePlans(
                          viewModel.Group2PricePlan,
                          groupSlot.TeeGroupBooking.Holes,
                          Convert.ToDateTime(groupSlot.StartTime).TimeOfDay,
                          Convert.ToDateTime(groupSlot.EndTime).TimeOfDay,
                          groupSlot.TeeGroupBooking.TeeDate,
                          groupPrice,
                          groupPrice.RackRateId,
                          groupSlot.TeeGroupBooking.ID);
            });

        }

        private void CheckinPrice3GroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slotVal = (sender as MenuItem).Tag;
            var slot = slotVal as TeeBlockSlot;
            var groupSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            // Only a non-default pricing option in group 3 qualifies, so a default-price group 3
            // option still leads to the "not available" message.
            var groupPrice = groupSlot.TeeGroupBookingPricingOptions.FirstOrDefault(x => x.DefaultPrice == false && x.GroupId == 3);
            if (groupPrice == null)
            {
                System.Windows.MessageBox.Show("Group Price not available");
                return;
            }

            ExecuteWithPinIfRequired(() =>
             {
                 // Unlike group 2, groups 3 and 4 check in straight to a POS order with the chosen
                 // option, without building price plans.
                 viewModel.CheckinTeeGroupBookingCheckinToPOSOrder(
                          groupPrice);
             });
        }

        private void CheckinPrice4GroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var slotVal = (sender as MenuItem).Tag;
            var slot = slotVal as TeeBlockSlot;
            var groupSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            // Same lookup as group 3, but for group 4 and again restricted to non-default options.
            var groupPrice = groupSlot.TeeGroupBookingPricingOptions.FirstOrDefault(x => x.DefaultPrice == false && x.GroupId == 4);
            if (groupPrice == null)
            {
                System.Windows.MessageBox.Show("Group Price not available");
                return;
            }
            ExecuteWithPinIfRequired(() =>
            {
                viewModel.CheckinTeeGroupBookingCheckinToPOSOrder(
                         groupPrice);
            });

        }

        /// <summary>
        /// Searches the visual tree depth-first and returns the first element of type T. When
        /// childName is empty, the first T found wins. When a name is given, a T with another name
        /// is not returned but its own children are still searched. For example, looking for Button
        /// "Ok" inside a Button "Cancel" that holds it still finds "Ok". The result is null when
        /// nothing matches or parent is null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var childType = child as T;
                // A child that is not a T may still contain one, so its subtree is searched, and
                // the loop stops at the first hit.
                if (childType == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        foundChild = FindChild<T>(child, childName);

                        if (foundChild != null)
                            break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// Deletes the selected player through the dialog's command, then checks the serial-number
        /// entry that matches the new last player. For example, 4 players become 3 and entry index
        /// 2 is checked.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            editAppointmentDialogVm.DeleteRowCommand.Execute(editAppointmentDialogVm.SelectedPlayer);
            editAppointmentDialogVm.PlrSerialNumLst[editAppointmentDialogVm.PlayerList.Count - 1].IsChecked = true;
        }

        private void CancelPopUp_Click(object sender, RoutedEventArgs e)
        {
            editAppointmentDialogVm.IsOpen = false;
        }

        /// <summary>
        /// Runs when a customer is picked from the autocomplete grid for the player being edited.
        /// Nothing happens without a dialog view model or a selected player.
        /// </summary>
        private void AutocompleteRadgrid_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                var radGrid = (sender as RadGridView);
                var selectedCustomer = radGrid.SelectedItem as CustomerData;

                if (editAppointmentDialogVm.SelectedPlayer != null && selectedCustomer != null)
                {
                    // A real pick clears the typed search text. A cleared selection leaves the
                    // text as it is.
                    editAppointmentDialogVm.SelectedPlayer.Search = null;
                }

                // This is assigned even when selectedCustomer is null, so clearing the grid
                // selection also clears the player's customer.
                editAppointmentDialogVm.SelectedPlayer.SelectedCustomer = selectedCustomer;

                // Players with GId 1 cause the whole player list to be refreshed. Any other player
                // only has its own price recalculated.
                if (editAppointmentDialogVm.SelectedPlayer.GId == 1)
                {
                    editAppointmentDialogVm.RefreshPlayerList(false, false);
                }
                else
                {
                    editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer);
                }

                // The player handlers are rebuilt from the current player count after any change
                // above.
                editAppointmentDialogVm.GeneratePlayerHandler(editAppointmentDialogVm.PlayerList.Count());
            }
        }

        private void Group_Checkin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // The Tag is cast directly, so it must hold a customAppt. The cast happens inside
                // the delegate, after the PIN step.
                var tag = (customAppt)(((RadMenuItem)sender).Tag);
                (this.DataContext as ReserveTeeViewModel).InitiatePartialCheckinTeeBooking(tag);
            });
        }

        private void Group_Quick_Checkin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                var tag = (customAppt)(((RadMenuItem)sender).Tag);
                (this.DataContext as ReserveTeeViewModel).InitiatePartialQuickCheckinTeeBooking(tag);
            });
        }

        private void SplitReserve_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // A null result means there is no view model or interval, and the split reserve
                // then stops here.
                var requestData = GetRequestObjectForMultipleSplitReserve(sender, e);
                if (requestData == null)
                {
                    return;
                }

                // This falls back to 0 when no pin-lock user is set or its Id is not numeric. The
                // group paste uses null for the same case.
                long currentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinLockUserId) ? pinLockUserId : 0;
                long currentUserId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
                long? currentTerminalId = ApplicationData.Instance.CurrentTerminal.Id;

                // The same user, pin-lock user and terminal are stamped onto every booking in the
                // batch.
                foreach (var item in requestData)
                {
                    item.CurrentPinLockAdminUserId = currentPinLockAdminUserId;
                    item.AdminUserId = currentUserId;
                    item.TerminalId = currentTerminalId;
                };

                viewModel.InitiateSplitReserveForMultipeTeeBooking(requestData);
            });
        }

        private List<TeeBookingSplit> GetRequestObjectForMultipleSplitReserve(object sender, RoutedEventArgs e)
        {
            // The right-clicked appointment is read from the menu item's DataContext proxy and is
            // only used when nothing is multi-selected.
            var selectedAppointment = ((sender as RadMenuItem).DataContext as AppointmentItemProxy).Appointment as customAppt;

            // This returns null when there is no view model or interval, and the split reserve
            // then does nothing.
            if (viewModel == null || viewModel.Interval == null)
            {
                return null;
            }

            // The multi-selection is preferred, so the right-clicked booking alone is split only
            // when no appointments are selected.
            var appointments = viewModel.SelectedAppointments.ToList();

            if (!appointments.Any())
            {
                appointments.Add(selectedAppointment);
            }
            List<TeeBookingSplit> selectedBookingRecords = new List<TeeBookingSplit>();
            foreach (var appointment in appointments)
            {
                // Null entries, such as a proxy whose appointment is not a customAppt, are skipped
                // rather than sent.
                if (appointment != null)
                    selectedBookingRecords.Add(new TeeBookingSplit()
                    {
                        ID = appointment.TeeBookingId,
                        IsVirtual = appointment.IsVirtual,
                        TeeDate = appointment.AppointmentDate
                    });
            }

            return selectedBookingRecords;
        }

        /// <summary>
        /// Opens the repeat-booking dialog modally for the clicked appointment proxy.
        /// </summary>
        private void Repeat_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            AppointmentItemProxy menuItem = (sender as RadMenuItem).DataContext as AppointmentItemProxy;

            RepeatBookingWindow window = new RepeatBookingWindow();
            window.Owner = System.Windows.Application.Current.MainWindow;

            var vm = new RepeatBookingViewModel(menuItem);
            window.DataContext = vm;

            // When the repeat is done the dialog closes and a reload of the tee sheet is queued on
            // the dispatcher, so it runs after this callback and the window close have finished.
            vm.AfterDone += (s, args) =>
            {
                window.Close();
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.viewModel.GetData(null, false);
                }));
            };
            window.ShowDialog();
        }

        private void Copy_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // A single-booking copy clears the group clone, so a later Paste takes the
                // single-booking path.
                TeeGroupBookingCloneData = null;
                var requestData = GetRequestObjectForCopyAndCut(sender, e, "Copy");
                // The selected bookings go to the view model tagged "Copy". A null list is passed
                // on when there is no view model or interval.
                viewModel.TeeBookingSaveToMemory(requestData);
            });

        }

        private void Cut_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // Same as copy but tagged "Cut", and it also sends a later Paste down the
                // single-booking path.
                TeeGroupBookingCloneData = null;
                var requestData = GetRequestObjectForCopyAndCut(sender, e, "Cut");
                viewModel.TeeBookingSaveToMemory(requestData);
            });
        }

        /// <summary>
        /// Paste is driven by the menu item: its Header must read "Paste" and its Tag names the
        /// schedule view that was clicked.
        /// </summary>
        private void Paste_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as RadMenuItem).Header.ToString() == "Paste")
            {
                // Each schedule view maps to a hole group: ScheduleView is "front", ScheduleView1
                // is "back" and ScheduleView2 is "middle". A Tag matching none of them does
                // nothing.
                if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView")
                {
                    // A null group clone means the last copy or cut was of single bookings, or
                    // that no group slot was found.
                    if (TeeGroupBookingCloneData == null)
                    {
                        TeeBooking_PasteClick(scheduleView, null, "front");
                    }
                    else if (TeeGroupBookingCloneData != null)
                    {
                        TeeGroupBooking_PasteClick(scheduleView, null, "front");
                    }
                }
                else if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView1")
                {
                    if (TeeGroupBookingCloneData == null)
                    {
                        TeeBooking_PasteClick(ScheduleView1, null, "back");
                    }
                    else if (TeeGroupBookingCloneData != null)
                    {
                        TeeGroupBooking_PasteClick(ScheduleView1, null, "back");
                    }
                }
                else if ((sender as RadMenuItem).Tag.ToString() == "ScheduleView2")
                {
                    if (TeeGroupBookingCloneData == null)
                    {
                        TeeBooking_PasteClick(ScheduleView2, null, "middle");
                    }
                    else if (TeeGroupBookingCloneData != null)
                    {
                        TeeGroupBooking_PasteClick(ScheduleView2, null, "middle");
                    }
                }
            }
        }

        private void Copy_TeeGroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                // The request builder also stores the clone in TeeGroupBookingCloneData, which is
                // what makes Paste take the group path.
                var requestData = GetRequestObjectForCopyAndCutTeeGroupBooking(sender, e, "Copy");
                viewModel.TeeGroupBookingSaveToMemory(requestData);
            });
        }

        private void Cut_TeeGroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteWithPinIfRequired(() =>
            {
                var requestData = GetRequestObjectForCopyAndCutTeeGroupBooking(sender, e, "Cut");
                viewModel.TeeGroupBookingSaveToMemory(requestData);
            });
        }

        /// <summary>
        /// The group booking copied or cut last; null when the last copy or cut was of single
        /// bookings, so Paste takes the single-booking path.
        /// </summary>
        private TeeGroupBookingClone TeeGroupBookingCloneData;

        private bool IsGolfLeagueChekinMode;

        /// <summary>
        /// The cells selected in the distribution engine sheet.
        /// </summary>
        private List<GridViewCellInfo> SelectedChannelViewCells;

        private POSApp.Common.ViewMode ViewMode = POSApp.Common.ViewMode.Normal;

        /// <summary>
        /// The slot whose menu was clicked, while its handlers run.
        /// </summary>
        private TeeBlockSlot menuSlot;

        /// <summary>
        /// Pastes the remembered single bookings into the slot selected on the given schedule view,
        /// under the given hole group. The mouse event argument is not used.
        /// </summary>
        private void TeeBooking_PasteClick(object sender, MouseButtonEventArgs e, string holeGroup)
        {
            var scheduleView = sender as RadScheduleView;
            var model = scheduleView?.DataContext as ReserveTeeViewModel;
            // Without the view's ReserveTeeViewModel or its interval, the paste is silently
            // skipped.
            if (model == null || model.Interval == null)
            {
                return;
            }
            Slot holeTimeSlot = scheduleView.SelectedSlot;
            if (holeTimeSlot == null)
            {
                // The alert is queued on the dispatcher, so it shows after this click handler
                // returns.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RadWindow.Alert(new TextBlock() { Text = "Slot not found", TextWrapping = TextWrapping.Wrap, Width = 250 });
                }));
                return;
            }
            // Only the target slot is sent, with its date formatted as yyyy-MM-dd (for example
            // 2024-03-05 style). Which bookings are pasted is decided by the view model from what
            // it saved earlier.
            model.PasteTeeBooking(new TeeBookingClone()
            {
                EndTime = holeTimeSlot.End.TimeOfDay,
                StartTime = holeTimeSlot.Start.TimeOfDay,
                TeeDate = holeTimeSlot.Start.Date.ToString("yyyy-MM-dd"),
                HoleGroup = holeGroup,
                CurrentTerminalId = ApplicationData.Instance.CurrentTerminal.Id,
            });
        }

        /// <summary>
        /// Pastes the remembered group booking into the selected slot. When the copied group's
        /// times are known, the new end time is stretched so that the pasted block keeps the copied
        /// length.
        /// </summary>
        private void TeeGroupBooking_PasteClick(object sender, MouseButtonEventArgs e, string holeGroup)
        {
            if (sender is RadScheduleView)
            {
                var scheduleView = sender as RadScheduleView;
                // This local shadows the viewModel field and is taken from the schedule view's
                // DataContext instead.
                var viewModel = (sender as RadScheduleView).DataContext as ReserveTeeViewModel;

                if (viewModel.Interval == null)
                {
                    return;
                }

                Slot holeTimeSlot = scheduleView.SelectedSlot;

                if (holeTimeSlot != null)
                {
                    if (ApplicationData.Instance.CopiedTeeGroupBooking != null)
                    {
                        // Only the TimeSpan's Minutes component is used, so an interval of 00:08
                        // gives 8 minutes.
                        var minInverval = TimeSpan.FromMinutes(viewModel.Interval.Interval.Minutes);
                        var startTime = ApplicationData.Instance.CopiedTeeGroupBooking.StartTime.Value;
                        var endTime = ApplicationData.Instance.CopiedTeeGroupBooking.EndTime.Value;
                        // The selected slot already covers one interval, so one interval is taken
                        // off the copied length. For example, a copy from 10:00 to 10:30 with a
                        // 10-minute interval gives 20 minutes, and a 14:00–14:10 slot then ends at
                        // 14:30.
                        var requiredDifference = endTime.Subtract(startTime);
                        requiredDifference = requiredDifference.Subtract(minInverval);

                        var requestDataTeeGroupBooking = new TeeGroupBookingClone()
                        {

                            EndTime = holeTimeSlot.End.TimeOfDay.Add(requiredDifference),
                            StartTime = holeTimeSlot.Start.TimeOfDay,
                            TeeDate = holeTimeSlot.Start.Date.ToString("yyyy-MM-dd"),
                            HoleGroup = holeGroup,
                            CurrentTerminalId = ApplicationData.Instance.CurrentTerminal.Id,
                            CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinLockUserId) ? pinLockUserId : (long?)null,
                            CurrentUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),

                        };
                        viewModel.PasteTeeGroupBooking(requestDataTeeGroupBooking);
                    }
                    else
                    {
                        // Without copied group times on ApplicationData, the pasted group takes
                        // exactly the selected slot's start and end.
                        var requestDataTeeGroupBooking = new TeeGroupBookingClone()
                        {

                            EndTime = holeTimeSlot.End.TimeOfDay,
                            StartTime = holeTimeSlot.Start.TimeOfDay,
                            TeeDate = holeTimeSlot.Start.Date.ToString("yyyy-MM-dd"),
                            HoleGroup = holeGroup,
                            CurrentTerminalId = ApplicationData.Instance.CurrentTerminal.Id,
                            CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinLockUserId) ? pinLockUserId : (long?)null,
                            CurrentUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),

                        };
                        viewModel.PasteTeeGroupBooking(requestDataTeeGroupBooking);
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert(new TextBlock() { Text = "Slot not found", TextWrapping = TextWrapping.Wrap, Width = 250 });
                    }));
                }
                // Marks a mouse event handled when one is passed. The Paste menu calls this method
                // with null.
                if (e != null) { e.Handled = true; }
            }
        }
        public void SetViewModel(DateTime start, int teeBookingId, TeeBookingRepetitionRule teeBookingRepetitionRule)
        {
        }

        private void BtnDone_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ScheduleView1_AppointmentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        //textbox to open keyboard function 
        private void Textbox_TouchEnter(object sender, TouchEventArgs e)
        {
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\Ink\TabTip.exe");
        }

        private void RadDateTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }

        /// <summary>
        /// The button's CommandParameter holds the player row. Only a positive CustomerId opens a
        /// profile, and anything else counts as anonymous.
        /// </summary>
        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            PlayerDetail player = (sender as Button).CommandParameter as PlayerDetail;
            if (player.CustomerId != null && player.CustomerId > 0)
            {
                OpenCustomerProfilePopup((int)player.CustomerId);
            }
            else
            {
                System.Windows.MessageBox.Show("Anonymous customer.");
            }
        }

        /// <summary>
        /// Builds one clone request per booking to copy or cut. It uses the multi-selection when
        /// there is one and otherwise the right-clicked appointment, skipping null entries. It
        /// returns null when there is no view model or interval.
        /// </summary>
        private List<TeeBookingClone> GetRequestObjectForCopyAndCut(object sender, RoutedEventArgs e, string cloneType)
        {
            var selectedAppointment = ((sender as RadMenuItem).DataContext as AppointmentItemProxy).Appointment as customAppt;

            if (viewModel == null || viewModel.Interval == null)
            {
                return null;
            }

            var appointments = viewModel.SelectedAppointments.ToList();

            if (!appointments.Any())
            {
                appointments.Add(selectedAppointment);
            }
            List<TeeBookingClone> selectedBookingRecords = new List<TeeBookingClone>();
            foreach (var appointment in appointments)
            {
                if (appointment != null)
                    selectedBookingRecords.Add(new TeeBookingClone()
                    {
                        CloneType = cloneType,
                        EndTime = appointment.End.TimeOfDay,
                        StartTime = appointment.Start.TimeOfDay,
                        TeeBookingId = appointment.TeeBookingId,
                        HoleGroup = appointment.HoleGroup,
                        TeeDate = appointment.AppointmentDate.ToString("yyyy-MM-dd")
                    });
            }
            return selectedBookingRecords;
        }

        /// <summary>
        /// Builds the clone request for the group slot in the menu item's Tag. It also stores the
        /// result in TeeGroupBookingCloneData, so the next Paste takes the group path when a slot
        /// is found.
        /// </summary>
        private TeeGroupBookingClone GetRequestObjectForCopyAndCutTeeGroupBooking(object sender, RoutedEventArgs e, string cloneType)
        {
            var slotVal = (sender as MenuItem).Tag;
            var slot = slotVal as TeeBlockSlot;

            var selectedAppointment = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            TeeGroupBookingClone selectedBookingRecord = null;

            if (selectedAppointment != null)
            {
                // This early return leaves TeeGroupBookingCloneData as it was, unlike the
                // slot-not-found case, which stores null.
                if (viewModel == null || viewModel.Interval == null)
                {
                    return null;
                }
                selectedBookingRecord = new TeeGroupBookingClone()
                {
                    CloneType = cloneType,
                    EndTime = TimeSpan.Parse(selectedAppointment.EndTime),
                    StartTime = TimeSpan.Parse(selectedAppointment.StartTime),
                    TeeGroupBookingId = selectedAppointment.TeeGroupBooking.ID,
                    HoleGroup = selectedAppointment.HoleGroup
                };
            }
            TeeGroupBookingCloneData = selectedBookingRecord;
            return selectedBookingRecord;
        }

        /// <summary>
        /// Opens the profile of the booking's organiser; an anonymous organiser has none.
        /// </summary>
        private void ViewCustomerProfileOnBooking(customAppt appointment)
        {
            // Prefers the member flagged as organiser and falls back to the first member. A null
            // appointment or an empty member list leads to the anonymous message.
            var organiser = appointment?.MemBerList?.FirstOrDefault(m => m.IsOrganiser) ?? appointment?.MemBerList?.FirstOrDefault();
            if (organiser?.CustomerId != null && organiser.CustomerId > 0)
            {
                OpenCustomerProfilePopup((int)organiser.CustomerId);
            }
            else
            {
                System.Windows.MessageBox.Show("Anonymous customer.");
            }
        }

        /// <summary>
        /// Opens the customer's profile popup modally. If a save succeeded, the saved details are
        /// copied onto the player being edited in the appointment popup.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            long customerIdLong = Convert.ToInt64(customerId);

            AddCustomerPopUp customerPopup = new AddCustomerPopUp(customerIdLong, this.EventAggregator);
            customerPopup.Owner = System.Windows.Application.Current.MainWindow;
            // While the popup is open, each profile update makes After_Update reprice the selected
            // player.
            customerPopup.viewModel.AfterUpdate += After_Update;

            var dialogresult = customerPopup.ShowDialog();

            // The copy-back happens only when the dialog closes with a false result and the popup
            // reports a successful general save.
            if (dialogresult.Value == false)
            {
                if (customerPopup.viewModel.IsGeneralSaveSuccess)
                {
                    // The new CustomerData is filled from the popup's customer, with GolferID set
                    // to 0 and CustomerId narrowed to int.
                    var custDet = new CustomerData();
                    {
                        custDet.LastName = customerPopup.viewModel.Customer.LastName;
                        custDet.FirstName = customerPopup.viewModel.Customer.FirstName;
                        custDet.Email = customerPopup.viewModel.Customer.Email;
                        custDet.MobileNo = customerPopup.viewModel.Customer.MobileNo;
                        custDet.GolferID = 0;
                        custDet.CustomerId = (int)(customerPopup.viewModel.CustomerId);
                        custDet.CourseMemberShip = customerPopup.viewModel.CourseMemberShip;
                    }

                    // When no appointment popup or selected player exists, the saved details are
                    // not applied anywhere.
                    if (editAppointmentDialogVm != null)
                    {
                        if (editAppointmentDialogVm.SelectedPlayer != null)
                            editAppointmentDialogVm.SelectedPlayer.SelectedCustomer = custDet;
                    }
                }
            }
        }

        /// <summary>
        /// Reprices the selected player after a profile change, so that membership-based prices
        /// follow the edited customer.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer);
            }
        }

        /// <summary>
        /// Fetches membership details for a positive customer id within the selected course's club
        /// and applies the first record to the selected player. A null or non-positive id does
        /// nothing.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (restResponse) =>
                {
                    // A response with no content leaves membershipDetails null, so the player is
                    // left unchanged.
                    var membershipDetails = restResponse?.Content == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<memberShipData>>(restResponse.Content);
                    if (membershipDetails != null)
                    {
                        if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
                        {
                            memberShipData customerData = membershipDetails[0];
                            if (customerData != null)
                            {
                                // The retrieved flag is cleared while fields are being replaced
                                // and set again at the end, so readers can tell when a full set
                                // has been applied.
                                editAppointmentDialogVm.SelectedPlayer.IsMembershipDetailsRetrieved = false;
                                // Only a membership of type "Number" carries an emboss number and
                                // POS status. For other types both values are cleared.
                                if (customerData.Membership.Type.Equals("Number"))
                                {
                                    editAppointmentDialogVm.SelectedPlayer.EmbossNo = customerData.Membership.EmbossNumber;
                                    editAppointmentDialogVm.SelectedPlayer.CurrentStatus = customerData.MemberPosStatus;
                                }
                                else
                                {
                                    editAppointmentDialogVm.SelectedPlayer.EmbossNo = null;
                                    editAppointmentDialogVm.SelectedPlayer.CurrentStatus = null;
                                }
                                editAppointmentDialogVm.SelectedPlayer.Cart = customerData.Membership.Cart;
                                editAppointmentDialogVm.SelectedPlayer.Trolley = customerData.Membership.Trolley;
                                // Only the first date restriction is kept, and it is null when
                                // there are none.
                                editAppointmentDialogVm.SelectedPlayer.DateRestrictions = customerData.DateRestrictions?.FirstOrDefault();
                                editAppointmentDialogVm.SelectedPlayer.IsMembershipDetailsRetrieved = true;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Finds the schedule view that owns the context menu and shows the profile of its selected
        /// appointment.
        /// </summary>
        private void ViewCustomerProfile_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RadMenuItem menuItem = sender as RadMenuItem;
            customAppt appointment = null;

            if (menuItem != null)
            {
                // Get the ContextMenu from the CommandParameter
                RadContextMenu contextMenu = menuItem.CommandParameter as RadContextMenu;

                if (contextMenu != null)
                {
                    // Get the Grid from the ContextMenu.UIElement property
                    // Get the parent Scheduler by asking the Grid
                    Grid grid = contextMenu.UIElement as Grid;
                    // The context menu is attached to a Grid inside the schedule view, so its
                    // RadScheduleView is found by walking up from that Grid.
                    RadScheduleView scheduler = this.GetVisualParent<RadScheduleView>(grid);

                    object clicked = ((FrameworkElement)scheduler).DataContext;

                    // Show the customer profile for the selected appointment.
                    appointment = ((RadScheduleView)scheduler).SelectedAppointment as customAppt;
                    ViewCustomerProfileOnBooking(appointment);
                }
            }
        }
    }
}

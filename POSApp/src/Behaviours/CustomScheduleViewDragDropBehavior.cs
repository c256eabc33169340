/*
 * Customizes Telerik ScheduleView drag-and-drop so that moving a tee-booking appointment is sent
 * to the server through POSDataAccess.EditTeeBookingV2 and copied into the cached slots held by
 * ApplicationData.Instance. Drop picks one of two paths. When the current terminal requires a PIN,
 * ShowPinPopupAndDrop collects and validates an admin PIN and then calls
 * PerformDropWithPinValidation. Otherwise PerformDrop sends the edit straight away and also calls
 * base.Drop. Both paths build the same request and wrap the work in OnDragDropStart and
 * OnDragDropStop on ApplicationEventsCoordinator. Most outcomes end by raising
 * OnTeeBookingSlotUpdate and publishing an empty ViewModelCommunicationEvent. CanResize limits how
 * long a resized slot may be.
 */
#pragma warning disable CS8605
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.Views;

namespace POSApp.Behaviours
{
    public class CustomScheduleViewDragDropBehavior : ScheduleViewDragDropBehavior
    {     // Track if drag-drop is allowed without PIN (for follow-up after PIN entry)
        private bool allowDragDropWithoutPin = false;

        /// <summary>
        /// The imported aggregator is replaced by appointment.GetAllEvent at the start of each
        /// drop, so events go through the appointment's aggregator; every Publish call still
        /// null-checks it.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public int Interval { get; set; }
        public override IEnumerable<IOccurrence> ConvertDraggedData(object data)
        {
            return base.ConvertDraggedData(data);
        }

        public override bool CanDrop(DragDropState state)
        {
            return base.CanDrop(state);
        }

        public override void Drop(DragDropState state)
        {
            var terminal = ApplicationData.Instance.CurrentTerminal;
            // The PIN path runs only when a terminal exists and its RequiresPinOnAddEditPay is
            // true; a null terminal falls through to PerformDrop.
            if (terminal?.RequiresPinOnAddEditPay == true && !allowDragDropWithoutPin)
            {
                // Only the first dragged appointment and the first destination slot are used, so a
                // drag of several appointments moves one booking.
                var appointment = state.DraggedAppointments.First() as customAppt;
                var newSlot = state.DestinationSlots.First();
                string holeGroup = (newSlot != null ? ((System.Collections.ObjectModel.ObservableCollection<object>)newSlot.Resources).FirstOrDefault().ToString().ToLower() : null);
                holeGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == holeGroup).FirstOrDefault().Key?.ToLower() ?? holeGroup;
                
                // This path does not call base.Drop; the cached slot gets the new position only
                // after the server accepts the edit.
                ShowPinPopupAndDrop(appointment, newSlot.Start, newSlot.End, holeGroup);
            }
            else
            {
                allowDragDropWithoutPin = false;
                PerformDrop(state);
            }
        }

        /// <summary>
        /// Refuses repetition-booking drags before asking for a PIN, then shows the PIN dialog
        /// modally. The move itself is started from the Login click handler, and only after the
        /// server reports the PIN as valid.
        /// </summary>
        private void ShowPinPopupAndDrop(customAppt appointment, DateTime newStartTime, DateTime newEndTime, string holeGroup)
        {
            // Virtual bookings with any member carrying a TeePricingPlanId are refused here; no
            // start or stop events are raised because OnDragDropStart has not run yet on this
            // path.
            bool isVirtual = POSApp.Models.CommonFunctions.IsBookingVirtual(appointment.TeeBookingId);
            if (isVirtual && appointment.MemBerList != null)
            {
                if (appointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be dragged.");
                    }));
                    return;
                }
            }
            
            // Create and show PIN popup
            var pinPopup = new POSApp.DialogWindows.AdminUserPinPopup();
            pinPopup.Owner = Application.Current.MainWindow;
            
            // Hook into Login button click to validate PIN before dragging
            pinPopup.Login.Click += (s, args) =>
            {
                // Login stays disabled while the request is pending so a second click cannot send
                // another validation; the failure branches below enable it again.
                pinPopup.Login.IsEnabled = false;
                
                // Call validation API
                long? ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string pin = pinPopup.Pin;
                
                try
                {
                    POSDataAccess.GetUniqueIdentificationPin2(ClubId, pin, (response) =>
                    {
                        // Handling of the response is queued on the UI dispatcher because it
                        // touches the popup's controls and shows message boxes.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<UniquePinModel2>(response.Content);
                                
                                // Only Status 1 with record.Valid is accepted. Anything else,
                                // including a null result from deserialization, shows the server
                                // message or "Invalid PIN", enables Login again and clears the
                                // entered PIN.
                                if (apiResponse != null && apiResponse.Status == 1 && apiResponse.record.Valid)
                                {
                                    // The validated user is stored on ApplicationData before the
                                    // move, because PerformDropWithPinValidation reads
                                    // CurrentPinLockUser back to get the admin user id it sends
                                    // with the edit.
                                    var userDetails = apiResponse.record.User;
                                    if (userDetails != null)
                                    {
                                        // PIN is valid, set it globally
                                        ApplicationData.Instance.CurrentPinLockUser = userDetails;
                                        
                                        // Close PIN popup
                                        pinPopup.Close();
                                        
                                        // Now proceed with booking edit (which will use the validated PIN)
                                        PerformDropWithPinValidation(appointment, newStartTime, newEndTime, holeGroup, isVirtual);
                                    }
                                }
                                else
                                {
                                    pinPopup.Login.IsEnabled = true;
                                    MessageBox.Show(apiResponse?.Message ?? "Invalid PIN", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    pinPopup.ClearBtn_Click(null, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Parse or handling errors enable Login again but keep the entered
                                // PIN, unlike the invalid-PIN branch.
                                pinPopup.Login.IsEnabled = true;
                                MessageBox.Show($"Error: {ex.Message}", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    // This catch covers exceptions thrown while issuing the validation request;
                    // exceptions inside the callback are caught by the inner handler.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        pinPopup.Login.IsEnabled = true;
                        MessageBox.Show($"Error: {ex.Message}", "Fairway Desk", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                }
            };
            
            // ShowDialog blocks until the popup closes, and the Login handler closes it only after
            // a successful validation.
            pinPopup.ShowDialog();
        }

        /// <summary>
        /// Sends the move for an appointment whose PIN was just validated, using the times and hole
        /// group captured in Drop rather than a DragDropState. Every response branch and both catch
        /// blocks call OnDragDropStop, which matches the OnDragDropStart raised here.
        /// </summary>
        private void PerformDropWithPinValidation(customAppt appointment, DateTime newStartTime, DateTime newEndTime, string holeGroup, bool isVirtual)
        {
            ApplicationEventsCoordinator.Instance.OnDragDropStart();
            
            EventAggregator = appointment.GetAllEvent;
            
            // Get the cached PIN that was just validated
            long? CurrentPinLockAdminUserId = null;
            // A missing user or a non-numeric Id leaves the admin user id null, and the edit is
            // sent without one.
            if (ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long userId))
            {
                CurrentPinLockAdminUserId = userId;
            }
            long? TerminalId = ApplicationData.Instance.CurrentTerminal?.Id;

            // Times are formatted as HH:mm in the invariant culture, so a 2:05 PM start is sent as
            // "14:05" whatever the machine's locale. TeeDate comes from the cached slot with the
            // same ID, via its first TeeBooking, and is left at its default when no cached slot
            // matches.
            var requestBody = new Data.DataModels.TeeBookingSlotEditRequestBody
            {
                EndTime = newEndTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                StartTime = newStartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                ID = appointment.ID,
                HoleGroup = holeGroup,
                IsVirtual = isVirtual,
                TeeBookingId = appointment.TeeBookingId,
                TeeDate = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                    .Where(x => x.ID == appointment.ID)
                    .Select(x => x.TeeBooking.FirstOrDefault().TeeDate)
                    .FirstOrDefault()
            };

            try
            {
                POSDataAccess.EditTeeBookingV2(requestBody, CurrentPinLockAdminUserId, TerminalId, (x) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // An empty body ends the drag and refreshes view models, but does not
                            // raise OnTeeBookingSlotUpdate.
                            if (x.Content == string.Empty)
                            {
                                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                                EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                MessageBox.Show("Error: Empty response from server", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            // A non-OK status shows the HTTP status and its description, and still
                            // raises the slot update and the view-model refresh.
                            if (x.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(x.Content);
                                // Status 0 shows the server message as a 2000 ms alert and leaves
                                // the cached slot unchanged. Any other status copies the new
                                // times, hole group and virtual flag into the matching cached
                                // slot.
                                if (response.Status == 0)
                                {
                                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                                    AlertManager.ShowAlert(response.Message.ToString(), null, 2000);
                                    ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                                    EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                }
                                else
                                {
                                    // ToList copies only the list. The loop writes members of the
                                    // iteration variable, which C# allows only for class elements,
                                    // so the changes land on the cached slot objects themselves.
                                    var booking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.ToList();
                            
                                    foreach (var item in booking)
                                    {
                                        if (appointment.ID == item.ID)
                                        {
                                            item.ID = appointment.ID;
                                            item.EndTime = newEndTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                            item.StartTime = newStartTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                            item.HoleGroup = holeGroup;
                                            item.IsVirtual = isVirtual;
                                        }
                                    }
                                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                                    ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                                    EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                }
                            }
                            else
                            {
                                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                                // Handle case when API call fails
                                MessageBox.Show($"Error: {x.StatusCode} - {x.StatusDescription}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                                ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                                EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                            }
                        }
                        catch (Exception responseEx)
                        {
                            ApplicationEventsCoordinator.Instance.OnDragDropStop();
                            MessageBox.Show($"Error processing response: {responseEx.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                            EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                        }
                    }));
                });
            }
            catch (Exception ex)
            {
                // OnDragDropStop runs at once here, while the error message is queued to the
                // dispatcher.
                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show($"Error making API call: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }));
            }
        }

        /// <summary>
        /// Direct path, used when no PIN is required. It reads times and the hole group from the
        /// DragDropState, calls EditTeeBookingV2 and then base.Drop; the result callback below may
        /// run before or after base.Drop.
        /// </summary>
        private void PerformDrop(DragDropState state)
        {
            // Start is raised before the repetition check, so the blocked branch below has to
            // raise OnDragDropStop itself.
            ApplicationEventsCoordinator.Instance.OnDragDropStart();
            
            var appointment = state.DraggedAppointments.First() as customAppt;
            
            // Check Repetition Booking with old tee pricing
            bool isVirtual = POSApp.Models.CommonFunctions.IsBookingVirtual(appointment.TeeBookingId);
            if (isVirtual && appointment.MemBerList != null)
            {
                if (appointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be dragged.");
                    }));
                    // Still refresh UI even if drag-drop is blocked
                    ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    // Returning here skips both the server call and base.Drop.
                    return;
                }
            }
            
            EventAggregator = appointment.GetAllEvent;
            var items = state.DestinationAppointmentsSource.Cast<object>().ToList();
            var firstDestItem = items.FirstOrDefault();
            var destinationSlot = state.DestinationSlots.FirstOrDefault();
            // Same resource-to-key mapping as in Drop: the lowercased first resource of the
            // destination slot, replaced by its lowercased TeeSheetResourceImplementation key when
            // one is found.
            string holeGroup = destinationSlot != null ? ((System.Collections.ObjectModel.ObservableCollection<object>)destinationSlot.Resources).FirstOrDefault().ToString().ToLower() : null;
            holeGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == holeGroup).FirstOrDefault().Key?.ToLower() ?? holeGroup;
            
            // Get current user pin if available
            long? CurrentPinLockAdminUserId = null;
            if (ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long userId))
            {
                CurrentPinLockAdminUserId = userId;
            }
            long? TerminalId = ApplicationData.Instance.CurrentTerminal?.Id;

            // The request mirrors the PIN path, but its start and end come from the first
            // destination slot in the state, formatted as invariant-culture HH:mm.
            POSDataAccess.EditTeeBookingV2(new Data.DataModels.TeeBookingSlotEditRequestBody
            {
                EndTime = state.DestinationSlots.First().End.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                StartTime = state.DestinationSlots.First().Start.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                ID = appointment.ID,
                HoleGroup = holeGroup,
                IsVirtual = isVirtual,
                TeeBookingId = appointment.TeeBookingId,
                TeeDate = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.ID == appointment.ID).Select(x => x.TeeBooking.FirstOrDefault().TeeDate).FirstOrDefault()
            }, CurrentPinLockAdminUserId, TerminalId, (x) =>
            {
                // This callback does not go through the dispatcher, and an empty body ends the
                // drag without a message or OnTeeBookingSlotUpdate.
                if (x.Content == string.Empty)
                {
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // On an OK status, OnDragDropStop is raised before the body is parsed, for
                    // both Status outcomes.
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(x.Content);
                    // Status 0 shows the server message for 2000 ms without touching the cache;
                    // any other status writes the destination slot's times, the hole group and the
                    // virtual flag into the matching cached slot objects.
                    if (response.Status == 0)
                    {
                        AlertManager.ShowAlert(response.Message.ToString(), null, 2000);
                        ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                    }
                    else
                    {
                        var booking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.ToList();
                        foreach (var item in booking)
                        {
                            if (appointment.ID == item.ID)
                            {
                                item.ID = appointment.ID;
                                item.EndTime = state.DestinationSlots.First().End.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                item.StartTime = state.DestinationSlots.First().Start.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                item.HoleGroup = holeGroup;
                                item.IsVirtual = isVirtual;
                            }
                        }
                        
                        // Notify app of data update
                        ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                    }
                }
                else
                {
                    // A non-OK status ends the drag and refreshes silently, with no message shown.
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                    EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                }
            });

            base.Drop(state);
        }

        public override void DragDropCompleted(DragDropState state)
        {


            base.DragDropCompleted(state);

        }



        /// <summary>
        /// A resize is refused when the destination slot lasts 30 minutes or less, or more than 2
        /// hours. For example, 30 min returns false, 45 min or exactly 2 h is left to
        /// base.CanResize, and 2 h 1 min returns false.
        /// </summary>
        public override bool CanResize(DragDropState state)
        {
            var slot = state.DestinationSlots.First();
            var duration = slot.End - slot.Start;

            if (duration <= TimeSpan.FromMinutes(30) || duration > TimeSpan.FromHours(2))
            {
                return false;
            }

            return base.CanResize(state);

        }

        public override bool CanStartResize(DragDropState state)
        {


            return base.CanStartResize(state);

        }



        public override void ResizeCanceled(DragDropState state)
        {

            base.ResizeCanceled(state);

        }

        public override void Resize(DragDropState state)
        {

            base.Resize(state);

        }
        public class customApptResponse
        {
            public List<customAppt> Record { get; set; }
        }

    }
}

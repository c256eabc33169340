/*
 * Customizes Telerik ScheduleView drag-and-drop for starter tee-booking appointments. Dragging is
 * blocked when an application setting disables editing reservation times. A drop sends the new
 * start time, end time and hole group to the server through POSDataAccess.EditTeeBookingV2. Drop
 * raises a drag-drop start signal on ApplicationEventsStarterCoordinator, and the response
 * handling raises stop, requests a slot update and publishes an empty ViewModelCommunicationEvent.
 * Resizing is limited to destination spans longer than 30 minutes and at most two hours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows.Controls.ScheduleView;
using POSApp.ViewModels;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;
using POSApp.Data.Repository;
using System.Windows.Threading;
using POSApp.Events;
using Microsoft.Practices.Prism.Events;
using POSApp.Models;
using System.Collections;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Common;
using System.Net;

namespace POSApp.Behaviours
{
    public class StarterCustomScheduleViewDragDropBehavior : ScheduleViewDragDropBehavior
    {
        /// <summary>
        /// Filled by MEF import, but Drop replaces it with the dragged appointment's own aggregator
        /// before any publish.
        /// </summary>
        [Import]

        public IEventAggregator EventAggregator { get; set; }
        public int Interval { get; set; }

        public class customApptResponse
        {
            public List<customAppt> Record { get; set; }
        }

        public override bool CanStartDrag(DragDropState state)
        {
            // The setting is held as a string and only the exact value "False" disables dragging;
            // any other value, null included, falls through to the base check.
            if (ApplicationData.Instance.IsEditReservationTimess == "False")
            {
                return false;
            }
            return base.CanStartDrag(state);
        }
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

            // Raised before any checks, so each exit from Drop has to be paired with
            // OnDragDropStop, as the early return below does.
            ApplicationEventsStarterCoordinator.Instance.OnDragDropStart();
            // Only the first dragged appointment is handled, and it is expected to be a
            // starterCustomAppt.
            var appointment = state.DraggedAppointments.First() as starterCustomAppt;
            var isVirtual = CommonFunctions.IsBookingVirtual(appointment.TeeBookingId);
            if (isVirtual && appointment.MemBerList != null)
            {
                // Virtual bookings are rejected when any member carries a TeePricingPlanId; the
                // return happens before base.Drop, so the view does not move the appointment.
                if (appointment.MemBerList.Any(m => m.TeePricingPlanId != null))
                {
                    // The message is queued on the UI dispatcher rather than shown inline.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be dragged.");
                    }));
                    ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate(null);
                    ApplicationEventsStarterCoordinator.Instance.OnDragDropStop();
                    return;
                }
            }

            EventAggregator = appointment.GetAllEvent;
            var dragAppointment = state.DestinationAppointmentsSource.Cast<object>().ToList().FirstOrDefault();

            // Takes the first resource of the first destination slot, lower-cased; it is null when
            // there is no destination slot.
            var holeGroup = state.DestinationSlots.FirstOrDefault()?.Resources.FirstOrDefault().ToString().ToLower();
            // Maps the resource's display value back to its key when a case-insensitive match
            // exists, lower-casing the key. For example, an entry with key "Front" and value "Hole
            // 1" turns "hole 1" into "front". With no match, the default pair has a null key, so
            // the original text is kept.
            holeGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == holeGroup).FirstOrDefault().Key?.ToLower() ?? holeGroup;
            // Times are formatted as invariant-culture HH:mm, for example 07:30. TeeDate comes
            // from the first booking of the cached slot with the same ID.
            TeeBookingSlotEditRequestBody body = new TeeBookingSlotEditRequestBody()
            {
                EndTime = ((DateSpan)state.DestinationSlots.First()).End.ToString("HH:mm", CultureInfo.InvariantCulture),
                StartTime = ((DateSpan)state.DestinationSlots.First()).Start.ToString("HH:mm", CultureInfo.InvariantCulture),
                ID = appointment.ID,
                HoleGroup = holeGroup,
                IsVirtual = isVirtual,
                TeeBookingId = appointment.TeeBookingId,
                TeeDate = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.ID == appointment.ID).Select(x => x.TeeBooking.FirstOrDefault().TeeDate).FirstOrDefault(),
            };
            // The callback handles the reply, while base.Drop further down is called right after
            // the request is issued rather than inside the callback.
            POSDataAccess.EditTeeBookingV2(body, null, null, callback: delegate (IRestResponse response)
            {
                try
                {
                    // An empty body ends the drag and refreshes view models without requesting a
                    // slot update.
                    if (response.Content == string.Empty)
                    {
                        ApplicationEventsStarterCoordinator.Instance.OnDragDropStop();
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish(string.Empty);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        ApplicationEventsStarterCoordinator.Instance.OnDragDropStop();
                        EditTeeBookingResponseBody movebooking = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(response.Content);
                        // Status 0 means the server refused the move; its message is shown and the
                        // slots are reloaded.
                        if (movebooking.Status == 0)
                        {
                            AlertManager.ShowAlert(movebooking.Message.ToString());
                            ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate(null);
                            EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish(string.Empty);
                        }
                        else
                        {

                            // On success, the cached slot with the matching ID gets the same
                            // times, hole group and virtual flag that were sent, so the cache
                            // matches the server without a refetch.
                            var items = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.ToList();
                            foreach (var item in items)
                            {
                                if (appointment.ID == item.ID)
                                {
                                    item.ID = appointment.ID;
                                    item.EndTime = ((DateSpan)state.DestinationSlots.First()).End.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    item.StartTime = ((DateSpan)state.DestinationSlots.First()).Start.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    item.HoleGroup = holeGroup;
                                    item.IsVirtual = isVirtual;
                                }
                            }
                            // The refresh is queued on the UI dispatcher.
                            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                            {
                                ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate(null);
                                EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish(string.Empty);

                            });
                        }
                    }
                    else
                    {
                        // Any non-OK status gets the same reset as a refused move, without an
                        // alert.
                        ApplicationEventsStarterCoordinator.Instance.OnDragDropStop();
                        ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate(null);
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish(string.Empty);
                    }
                }
                catch (Exception)
                {
                    // Any exception while handling the reply, such as failed deserialization,
                    // still ends the drag and requests a refresh on the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        ApplicationEventsStarterCoordinator.Instance.OnDragDropStop();
                        ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate(null);
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish(string.Empty);
                    });
                }
            });
            base.Drop(state);
        }
        public override void DragDropCompleted(DragDropState state)
        {
            base.DragDropCompleted(state);
        }
        public override bool CanResize(DragDropState state)
        {
            var slot = state.DestinationSlots.First();
            TimeSpan tspan = ((DateSpan)slot).End - ((DateSpan)slot).Start;
            // The lower bound is exclusive and the upper bound inclusive. A 30-minute span is
            // refused and 31 minutes is allowed; 2 hours is allowed and 2 hours 15 minutes is
            // refused.
            if (tspan <= new TimeSpan(0, 30, 0) || tspan > new TimeSpan(2, 0, 0))
                return false;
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
    }
}

/*
 * Customizes the Telerik ScheduleView drag and drop so that moving a reservation appointment
 * rewrites the matching slot of its cached tee booking and sends the edited booking to the server.
 * Drop refuses the move for virtual bookings whose members carry a pricing plan. Otherwise it
 * resolves the destination resource ID from the cached resource types, updates the slot's times
 * and resource, and posts an edit request. Each path that ends the drag calls OnDragDropStop,
 * either directly or from the server callback, and refresh and update events go out through the
 * appointment's event aggregator. ConvertDraggedData and CanDrop defer to the base behavior.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using POSApp.Models;
using Newtonsoft.Json;
using System.Configuration;
using System.Windows.Forms;
using RestSharp;
using System.Net;

namespace POSApp.Behaviours
{
    class ActivityScheduleViewDragDropBehavior : ScheduleViewDragDropBehavior
    {
        /// <summary>
        /// MEF can fill this through the Import attribute, but Drop replaces it with the aggregator
        /// carried by the dropped appointment before any event is published.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Converts the dragged data object to a list with appointments.
        /// This method peforms conversion of the data after the [DragInitializeAction] is triggered.
        /// </summary>
        /// <param name="data">The data that is being converted.</param>
        /// <returns>A list with appointments.</returns>
        public override IEnumerable<IOccurrence> ConvertDraggedData(object data)
        {
            return base.ConvertDraggedData(data);
        }
        /// <summary>
        /// Determines whether the appointments can be dropped in the current [DestinationSlots]
        /// </summary>
        /// <param name="state">The state of the operation. Contains information about the [DraggedSlots]
        /// or the [DraggedAppointments].</param>
        /// <returns>True/False whether dropping is allowed.</returns>
        public override bool CanDrop(DragDropState state)
        {
            return base.CanDrop(state);
        }

        /// <summary>
        /// A method used to preform the drop operation.
        /// </summary>
        /// <param name="state">The drag drop state.</param>
        public override void Drop(DragDropState state)
        {
            // Every exit path below pairs this with OnDragDropStop, either at once or inside the
            // server callback.
            ApplicationEventsCoordinator.Instance.OnDragDropStart();
            // Only the first dragged appointment is used, even if several are dragged together.
            ResevationAppt appointment = state.DraggedAppointments.FirstOrDefault() as ResevationAppt;
            if (CommonFunctions.IsBookingVirtual(appointment.TeeBookingId) && appointment.MemBerList != null)
            {
                // If any member of a virtual booking has a TeePricingPlanId, the drop is refused.
                // A message is shown on the UI thread, the drag is stopped and base.Drop is
                // skipped.
                if (appointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.MessageBox.Show("Repetition activity with old pricing cannot be dragged.");
                    }));
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    return;
                }
            }
            EventAggregator = appointment.GetAllEvent;
            // The destination slot's last resource is taken as the resource type title and its
            // first resource as the resource title. Both are lowercased to match the cached titles
            // without regard to case. For example, resources [Bay 3, Simulator] give type
            // "simulator" and resource "bay 3".
            string destResourceType = state.DestinationSlots.FirstOrDefault()?.Resources.LastOrDefault().ToString().ToLower();
            string destResource = state.DestinationSlots.FirstOrDefault()?.Resources.FirstOrDefault().ToString().ToLower();

            // This finds the first type whose title matches and then, within that type's
            // resources, the first resource whose title matches. It yields that resource's ID, or
            // null if either lookup fails or the cache is absent.
            var groupedReservationResource = (ApplicationData.Instance.ReservationResourcesAndTypeResponse?.Record?.ReservationResourceTypes ?? new List<ReservationResourcesAndTypes>())
                              .Where(prop => prop.Title.ToLower() == destResourceType)
                              .Select(res => res.ReservationResources)
                              .FirstOrDefault()
                              ?.Where(prop => prop.Title.ToLower() == destResource)
                              .Select(res => res.ID)
                              .FirstOrDefault();
            DateTime endTime = state.DestinationSlots.FirstOrDefault().End;
            // Despite its name, endString holds the slot start; only the time of day of both
            // values is kept below.
            DateTime endString = state.DestinationSlots.FirstOrDefault().Start;
            // The booking is looked up in the cached bookings for the date by the appointment's
            // booking id.
            var currentBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookings.Where(x => x.Id == appointment.TeeBookingId).FirstOrDefault();
            foreach (var teeBookingSlot in currentBooking.TeeBookingSlots)
            {
                if (teeBookingSlot.ID == appointment.ID)
                {
                    // TimeSpan.ToString gives "hh:mm:ss", so a slot starting at 14:30 yields
                    // "14:30:00". The date part is dropped, and the date sent is taken from
                    // AppointmentDate.
                    teeBookingSlot.StartTime = new TimeSpan(endString.Hour, endString.Minute, endString.Second).ToString();
                    teeBookingSlot.EndTime = new TimeSpan(endTime.Hour, endTime.Minute, endTime.Second).ToString();
                    // Convert.ToInt64 turns a null ID into 0.
                    teeBookingSlot.ReservationResourceId = Convert.ToInt64(groupedReservationResource);
                }
            }
            // The request carries the whole booking, including the cached slot list edited above
            // and the appointment's member list. Players is the number of group members.
            var currentReservationBookingBody = new EditTeeBookingRequestBody()
            {
                TeeDate = appointment.AppointmentDate.Date.ToString("yyyy-MM-dd"),
                BookingTotal = Convert.ToDouble(currentBooking?.BookingTotal),
                Holes = currentBooking.Holes,
                ID = Convert.ToInt64(currentBooking.Id),
                Players = currentBooking.TeeBookingGroupMember.Count(),
                CourseId = App.CourseId,
                Notes = currentBooking.Notes,
                BookingClerkName = currentBooking.BookingClerkName,
                TeeBookingSlots = currentBooking.TeeBookingSlots,
                TeeBookingGroupMember = appointment.MemBerList,
                IsVirtual = currentBooking.IsVirtual
            };
            // The callback runs when the server answers; base.Drop below runs without waiting for
            // it.
            POSDataAccess.UpdateReservationTeeBooking(currentReservationBookingBody, x =>
            {
                // If the response has empty content, the drag ends and the calendar refreshes
                // without any response being read.
                if (x.Content == string.Empty)
                {
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    EventAggregator?.GetEvent<ResevationTeeBookingRefreshEvent>().Publish("Refresh");
                    return;
                }
                // Non-OK responses with content also end the drag and refresh the calendar.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    // The response body is deserialized only on an OK status.
                    var editTeeBookingResponseBody = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(x.Content);
                    // A non-null Record means the edit was accepted and its message is shown as an
                    // alert.
                    if (editTeeBookingResponseBody.Record != null)
                    {
                        AlertManager.ShowAlert(editTeeBookingResponseBody.Message, ConfigurationManager.AppSettings["AppDisplayName"], 2000);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The returned booking is serialized and deserialized again to get a
                            // TeeBooking object. This runs on the UI thread and is published to
                            // the register-order listeners before the refresh.
                            var itemToPass = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(editTeeBookingResponseBody.Record.TeeBooking));
                            EventAggregator?.GetEvent<ReservationBookingUpdatedOnRegisterOrder>().Publish(itemToPass);
                            EventAggregator?.GetEvent<ResevationTeeBookingRefreshEvent>().Publish("Refresh");
                        }));
                    }
                    else
                    {
                        // With a null Record, the calendar refreshes first and the server message
                        // is then shown as an error dialog.
                        EventAggregator?.GetEvent<ResevationTeeBookingRefreshEvent>().Publish("Refresh");
                        System.Windows.Forms.MessageBox.Show(editTeeBookingResponseBody.Message,
                           ConfigurationManager.AppSettings["AppDisplayName"],
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
                else
                {
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    EventAggregator?.GetEvent<ResevationTeeBookingRefreshEvent>().Publish("Refresh");
                }
            });
            // This lets the base behavior finish the visual move on the schedule.
            base.Drop(state);
        }
    }
}

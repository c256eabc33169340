/*
 * Handles dragging, dropping and resizing of lottery appointments on a Telerik ScheduleView. Drop
 * runs a chain of guards in turn: the awarding flag, virtual bookings with old pricing plans,
 * destination and source resource names, date, preferred window and slot occupancy. Each refusal
 * shows a message and raises OnDragDropStop. A drop onto the "tee times" resource adds a copy of
 * the appointment to the view model's allotted bookings. A slot-edit request is then built from
 * the appointment and the lottery response snapshot in LotteryRequestsResponse, and a successful
 * reply rewrites the matching slot's times. Resizing is limited to lengths above 30 minutes and up
 * to two hours.
 */
using POSApp;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Application = System.Windows.Application;
using Telerik.Windows.Controls.GridView;
using Microsoft.Practices.Prism;
using System.Collections.Generic;
using POSApp.Events;
using POSApp.Data.Repository;
using Newtonsoft.Json.Linq;
using POSApp.ViewModels;
using System.Net;
using System.Globalization;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Environment = System.Environment;
using TextBox = System.Windows.Controls.TextBox;
using System.Windows.Controls;

namespace POSApp.Behaviours
{
    public class LotteryScheduleViewDragDropBehavior : ScheduleViewDragDropBehavior
    {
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

        /// <summary>
        /// Snapshot of the lottery requests for the shown date. Drop refreshes it from the first
        /// lottery sheet's view model and later reads and updates slots in it by ID.
        /// </summary>
        public POSApp.Data.DataModels.RootObject LotteryRequestsResponse { get; set; }

        public override void Drop(DragDropState state)
        {
            // This refusal comes before OnDragDropStart, so only the stop event is raised.
            if (!ApplicationData.Instance.TeeSheetIsAwarding)
            {
                AlertManager.ShowAlert("Cannot move requests if lottery is not confirmed!");
                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                return;
            }


            ApplicationEventsCoordinator.Instance.OnDragDropStart();

            // Only the first dragged appointment is handled; any others in the selection are
            // ignored.
            var appointment = state.DraggedAppointments.First() as lotteryAppt;
            var isVirtual = CommonFunctions.IsBookingVirtual((long)appointment.TeeBookingId);

            LotteryRequestsResponse = ApplicationData.Instance.LotterySheetView1.viewModel.LotteryRequestsOnDateResponse;

            if (isVirtual)
            {
                // A virtual booking is refused when any member carries a TeePricingPlanId. The
                // message is queued on the UI dispatcher, while the refresh and stop events fire
                // at once.
                if (appointment.MemBerList != null && appointment.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        MessageBox
                            .Show($"Repetition booking with old tee pricing plan cannot be dragged.");
                    }));

                    ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    return;
                }
            }

            // Replaces the imported aggregator with the one carried by the appointment, so the
            // callback publishes through the appointment's event channel.
            EventAggregator = appointment.GetAllEvent;

            var destinationAppointment = state.DestinationAppointmentsSource.Cast<object>().ToList().FirstOrDefault();

            var destinationSlot = state.DestinationSlots.FirstOrDefault();
            // Lowercased name of the destination's first resource. The checks below test it with
            // Contains for "request" and "awarded" and with equality for "tee times".
            var destinationSlotResource = destinationSlot?.Resources.FirstOrDefault().ToString().ToLower();
            destinationSlot = state.DestinationSlots.FirstOrDefault();
            // A drop onto a request column is allowed only for an appointment currently in the
            // "tee times" resource.
            if (destinationSlotResource.ToLower().Contains("request"))
            {
                var check = appointment.Resources.Any(y => y.ToString().ToLower() == "tee times");

                if (!check)
                {
                    AlertManager.ShowAlert("Invalid destination");
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    return;
                }
            }
            if (destinationSlotResource.ToLower().Contains("awarded"))
            {
                AlertManager.ShowAlert("Cannot move to Awarded times.");
                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                return;
            }
            // An appointment counts as awarded when it sits in "awarded times", or when it has a
            // LotteryRequest but is not in the lottery wait list.
            if (appointment.Resources.Any(y => y.ToString().ToLower() == "awarded times") || (!appointment.IsInLotteryWaitList && appointment.LotteryRequest != null))
            {
                AlertManager.ShowAlert("Cannot move an awarded time!");
                ApplicationEventsCoordinator.Instance.OnDragDropStop();
                return;
            }

            if (destinationSlotResource == "tee times")
            {
                // Compares against today's UTC date, so a request dated before that day cannot be
                // placed.
                if (appointment.AppointmentDate < DateTime.UtcNow.Date)
                {
                    AlertManager.ShowAlert("Cannot move an old request!");
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    return;
                }
                if (appointment.LotteryRequest != null)
                {
                    // Only the time of day of the preferred bounds matters, and both ends are
                    // inclusive. With earliest 07:00 and latest 09:00, a slot at 09:00 passes and
                    // one at 09:10 is refused.
                    TimeSpan prefStartTimeC = Convert.ToDateTime(appointment.LotteryRequest.EarliestStartTime).TimeOfDay;
                    TimeSpan prefEndTimeC = Convert.ToDateTime(appointment.LotteryRequest.LatestStartTime).TimeOfDay;
                    if (state.DestinationSlots.First().Start.TimeOfDay > prefEndTimeC || state.DestinationSlots.First().Start.TimeOfDay < prefStartTimeC)
                    {
                        AlertManager.ShowAlert("Can move this request only within the preferred times!");
                        ApplicationEventsCoordinator.Instance.OnDragDropStop();
                        return;
                    }
                }
                // A slot counts as occupied only if a front booking in "tee times" starts exactly
                // at the slot's start. A booking that starts earlier and overlaps it does not
                // match.
                if (ApplicationData.Instance.LotterySheetView1.viewModel.FrontTeeBookings.Any(x => x.Start == destinationSlot.Start && x.Resources.Any(y => y.ToString().ToLower() == "tee times")))
                {
                    AlertManager.ShowAlert("Cannot confirm this request as slot is occupied!");
                    ApplicationEventsCoordinator.Instance.OnDragDropStop();
                    return;
                }
                // The copy is moved into "Tee Times" with the destination slot's times. It keeps
                // the source ID so the allotted entry still maps to the original request.
                var lotteryApptTemp = appointment.Copy() as lotteryAppt;
                lotteryApptTemp.Resources.Clear();
                lotteryApptTemp.Resources.Add(new Resource("Tee Times"));
                lotteryApptTemp.End = state.DestinationSlots.First().End;
                lotteryApptTemp.Start = state.DestinationSlots.First().Start;
                lotteryApptTemp.ID = appointment.ID;
                ApplicationData.Instance.LotterySheetView1.viewModel.AllotedTeeBookings.Add(lotteryApptTemp);
            }

            // Uses the resource key that matches "front" ignoring case, lowercased. If the key
            // comes back null, it falls back to "front".
            string holeGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == "front").FirstOrDefault().Key?.ToLower() ?? "front";

            // Start and end come from the appointment's own times in invariant HH:mm, for example
            // 07:30. TeeDate is the first booking's date on the snapshot slot with the same ID, or
            // the default when no slot matches.
            TeeBookingSlotEditRequestBody teeBookingSlotEdit = new TeeBookingSlotEditRequestBody
            {
                EndTime = appointment.End.ToString("HH:mm", CultureInfo.InvariantCulture),
                StartTime = appointment.Start.ToString("HH:mm", CultureInfo.InvariantCulture),
                ID = appointment.ID,
                HoleGroup = holeGroup,
                IsVirtual = isVirtual,
                TeeBookingId = (long)appointment.TeeBookingId,
                TeeDate = LotteryRequestsResponse.Record.TeeBookingSlots.Where(x => x.ID == appointment.ID).Select(x => x.TeeBooking.FirstOrDefault().TeeDate).FirstOrDefault(),
            };

            // With the awarding flag clear, the edit goes to the server. Otherwise the else branch
            // only raises the stop event.
            if (!ApplicationData.Instance.TeeSheetIsAwarding)
            {
                POSDataAccess.EditTeeBookingV2(teeBookingSlotEdit, null, null, x =>
                {

                    // An empty reply body ends the drag and publishes an empty message, with no
                    // alert.
                    if (x.Content == string.Empty)
                    {
                        ApplicationEventsCoordinator.Instance.OnDragDropStop();
                        EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        ApplicationEventsCoordinator.Instance.OnDragDropStop();
                        var response = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(x.Content);

                        // Status 0 is treated as a refusal: the server message is shown and the
                        // sheet is refreshed without any local change.
                        if (response.Status == 0)
                        {
                            AlertManager.ShowAlert(response.Message.ToString());
                            ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                            EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                            return;
                        }
                        else
                        {
                            // Every snapshot slot with the appointment's ID gets the destination
                            // slot's HH:mm times, the hole group and the virtual flag, and then
                            // the sheet refresh events fire.
                            foreach (var data in LotteryRequestsResponse.Record.TeeBookingSlots.ToList())
                            {
                                if (appointment.ID == data.ID)
                                {
                                    data.ID = appointment.ID;
                                    data.EndTime = state.DestinationSlots.First().End.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    data.StartTime = state.DestinationSlots.First().Start.ToString("HH:mm", CultureInfo.InvariantCulture);
                                    data.HoleGroup = holeGroup;
                                    data.IsVirtual = isVirtual;
                                }
                            }
                            ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate(null);
                            EventAggregator?.GetEvent<ViewModelCommunicationEvent>().Publish("");
                        }
                    }
                });
            }
            else
            {
                ApplicationEventsCoordinator.Instance.OnDragDropStop();
            }


            // Reached on every path that passes the guards; passes the drop to the ScheduleView
            // base behaviour.
            base.Drop(state);

        }

        public override void DragDropCompleted(DragDropState state)
        {
            base.DragDropCompleted(state);
        }

        public override bool CanResize(DragDropState state)
        {
            var slot = state.DestinationSlots.First();
            var duration = slot.End - slot.Start;

            // A new length must be above 30 minutes and no more than two hours. For example, 30
            // minutes is refused, 45 minutes and 2 hours go to the base check, and 2 hours 15 is
            // refused.
            if (duration <= new TimeSpan(0, 30, 0) || duration > new TimeSpan(2, 0, 0))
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

        public class lotteryApptResponse
        {
            public List<lotteryAppt> Record { get; set; }
        }
    }
}

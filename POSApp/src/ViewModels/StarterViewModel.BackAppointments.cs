/*
 * Turns the day's tee-booking slots into the appointment objects shown in the back-nine starter
 * schedule, rebuilding BackTeeBookings from scratch on each call. Each slot with at least one
 * group member becomes one starterCustomAppt, filled from its first member and first booking and
 * timed on SelectedDate. The method then looks across every slot in ApplicationData's response for
 * the day that shares the same booking, to detect a tee turn and choose which slot supplies each
 * starter check-in time. Icon, colour and subject values are computed last, by helper methods that
 * read the finished appointment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.Prism.Events;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    [Export(typeof(StarterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        private void CreateAppointmentsBack(List<TeeBookingSlot> dataItem)
        {

            // A fresh list is assigned, so appointments from an earlier call are dropped, not
            // merged.
            BackTeeBookings = new List<starterCustomAppt>();

            foreach (var item in dataItem)
            {
                var apt = new starterCustomAppt();
                // Slots with no group members produce no appointment at all, so they never appear
                // on the back schedule.
                if (item.TeeBookingGroupMember.Count() > 0)
                {
                    apt.Subject = "Information";
                    apt.PlayerName = item.TeeBookingGroupMember.First().FirstName + " " + item.TeeBookingGroupMember.First().LastName;
                    apt.PlayerEmail = item.TeeBookingGroupMember.First().Email;
                    apt.PlayerMobile = item.TeeBookingGroupMember.First().MobileNo;
                    apt.ID = item.ID;
                    apt.ClassTypeColor = item.TeeBookingGroupMember.First().ClassTypeColor;
                    apt.StarterTime = item.StarterCheckTime;
                    // The back resource is attached only when some resource type lists a resource
                    // named by the BackImplementation setting; otherwise the appointment has no
                    // resource.
                    var bst = BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault();
                    apt.PrimaryReservationId = item.TeeBooking.FirstOrDefault()?.PrimaryReservationId;
                    if (bst != null)
                    {

                    apt.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));

                    }
                    // Each booking-derived field reads only the first booking; an empty booking
                    // list gives empty strings, 0 or null instead.
                    apt.Status = item.TeeBooking.Count > 0 ? item.TeeBooking.First().CheckInStatus : string.Empty;
                    apt.PaymentStatus = item.TeeBooking.Count > 0 ? item.TeeBooking.First().PaymentStatus : string.Empty;
                    apt.TeeBookingId = item.TeeBooking.Count > 0 ? item.TeeBooking[0].Id : 0;
                    // Bookings whose source is "Web" are shown as "Online"; any other source is
                    // copied as it is.
                    if (item.TeeBooking.Count > 0 && item.TeeBooking[0].BookingSource == "Web")
                    {
                        apt.BookingSource = "Online";
                    }
                    else
                    {
                        apt.BookingSource = item.TeeBooking.Count > 0 ? item.TeeBooking[0].BookingSource : string.Empty;
                    }
                    apt.OrderId = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().OrderId : (long?)null;
                    apt.Orderdate = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Orderdate : string.Empty;
                    apt.CreatedDate = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().CreatedAt : (DateTime?)null;
                    // Despite its name, this collects cart numbers: members with empty cart
                    // numbers are skipped and the rest are joined with commas, for example
                    // "12,14".
                    var PlayerFirstName = "";
                    for (int i = 0; i < item.TeeBookingGroupMember.Count(); i++)
                    {
                        if (!string.IsNullOrEmpty(item.TeeBookingGroupMember[i].CartNumber))
                        {
                            if (PlayerFirstName == "")
                            {
                                PlayerFirstName = item.TeeBookingGroupMember[i].CartNumber;
                            }
                            else
                            {
                                PlayerFirstName = PlayerFirstName + "," + item.TeeBookingGroupMember[i].CartNumber;
                                apt.CartNumber = item.TeeBookingGroupMember[i].CartNumber == null ? "?" : item.TeeBookingGroupMember[i].CartNumber;
                            }
                        }
                    }
                    // Replaces whatever was set inside the loop, so the comma-joined list is the
                    // final cart value.
                    apt.CartNumber = PlayerFirstName;
                    // Start and end are times of day added to the selected date at midnight; for
                    // example "07:30:00" on the selected day gives 07:30 on that day.
                    apt.Start = SelectedDate.Date.Add(TimeSpan.Parse(item.StartTime));
                    apt.End = SelectedDate.Date.Add(TimeSpan.Parse(item.EndTime));
                    apt.Hole = item.TeeBooking.Count > 0 ? item.TeeBooking.First().Holes.ToString() : string.Empty;
                    apt.HoleGroup = item.HoleGroup;
                    apt.Notes = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Notes : string.Empty;
                    apt.BookingClerkName = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().BookingClerkName : string.Empty;
                    apt.AppointmentDate = SelectedDate.Date;
                    apt.MemBerList = item.TeeBookingGroupMember;
                    apt.TeeBookingRepetitionRule = item.TeeBookingRepetitionRule;
                    apt.IsVirtual = item.IsVirtual;
                    // Collects every slot of the day that belongs to the same booking (or, with no
                    // booking, the same slot ID), latest start time first, so the first entry is
                    // the later leg of a turn.
                    List<TeeBookingSlot> turnTeeBookingList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => item.TeeBooking.Count > 0 ? x.TeeBooking.FirstOrDefault()?.Id == item.TeeBooking[0].Id : x.ID == item.ID).OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                    // When the first and last entries start at the same time of day, start time
                    // cannot order them, so the list is reordered by descending slot ID instead.
                    if (Convert.ToDateTime(turnTeeBookingList.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(turnTeeBookingList.LastOrDefault().StartTime).TimeOfDay) {
                        turnTeeBookingList = turnTeeBookingList.OrderByDescending(s => s.ID).ToList();
                    }
                    
                    // Only the latest slot of a multi-slot booking is flagged as the tee turn; a
                    // single slot is never a turn.
                    if (turnTeeBookingList.Count() > 1 && turnTeeBookingList.FirstOrDefault().ID == apt.ID)
                    {
                        apt.IsTeeTurn = true;
                    }
                    else {
                        apt.IsTeeTurn = false;
                    }
                    // For a turn, the check-in times come from the turn slot and from the other
                    // slot, not from the current item, so both legs show the same values.
                    if (turnTeeBookingList.Count() > 1)
                    {
                        TeeBookingSlot turnTeeBooking = turnTeeBookingList.FirstOrDefault();
                        if (turnTeeBooking.StarterCheckTime != null)
                        {
                            // Check times are stored as 24-hour "HH:mm:ss" text and shown in
                            // 12-hour form, for example "14:05:00" becomes a value such as "2:05
                            // PM".
                            DateTime dtModified = DateTime.ParseExact(turnTeeBooking.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string newModifiedTime = dtModified.ToString("h:mm tt");
                            apt.TurnStarterChecinTime = newModifiedTime;
                            apt.StarterCheckedInIconVisibility = Visibility.Visible;

                        }
                        else
                        {
                            // A dash marks a missing check-in and enables the control that records
                            // it.
                            apt.TurnStarterChecinTime = "-";
                            apt.IsStarterCheckinTurnEnable = true;
                        }
                        // Takes the first remaining slot in the ordered list that is not the turn
                        // slot; with three or more slots only that one is used.
                        TeeBookingSlot tee = turnTeeBookingList.FirstOrDefault(x => x.ID != turnTeeBooking.ID);
                        if (tee.StarterCheckTime != null)
                        {
                            DateTime dtModified1 = DateTime.ParseExact(tee.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string newModifiedTime1 = dtModified1.ToString("h:mm tt");
                            apt.StarterChecinTime = newModifiedTime1;
                            apt.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            apt.StarterChecinTime = "-";
                            apt.IsStarterCheckinEnable = true;
                        }
                        // The turn's end time comes from the turn slot's hole-group end time.
                        if (turnTeeBooking.HoleGroupEndTime != null)
                        {

                            DateTime dtModified2 = DateTime.ParseExact(turnTeeBooking.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string newModifiedTime2 = dtModified2.ToString("h:mm tt");
                            apt.StarterEndTime = newModifiedTime2;
                        }
                        else
                        {
                            apt.StarterEndTime = "-";
                            apt.IsStarterCheckinEndEnable = true;
                        }
                        // When both legs are checked in, the double check-in icon replaces the
                        // single one.
                        if (turnTeeBooking.StarterCheckTime != null && tee.StarterCheckTime != null)
                        {
                            apt.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                            apt.StarterCheckedInIconVisibility = Visibility.Collapsed;
                        }

                    }
                    else
                    {
                        // Without a turn, the item's own check-in time is used, and a recorded
                        // check-in shows the double check-in icon rather than the single one.
                        if (item.StarterCheckTime == null)
                        {
                            apt.StarterChecinTime = "-";
                            apt.IsStarterCheckinEnable = true;

                        }
                        else
                        {
                            DateTime dtModified3 = DateTime.ParseExact(item.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string newModifiedTime3 = dtModified3.ToString("h:mm tt");
                            apt.StarterChecinTime = newModifiedTime3;
                            apt.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                        }
                        // A missing end time again shows a dash and enables the end check-in
                        // control.
                        if (item.HoleGroupEndTime == null)
                        {
                            apt.StarterEndTime = "-";
                            apt.IsStarterCheckinEndEnable = true;
                        }
                        else
                        {
                            DateTime dtModified5 = DateTime.ParseExact(item.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string newModifiedTime3 = dtModified5.ToString("h:mm tt");
                            apt.StarterEndTime = newModifiedTime3;
                        }
                    }

                    

                    // Runs after every other field and the turn list are set, so the subject is
                    // built from the final values and replaces the "Information" placeholder.
                    apt.Subject = GetSubjectText(apt, item, turnTeeBookingList);
                    // Passes the shared event aggregator so each appointment can publish events
                    // itself.
                    apt.GetAllEvent = EventAggregator;
                    // The helper results below are computed from the already-filled appointment,
                    // so they must stay after all field assignments above.
                    apt.ExclamationiconVisibility = GetExclamationiconVisibility(apt);
                    apt.ClockiconVisibility = GetClockiconVisibility(apt);
                    apt.TwocirclingarrowsVisibility = GetTwoCirclingArrowsnVisibility(apt);
                    apt.NoteIconVisibility = GetNoteIconVisibility(apt);
                    apt.PaymentStatusVisibility = GetPaymentStatusVisibility(apt);
                    apt.CartColor = GetCartColor(apt);
                    apt.CartVisibility = GetCartVisibility(apt);
                    apt.TeeTurnVisibility = GetTeeTurnVisibility(apt);
                    apt.TeeTurnHoles = GetTeeTurnHole(apt);
                    apt.PlayersCountAndName = GetPlayersCountandName(apt);
                    // Only appointments built from slots with members are added here.
                    BackTeeBookings.Add(apt);
                }
            }
        }
    }
}

/*
 * Turns the day's tee booking slots into customAppt entries for the back schedule and stores them
 * in BackTeeBookings. Each slot with at least one group member becomes one appointment, and slots
 * without members are skipped. Player contact details come from the first group member, and
 * booking details come from the first TeeBooking. Each slot is matched against all of the day's
 * slots in ApplicationData to find those sharing its booking, which decides the tee-turn flag and
 * the starter check-in and end times. Last, helper methods derive the subject, icons and display
 * texts from the filled appointment.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Replaces BackTeeBookings with a new list on every call, so appointments from an earlier
        /// call are dropped, not merged. Start, End and AppointmentDate come from SelectedDate, and
        /// resources come from BackResourceTypes, so both are read as they stand when this runs.
        /// </summary>
        private void CreateAppointmentsBack(List<TeeBookingSlot> dataItem)
        {
            BackTeeBookings = new List<customAppt>();
            // Read once before the loop and used for every slot's refund flag.
            Visibility ShowReund = ApplicationData.Instance.ShowRefund;
            foreach (var item in dataItem)
            {
                customAppt EventAppointment = new customAppt();
                // A slot with no group member produces no appointment at all.
                if (item.TeeBookingGroupMember.Count() > 0)
                {
                    // Placeholder only; GetSubjectText replaces it near the end of the loop body.
                    EventAppointment.Subject = "Information";
                    EventAppointment.PlayerName = item.TeeBookingGroupMember.First().FirstName + " " + item.TeeBookingGroupMember.First().LastName;
                    EventAppointment.PlayerEmail = item.TeeBookingGroupMember.First().Email;
                    EventAppointment.PlayerMobile = item.TeeBookingGroupMember.First().MobileNo;
                    EventAppointment.ID = item.ID;
                    // The "BackCommon" resource is attached only when some back resource type
                    // holds a resource whose name equals the BackImplementation setting.
                    var Reso = BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.BackImplementation)).FirstOrDefault();
                    EventAppointment.ClassTypeColor = item.TeeBookingGroupMember.First().ClassTypeColor;
                    if (Reso != null)
                    {
                        EventAppointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation, "BackCommon"));
                    }
                    // When the slot has no TeeBooking, these fields fall back to defaults: empty
                    // text, NoShow false and TeeBookingId 0.
                    EventAppointment.Status = item.TeeBooking.Count > 0 ? item.TeeBooking.First().CheckInStatus : string.Empty;
                    EventAppointment.PaymentStatus = item.TeeBooking.Count > 0 ? item.TeeBooking.First().PaymentStatus : string.Empty;

                    // With refunds shown, a status such as "Paid" makes the appointment
                    // refundable, but "Pending" never does; otherwise IsRefundable keeps its
                    // default.
                    if (ShowReund == Visibility.Visible && EventAppointment.PaymentStatus != "Pending")
                    {
                        EventAppointment.IsRefundable = true;
                    }

                    EventAppointment.NoShow = item.TeeBooking.Count > 0 ? item.TeeBooking.First().NoShow : false;
                    EventAppointment.TeeBookingId = item.TeeBooking.Count > 0 ? item.TeeBooking[0].Id : 0;
                    // A "Web" source is displayed as "Online"; any other source is passed through
                    // unchanged.
                    if (item.TeeBooking.Count > 0 && item.TeeBooking[0].BookingSource == "Web")
                    {
                        EventAppointment.BookingSource = "Online";
                    }
                    else
                    {
                        EventAppointment.BookingSource = item.TeeBooking.Count > 0 ? item.TeeBooking[0].BookingSource : string.Empty;
                    }

                    string CartNumber, PlayerNames = "";
                    EventAppointment.OrderId = item.TeeBooking != null &&
                        item.TeeBooking.Count > 0 ? item.TeeBooking.First().OrderId : null;
                    EventAppointment.Orderdate = item.TeeBooking != null && item.TeeBooking.Count > 0 ?
                        item.TeeBooking.First().Orderdate : string.Empty;
                    EventAppointment.CreatedDate = item.TeeBooking != null && item.TeeBooking.Count > 0 ?
                        item.TeeBooking.First().CreatedAt : (DateTime?)null;
                    CartNumber = "";
                    // Joins the non-empty cart numbers in member order with commas. For example,
                    // members with "3", null and "5" give "3,5", which is the value assigned
                    // below.
                    for (int j = 0; j < item.TeeBookingGroupMember.Count(); j++)
                    {
                        if (!string.IsNullOrEmpty(item.TeeBookingGroupMember[j].CartNumber))
                        {
                            if (CartNumber == "")
                            {
                                CartNumber = item.TeeBookingGroupMember[j].CartNumber;
                            }
                            else
                            {
                                CartNumber = CartNumber + "," + item.TeeBookingGroupMember[j].CartNumber;
                                EventAppointment.CartNumber = item.TeeBookingGroupMember.First().CartNumber == null ? "?" : item.TeeBookingGroupMember.First().CartNumber;
                            }
                        }
                    }
                    EventAppointment.CartNumber = CartNumber;
                    // StartTime and EndTime are parsed as time-of-day offsets from midnight of
                    // SelectedDate, so "07:30:00" becomes 7:30 AM on that date. TimeSpan.Parse
                    // throws on text it cannot read.
                    EventAppointment.Start = SelectedDate.Date.Add(TimeSpan.Parse(item.StartTime));
                    EventAppointment.End = SelectedDate.Date.Add(TimeSpan.Parse(item.EndTime));
                    EventAppointment.Hole = item.TeeBooking.Count > 0 ? item.TeeBooking.First().Holes.ToString() : string.Empty;
                    EventAppointment.HoleGroup = item.HoleGroup;
                    EventAppointment.Notes = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Notes : string.Empty;
                    EventAppointment.BookingClerkName = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().BookingClerkName : string.Empty;
                    EventAppointment.AppointmentDate = SelectedDate.Date;
                    EventAppointment.MemBerList = item.TeeBookingGroupMember;
                    for (int i = 0; i < item.TeeBookingGroupMember.Count(); i++)
                    {
                        if (PlayerNames != "")
                        {
                            PlayerNames = PlayerNames + " " + item.TeeBookingGroupMember[i].FirstName + " " + item.TeeBookingGroupMember[i].LastName;
                        }
                        else
                        {
                            PlayerNames = item.TeeBookingGroupMember[i].FirstName + " " + item.TeeBookingGroupMember[i].LastName;
                        }
                    }
                    EventAppointment.TeeBookingRepetitionRule = item.TeeBookingRepetitionRule;

                    EventAppointment.IsVirtual = item.IsVirtual;

                    // Splitting a reservation is offered only for groups of two or more members.
                    if (item.TeeBookingGroupMember.Count() > 1)
                    {
                        EventAppointment.IsEnableSplitReserve = true;
                    }
                    else
                    {
                        EventAppointment.IsEnableSplitReserve = false;
                    }

                    // Collects every slot of the day that belongs to the same booking, matching on
                    // the first TeeBooking Id, or on the slot ID when this slot has no booking.
                    // The latest start comes first.
                    var TeeBookings = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.
                        Where(x => item.TeeBooking.Count > 0 ? x.TeeBooking.FirstOrDefault()?.Id == item.TeeBooking[0].Id : x.ID == item.ID).
                        OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();

                    // When the first and last start times are equal (a single slot, or all slots
                    // at one time), the order falls back to descending ID. For example, slots 41
                    // and 42, both at 08:00, put 42 first.
                    if (Convert.ToDateTime(TeeBookings.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(TeeBookings.LastOrDefault().StartTime).TimeOfDay)
                    {
                        TeeBookings = TeeBookings.OrderByDescending(s => s.ID).ToList();
                    }

                    // The turn slot is the first entry of the ordered list. For slots at 07:00 and
                    // 09:10, the 09:10 slot is the turn, and a booking with only one slot never
                    // has a turn.
                    if (TeeBookings.Count() > 1 && TeeBookings.FirstOrDefault().ID == EventAppointment.ID)
                    {
                        EventAppointment.IsTeeTurn = true;
                    }
                    else
                    {
                        EventAppointment.IsTeeTurn = false;
                    }

                    // With several related slots, the turn times come from the first entry and the
                    // normal times from the first slot with a different ID.
                    if (TeeBookings.Count() > 1)
                    {
                        TeeBookingSlot turnTeeBooking = TeeBookings.FirstOrDefault();

                        if (turnTeeBooking.StarterCheckTime != null)
                        {
                            // Times must be exactly "HH:mm:ss" and are shown in 12-hour form, so
                            // "14:05:00" becomes "2:05 PM". ParseExact throws on any other format.
                            DateTime dt_Drt = DateTime.ParseExact(turnTeeBooking.StarterCheckTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            string sTime_Drt = dt_Drt.ToString("h:mm tt");
                            EventAppointment.TurnStarterChecinTime = sTime_Drt;
                            EventAppointment.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            EventAppointment.TurnStarterChecinTime = "-";
                        }

                        // With more than two related slots, only the first non-turn slot supplies
                        // the normal check-in time.
                        var normalsBooking = TeeBookings.FirstOrDefault(x => x.ID != turnTeeBooking.ID);

                        if (normalsBooking.StarterCheckTime != null)
                        {
                            DateTime dt_Nrml = DateTime.ParseExact(normalsBooking.StarterCheckTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            string sTime_Nrml = dt_Nrml.ToString("h:mm tt");
                            EventAppointment.StarterChecinTime = sTime_Nrml;
                            EventAppointment.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            EventAppointment.StarterChecinTime = "-";
                        }

                        // The end time shown is the turn slot's hole group end, not this slot's
                        // own.
                        if (turnTeeBooking.HoleGroupEndTime != null)
                        {
                            DateTime dt_end = DateTime.ParseExact(turnTeeBooking.HoleGroupEndTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            string sTime_end = dt_end.ToString("h:mm tt");
                            EventAppointment.StarterEndTime = sTime_end;
                        }
                        else
                        {
                            EventAppointment.StarterEndTime = "-";
                        }

                        // When both the turn and normal slots are checked in, the double check-in
                        // icon replaces the single one.
                        if (turnTeeBooking.StarterCheckTime != null && normalsBooking.StarterCheckTime != null)
                        {
                            EventAppointment.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                            EventAppointment.StarterCheckedInIconVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // A single-slot booking uses the slot's own check-in and end times. Here a
                        // check-in shows the double icon and leaves the single icon at its
                        // default.
                        if (item.StarterCheckTime == null)
                        {
                            EventAppointment.StarterChecinTime = "-";
                        }
                        else
                        {
                            DateTime dt_Nrml = DateTime.ParseExact(item.StarterCheckTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            string sTime_Nrml = dt_Nrml.ToString("h:mm tt");
                            EventAppointment.StarterChecinTime = sTime_Nrml;
                            EventAppointment.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                        }

                        if (item.HoleGroupEndTime == null)
                        {
                            EventAppointment.StarterEndTime = "-";
                        }
                        else
                        {
                            DateTime dt_end = DateTime.ParseExact(item.HoleGroupEndTime, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            string sTime_end = dt_end.ToString("h:mm tt");
                            EventAppointment.StarterEndTime = sTime_end;
                        }
                    }

                    // Null when the slot has no TeeBooking.
                    EventAppointment.PrimaryReservationId = item.TeeBooking.FirstOrDefault()?.PrimaryReservationId;
                    // Unlike the other helpers, GetSubjectText also receives the slot and the
                    // related-slot list.
                    EventAppointment.Subject = GetSubjectText(EventAppointment, item, TeeBookings);
                    // Gives each appointment the view model's event aggregator.
                    EventAppointment.GetAllEvent = EventAggregator;
                    // These helpers read the appointment's own fields, so they run after every
                    // field above has been set.
                    EventAppointment.ExclamationiconVisibility = GetExclamationiconVisibility(EventAppointment);
                    EventAppointment.ClockiconVisibility = GetClockiconVisibility(EventAppointment);
                    EventAppointment.TwocirclingarrowsVisibility = GetTwoCirclingArrowsnVisibility(EventAppointment);
                    EventAppointment.NoteIconVisibility = GetNoteIconVisibility(EventAppointment);
                    EventAppointment.PaymentStatusVisibility = GetPaymentStatusVisibility(EventAppointment);
                    EventAppointment.CartColor = GetCartColor(EventAppointment);
                    EventAppointment.CartVisibility = GetCartVisibility(EventAppointment);
                    EventAppointment.TeeTurnVisibility = GetTeeTurnVisibility(EventAppointment);
                    EventAppointment.TeeTurnHoles = GetTeeTurnHole(EventAppointment);
                    EventAppointment.PlayersCountAndName = GetPlayersCountandName(EventAppointment);

                    EventAppointment.LotteryRequest = item.LotteryRequest;
                    // Appointments are appended in the order of the input slots.
                    BackTeeBookings.Add(EventAppointment);


                }
            }
        }
    }
}

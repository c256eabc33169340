/*
 * Builds the tee sheet items for the selected date: middle-group booking slots become customAppt
 * appointments, and front blocked slots and a lottery schedule become TeeBlockSlot items. Each
 * builder turns time strings into times on SelectedDate.Date. It reads ApplicationData.Instance
 * settings to choose the front, middle or back schedule resource for each item.
 * CreateAppointmentsMiddle replaces MiddleTeeBookings outright, while the two block builders
 * return new collections to the caller. The Get...Visibility helpers turn slot state into WPF
 * Visibility values, which the builders store on each item for the view to bind to.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using PdfSharp.Drawing;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Views;
using PusherClient;
using RestSharp;
using Telerik.Windows.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Management.Instrumentation;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime;
using System.Security.Policy;
using System.Security.Principal;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.ScheduleView;


namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region [Functions]

      

        /// <summary>
        /// Rebuilds MiddleTeeBookings from scratch, one appointment per slot that has group
        /// members. Before calling, MiddleResourceTypes and SelectedDate must be set, and
        /// ApplicationData.Instance.TeeBookingsOnDateResponse.Record must hold the day's slots,
        /// because the tee-turn lookup below searches that list.
        /// </summary>
        private void CreateAppointmentsMiddle(List<TeeBookingSlot> dataItem)
        {
            MiddleTeeBookings = new List<customAppt>();
            // Read once before the loop, so every appointment in this pass uses the same refund
            // setting.
            var showRefund = ApplicationData.Instance.ShowRefund;

            foreach (var item in dataItem)
            {
                var appointment = new customAppt();

                // A slot with no group members produces no appointment at all, so empty slots
                // never appear in the middle list.
                if (item.TeeBookingGroupMember.Count() > 0)
                {
                    appointment.Subject = "Information";
                    // The first group member acts as the lead player; their name, email and mobile
                    // represent the whole booking.
                    appointment.PlayerName = item.TeeBookingGroupMember.First().FirstName + " " + item.TeeBookingGroupMember.First().LastName;
                    appointment.PlayerEmail = item.TeeBookingGroupMember.First().Email;
                    appointment.PlayerMobile = item.TeeBookingGroupMember.First().MobileNo;
                    appointment.ID = item.ID;


                    // The appointment gets the middle resource only when some middle resource type
                    // holds a resource named after the MiddleImplementation setting; otherwise it
                    // has no resource.
                    var resourceType = MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.MiddleImplementation)).FirstOrDefault();
                    appointment.ClassTypeColor = item.TeeBookingGroupMember.First().ClassTypeColor;
                    if (resourceType != null)
                    {
                        appointment.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                    }

                    // Status and payment fields come from the first booking on the slot, with
                    // empty or default values when the slot has no booking.
                    appointment.Status = item.TeeBooking.Count > 0 ? item.TeeBooking.First().CheckInStatus : string.Empty;
                    appointment.PaymentStatus = item.TeeBooking.Count > 0 ? item.TeeBooking.First().PaymentStatus : string.Empty;
                    // Refund is offered whenever the feature is visible and the payment status is
                    // anything other than "Pending"; a slot with no booking has PaymentStatus "",
                    // so it also counts as refundable.
                    if ((showRefund == Visibility.Visible) && (appointment.PaymentStatus != "Pending"))
                    {
                        appointment.IsRefundable = true;
                    }
                    appointment.NoShow = item.TeeBooking.Count > 0 ? item.TeeBooking.First().NoShow : false;
                    appointment.TeeBookingId = item.TeeBooking.Count > 0 ? item.TeeBooking[0].Id : 0;
                    // "Web" is shown as "Online"; any other source passes through unchanged.
                    appointment.BookingSource = item.TeeBooking.Count > 0 ? (item.TeeBooking[0].BookingSource == "Web" ? "Online" : item.TeeBooking[0].BookingSource) : string.Empty;
                    appointment.OrderId = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().OrderId : null;
                    appointment.Orderdate = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Orderdate : string.Empty;
                    appointment.CreatedDate = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().CreatedAt : (DateTime?)null;

                    // Joins the cart numbers of members with a non-empty cart, in member order.
                    // Example: carts "3", null, "7" give "3,7".
                    var CartNumber = "";
                    for (int i = 0; i < item.TeeBookingGroupMember.Count(); i++)
                    {
                        if (!string.IsNullOrEmpty(item.TeeBookingGroupMember[i].CartNumber))
                        {


                            if (CartNumber == "")
                            {
                                CartNumber = item.TeeBookingGroupMember[i].CartNumber;
                            }
                            else
                            {
                                CartNumber = CartNumber + "," + item.TeeBookingGroupMember[i].CartNumber;
                                appointment.CartNumber = item.TeeBookingGroupMember.First().CartNumber == null ? "?" : item.TeeBookingGroupMember.First().CartNumber;

                            }
                        }
                    }
                    // The joined list is what gets stored; it stays "" when no member has a cart.
                    appointment.CartNumber = CartNumber;
                    // TimeSpan.Parse of "07:30:00" puts the start at 07:30 on SelectedDate. A
                    // string it cannot parse throws FormatException and stops the whole rebuild.
                    appointment.Start = SelectedDate.Date.Add(TimeSpan.Parse(item.StartTime));
                    appointment.End = SelectedDate.Date.Add(TimeSpan.Parse(item.EndTime));
                    appointment.Hole = item.TeeBooking.Count > 0 ? item.TeeBooking.First().Holes.ToString() : string.Empty;
                    appointment.HoleGroup = item.HoleGroup;
                    appointment.Notes = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Notes : string.Empty;
                    appointment.BookingClerkName = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().BookingClerkName : string.Empty;
                    appointment.AppointmentDate = SelectedDate.Date;
                    appointment.MemBerList = item.TeeBookingGroupMember;
                    appointment.TeeBookingRepetitionRule = item.TeeBookingRepetitionRule;
                    appointment.IsVirtual = item.IsVirtual;

                    // A booking can be split only when it has two or more members.
                    if (item.TeeBookingGroupMember.Count() > 1)
                    {
                        appointment.IsEnableSplitReserve = true;
                    }
                    else
                    {
                        appointment.IsEnableSplitReserve = false;
                    }

                    // Collects every slot of the day that belongs to the same booking, matched by
                    // the first booking's Id, or the same slot ID when there is no booking. The
                    // list is sorted latest start first, so a booking that makes the turn onto
                    // another hole group yields several entries with the later one first.
                    List<TeeBookingSlot> _teeTurns = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                     .Where(x => item.TeeBooking.Count > 0 ? x.TeeBooking.FirstOrDefault()?.Id == item.TeeBooking[0].Id : x.ID == item.ID)
                     .OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                    // If the first and last entries start at the same time, ordering by start
                    // cannot tell them apart, so they are ordered by descending ID instead.
                    if (Convert.ToDateTime(_teeTurns.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(_teeTurns.LastOrDefault().StartTime).TimeOfDay)
                    {
                        _teeTurns = _teeTurns.OrderByDescending(s => s.ID).ToList();
                    }
                    // Only the first entry of a multi-slot group is the tee turn. Example: booking
                    // slots ID 10 at 08:00 and ID 11 at 10:15 sort as 11, 10; the appointment for
                    // ID 11 gets IsTeeTurn true and ID 10 gets false.
                    if (_teeTurns.Count() > 1 && _teeTurns.FirstOrDefault().ID == appointment.ID)
                    {
                        appointment.IsTeeTurn = true;
                    }
                    else
                    {
                        appointment.IsTeeTurn = false;
                    }
                    if (_teeTurns.Count() > 1)
                    {
                        // turnTeeBooking is the latest slot of the group; secondTeeBooking is the
                        // next entry with a different ID.
                        var turnTeeBooking = _teeTurns.FirstOrDefault();
                        if (turnTeeBooking.StarterCheckTime != null)
                        {
                            // The time must be exactly 24-hour "HH:mm:ss"; for example "14:05:00"
                            // is shown as "2:05 PM". Any other format throws FormatException.
                            DateTime parsedTime = DateTime.ParseExact(turnTeeBooking.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string amPm = parsedTime.ToString("h:mm tt");
                            appointment.TurnStarterChecinTime = amPm;
                            appointment.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            appointment.TurnStarterChecinTime = "-";
                        }

                        var secondTeeBooking = _teeTurns.FirstOrDefault(x => x.ID != turnTeeBooking.ID);
                        if (secondTeeBooking.StarterCheckTime != null)
                        {
                            DateTime parsedTime = DateTime.ParseExact(secondTeeBooking.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string amPm = parsedTime.ToString("h:mm tt");
                            appointment.StarterChecinTime = amPm;
                            appointment.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            appointment.StarterChecinTime = "-";
                        }

                        // The end time shown comes only from the turn slot's hole group.
                        if (turnTeeBooking.HoleGroupEndTime != null)
                        {
                            DateTime parsedTime = DateTime.ParseExact(turnTeeBooking.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string amPm = parsedTime.ToString("h:mm tt");
                            appointment.StarterEndTime = amPm;
                        }
                        else
                        {
                            appointment.StarterEndTime = "-";
                        }

                        // When both parts of the turn are checked in, the double check-in icon
                        // replaces the single one set above.
                        if (turnTeeBooking.StarterCheckTime != null && secondTeeBooking.StarterCheckTime != null)
                        {
                            appointment.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                            appointment.StarterCheckedInIconVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Single-slot booking: the times come from the slot itself, with "-" when
                        // it is missing. A checked-in single slot sets the double check-in icon
                        // visibility, not the single one.
                        if (item.StarterCheckTime == null)
                        {
                            appointment.StarterChecinTime = "-";
                        }
                        else
                        {
                            DateTime parsedTime = DateTime.ParseExact(item.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string amPm = parsedTime.ToString("h:mm tt");
                            appointment.StarterChecinTime = amPm;
                            appointment.StarterDoubleCheckedInIconVisibility = Visibility.Visible;

                        }

                        if (item.HoleGroupEndTime == null)
                        {
                            appointment.StarterEndTime = "-";
                        }
                        else
                        {
                            DateTime parsedTime = DateTime.ParseExact(item.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            string amPm = parsedTime.ToString("h:mm tt");
                            appointment.StarterEndTime = amPm;
                        }
                    }


                    // Null when the slot has no booking.
                    appointment.PrimaryReservationId = item.TeeBooking.FirstOrDefault()?.PrimaryReservationId;
                    // The subject and icon helpers read the fields assigned above, so these calls
                    // must stay after them. GetSubjectText also receives the tee-turn group.
                    appointment.Subject = GetSubjectText(appointment, item, _teeTurns);
                    appointment.GetAllEvent = EventAggregator;
                    appointment.ExclamationiconVisibility = this.GetExclamationiconVisibility(appointment);
                    appointment.ClockiconVisibility = this.GetClockiconVisibility(appointment);
                    appointment.TwocirclingarrowsVisibility = this.GetTwoCirclingArrowsnVisibility(appointment);
                    appointment.NoteIconVisibility = GetNoteIconVisibility(appointment);
                    appointment.PaymentStatusVisibility = GetPaymentStatusVisibility(appointment);
                    appointment.CartColor = GetCartColor(appointment);
                    appointment.CartVisibility = GetCartVisibility(appointment);
                    appointment.TeeTurnVisibility = GetTeeTurnVisibility(appointment);
                    appointment.TeeTurnHoles = GetTeeTurnHole(appointment);
                    appointment.PlayersCountAndName = GetPlayersCountandName(appointment);
                    appointment.LotteryRequest = item.LotteryRequest;

                    MiddleTeeBookings.Add(appointment);

                }

            }

        }




        /// <summary>
        /// Visible only when the block slot is virtual.
        /// </summary>
        public Visibility GetClockiconVisibility(TeeBlockSlot slot)
        {
            Visibility visibility = Visibility.Collapsed;
            if (slot.IsVirtual)
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }
        /// <summary>
        /// Visible only when a repetition rule is attached to the block slot.
        /// </summary>
        public Visibility GetTwoCirclingArrowsnVisibility(TeeBlockSlot slot)
        {
            Visibility visibility = Visibility.Collapsed;
            if (slot.TeeBlockedSlotRepetitionRule != null)
            {
                visibility = Visibility.Visible;
            }
           
            return visibility;
        }

        /// <summary>
        /// A null slot is Visible. When the slot has no BlockType and type is not a string, type is
        /// unboxed to TeeBlockSlotType and compared with slot.Type. If type is null here the
        /// unboxing throws, and a type of another kind throws InvalidCastException. Otherwise
        /// BlockType is compared with the string, so a typed block against an enum type gives
        /// Collapsed.
        /// </summary>
        public Visibility GetBlockSlotVisibility(TeeBlockSlot slot, object type)
        {
            if (slot == null)
            {
                return Visibility.Visible;
            }

            string typeString = type as string;

            if (slot.BlockType == null && typeString == null)
            {
                if (slot.Type == (TeeBlockSlotType)type)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
            else if (slot.BlockType == typeString)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Turns each front blocked slot into a TeeBlockSlot on SelectedDate and returns a new
        /// collection, which is empty for empty input.
        /// </summary>
        private ObservableCollection<Slot> CreateBlockedSlotsFront(List<TeeBlockedSlot> dataItem)
        {
            var slots = new ObservableCollection<Slot>();
            foreach (var item in dataItem)
            {
                // The TryParse results are ignored: a time that cannot be parsed leaves
                // DateTime.MinValue, whose TimeOfDay is zero, so the slot starts or ends at
                // midnight.
                DateTime.TryParse(item.StartTime, out DateTime startTime1);
                DateTime.TryParse(item.EndTime, out DateTime endTime1);
                TeeBlockSlot slot = new TeeBlockSlot(SelectedDate.Date.Add(startTime1.TimeOfDay), SelectedDate.Date.Add(endTime1.TimeOfDay));
                slot.Id = item.ID;
                slot.HoleGroup = item.HoleGroup;

                slot.Description = item.Description;
                // Slots tied to an event are typed Event; all others are plain blocked slots.
                slot.Type = item.EventId == null ? TeeBlockSlotType.BlockedSlot : TeeBlockSlotType.Event;
                slot.EventId = item.EventId;
                slot.BlockType = item.BlockType;
                slot.TeeBlockedSlotRepetitionRule = item.TeeBlockedSlotRepetitionRule;
                slot.IsVirtual = item.IsVirtual;

                // Blocked slots built here attach only to the front resource, and only when a
                // front resource type lists the FrontImplementation name.
                var frontResource = FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)).FirstOrDefault();
                if (frontResource != null)
                {
                    slot.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }

                // Lottery and no-tee-times blocks are read-only; every other block type, including
                // a null one, stays editable.
                if (slot.BlockType == "LotteryScheduleBlock")
                {
                    slot.IsReadOnly = true;
                }
                else if (slot.BlockType != "NoTeeTimesBlock")
                {
                    slot.IsReadOnly = false;
                }
                else
                {
                    slot.IsReadOnly = true;
                }

                slot.ClockiconVisibility = this.GetClockiconVisibility(slot);
                slot.TwocirclingarrowsVisibility = this.GetTwoCirclingArrowsnVisibility(slot);
                slot.ShowBlockSlotVisibility = ShowBlockSlot;
                // Only the visibility property for the slot's own BlockType is set, and because
                // the names match it is always Visible. Unknown or null block types get none of
                // these properties.
                if (slot.BlockType == "9HolesOnlyBlock")
                {
                    slot.BlockSlotVisibility = GetBlockSlotVisibility(slot, "9HolesOnlyBlock");
                }
                else if (slot.BlockType == "18HolesOnlyBlock")
                {
                    slot.BlockSlotVisibilityFor18 = GetBlockSlotVisibility(slot, "18HolesOnlyBlock");
                }
                else if (slot.BlockType == "NoOnlineBookings")
                {
                    slot.BlockSlotVisibilityForNoOnline = GetBlockSlotVisibility(slot, "NoOnlineBookings");
                }
                else if (slot.BlockType == "InstructionsBlock")
                {
                    slot.BlockSlotVisibilityForInstruction = GetBlockSlotVisibility(slot, "InstructionsBlock");
                }
                else if (slot.BlockType == "NoTeeTimesBlock")
                {
                    slot.BlockSlotVisibilityForNoTeeTimes = GetBlockSlotVisibility(slot, "NoTeeTimesBlock");
                }
                else if (slot.BlockType == "TurnTimesOnlyBlock")
                {
                    slot.BlockSlotVisibilityForTurnTimes = GetBlockSlotVisibility(slot, "TurnTimesOnlyBlock");
                }
                else if (slot.BlockType == "LotteryScheduleBlock")
                {
                    slot.BlockSlotVisibilityForLottery = GetBlockSlotVisibility(slot, "LotteryScheduleBlock");
                }
                slots.Add(slot);
            }

            return slots;
        }
        /// <summary>
        /// Returns null, not an empty collection, when there is no schedule or the selected date is
        /// in the past, so callers must handle null. Otherwise it returns a single lottery block.
        /// </summary>
        private ObservableCollection<Slot> CreateLotteryScheduleBlock(LotterySystemInfo lotterySchedule)
        {
            if (lotterySchedule == null || SelectedDate < DateTime.Now.Date)
                return null;

            var slots = new ObservableCollection<Slot>();
            // Times pass through ToString and TryParse; on failure the block falls back to
            // midnight, as with blocked slots.
            DateTime.TryParse(lotterySchedule.StartTime.ToString(), out DateTime startTime1);
            DateTime.TryParse(lotterySchedule.EndTime.ToString(), out DateTime endTime1);
            TeeBlockSlot slot = new TeeBlockSlot(SelectedDate.Date.Add(startTime1.TimeOfDay), SelectedDate.Date.Add(endTime1.TimeOfDay));
            slot.Id = lotterySchedule.ID;
            slot.Description = lotterySchedule.LotteryName;
            slot.Type = TeeBlockSlotType.LotteryScheduleBlock;

            // The hole group defaults to the front group. When a rotation schedule exists, its
            // first tee name is looked up in TeeSheetResource by key, ignoring case.
            slot.HoleGroup = ApplicationData.Instance.Settings.FrontImplementation;
            if (TeeRotationSchedule != null)
            {
                slot.HoleGroup = ApplicationData.Instance.TeeSheetResource.FirstOrDefault(x => x.Key.ToLower() == TeeRotationSchedule.FirstTee.ToLower()).Value.ToString();
            }

            // The resource is attached according to which implementation setting the hole group
            // equals. If it matches none, or no matching resource type exists, the block has no
            // resource.
            if(slot.HoleGroup == ApplicationData.Instance.Settings.FrontImplementation)
            {
                var frontResource = FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == slot.HoleGroup)).FirstOrDefault();
                if (frontResource != null)
                {
                    slot.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                }
            }
            else if(slot.HoleGroup == ApplicationData.Instance.Settings.MiddleImplementation)
            {
                var middleResource = MiddleResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == slot.HoleGroup)).FirstOrDefault();
                if (middleResource != null)
                {
                    slot.Resources.Add(new Resource(ApplicationData.Instance.Settings.MiddleImplementation, "MiddleCommon"));
                }
            }
            else if(slot.HoleGroup == ApplicationData.Instance.Settings.BackImplementation)
            {
                var backResource = BackResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == slot.HoleGroup)).FirstOrDefault();
                if (backResource != null)
                {
                    slot.Resources.Add(new Resource(ApplicationData.Instance.Settings.BackImplementation , "BackCommon"));
                }
            }

            // The enum type is passed and BlockType is never set here, so the enum branch compares
            // Type with itself and the lottery visibility is Visible.
            slot.BlockSlotVisibilityForLottery = GetBlockSlotVisibility(slot, slot.Type);
            slots.Add(slot);

            return slots;
        }
        #endregion
    }
}

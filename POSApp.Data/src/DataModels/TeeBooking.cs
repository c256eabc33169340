/*
 * Models tee-time reservations. TeeBooking holds a booking's players, slots, group members, totals
 * and cancellation details, TeeBookingSlot holds one slot with its own bookings and members, and
 * TeeBookingDeposit ties a deposit amount to an order and bookings. ResetPrice walks the group
 * members to restore list prices, clear discounts, reset each member's order-line inventory and
 * recompute BookingTotal. TeeTime and TeeTimeForDisplayPurops combine TeeDate with the first
 * slot's start time for display, and TeeBookingSlotEditRequestBody carries the fields for editing
 * one slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSApp.Models;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A deposit tied to an order and a booking, together with the list of bookings it covers.
    /// </summary>
    public class TeeBookingDeposit
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public long OrderId { get; set;}
        public long TeeBookingId { get; set;}
        public decimal Amount { get; set; }

        public List<TeeBooking> TeeBookings { get; set; }

    }
    public class TeeBooking
    {
        public int Id { get; set; }
        public long SpaceAvailed { get; set; }
        public long? OrderId { get; set; }

        public string Orderdate { get; set; }

        public string TeeBookingGroupMemberName { get; set; }
        public int Holes { get; set; }
        public string HoleGroup { get; set; }
        public int Players { get; set; }
        public int? Carts { get; set; }
        public double? CartTotal { get; set; }
        public double? BookingTotal { get; set; }
        public string CheckInStatus { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? AvailableDeposit { get; set; }
        public string PaymentStatus { get; set; }
        public DateTime TeeDate { get; set; }
        public bool NoShow { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? CancelledAt { get; set; }
        public string Cancelled_By { get; set; }
        public CancelledBy CancelledBy { get; set; }
        public string CourseId { get; set; }
        public string Notes { get; set; }
        public string BookingSource { get; set; }
        public string BookingClerkName { get; set; }
        public bool IsVirtual { get; set; }
        public long? TeeBookingRepetitionId { get; set; }
		public long? ReservationResourceId { get; set; }
        public long? PrimaryReservationId { get; set; }
        public long? MemberInfoId { get; set; }
        public long? OrderMasterId { get; set; }
        /// <summary>
        /// The group members whose payment is being taken for this booking.
        /// </summary>
        public List<TeeBookingGroupMember> GolfPaymentGroup { get; set; }

        /// <summary>
        /// Works in three passes over TeeBookingGroupMember. The first sets each member's list
        /// price and unit price back to Price and DiscountAmount to 0. The second has each member's
        /// TeeTimeInventory, where present, reset its own price, and the third sums the total. A
        /// null member list skips every pass and leaves BookingTotal null.
        /// </summary>
        public void ResetPrice()
        {            
            TeeBookingGroupMember?.ForEach(x => {
                x.UnitListPrice = x.Price;
                x.UnitPrice = x.Price;
                x.DiscountAmount = 0.0;
            });
            TeeBookingGroupMember?.ForEach(y =>
            {
                y.TeeTimeInventory?.ResetPrice();
            });           
            // The selector writes UnitListPrice = Price once more and yields Price. Sum skips null
            // prices and returns 0 for an empty list, so members priced 40, 35 and null give a
            // BookingTotal of 75.
            BookingTotal = TeeBookingGroupMember?.Sum(s => s.UnitListPrice = s.Price);
        }






        public List<TeeBookingSlot> TeeBookingSlots { get; set; }
        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }
        public List<PrepaidDeposit> PrepaidDeposits { get; set; }
        public string ReservationResourceName { get; set; }
        public LotteryRequest LotteryRequest { get; set; }
        public bool? IsInLotteryWaitList { get; set; }
        public bool? IsSqueezed { get; set; }
        public int teeBookingId { get; set; }
        /// <summary>
        /// Adds the first slot's StartTime, parsed with TimeSpan.Parse, to TeeDate, and a StartTime
        /// that does not parse throws. Later slots are ignored, and with no slots TeeDate's own
        /// time of day is shown. The month name and AM/PM follow the current culture.
        /// </summary>
        public string TeeTime
        {
            get
            {
                var result = TeeDate;
                if (this.TeeBookingSlots != null && this.TeeBookingSlots.Count > 0)
                {
                    var time = TimeSpan.Parse(this.TeeBookingSlots[0].StartTime);
                    result = result + time;
                }
                return result.ToString("dd MMM yyyy, h:mm tt");
            }
        }
        /// <summary>
        /// Same combination as TeeTime but shows the time only, so a first slot starting at
        /// "07:30:00" shows as 7:30 AM, with the AM/PM designator taken from the current culture.
        /// </summary>
        public string TeeTimeForDisplayPurops
        {
            get
            {
                var result = TeeDate;
                if (this.TeeBookingSlots != null && this.TeeBookingSlots.Count > 0)
                {
                    var time = TimeSpan.Parse(this.TeeBookingSlots[0].StartTime);
                    result = result + time;
                }

                return result.ToString("h:mm tt");
            }
        }

        public string TeeTimeDetailsForDisplayPurops { get;set; }
        public string TeeBookingFrontSlotsDate { get; set; }
        public string TeeBookingBackSlotsDate { get; set; }
    }
    public class CancelledBy
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// One tee-sheet slot. Its times and starter check-in values are strings, and it can list
    /// several bookings and group members.
    /// </summary>
    public class TeeBookingSlot
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string HoleGroup { get; set; }
        public int ID { get; set; }
        public List<TeeBooking> TeeBooking { get; set; }
        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }
        public TeeBookingRepetitionRule TeeBookingRepetitionRule { get; set; }
        public bool IsVirtual { get; set; }
        public long? ReservationResourceId { get; set; }
        public long? ReservationResourceTypeId { get; set; }
        public string StarterCheckTime { get; set; }
        public string StarterCheckInStatus { get; set; }
        public string HoleGroupEndTime { get; set; }
        public string ReservationResource { get; set; }
        public string ReservationResourceType { get; set; }
        public bool? IsInLotteryWaitList { get; set; }

        public LotteryRequest LotteryRequest { get; set; }
    }

    /// <summary>
    /// Carries only what is needed to edit one slot: its times, hole group and virtual flag, plus
    /// an optional booking id and date.
    /// </summary>
    public class TeeBookingSlotEditRequestBody
    {
        public int ID { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string HoleGroup { get; set; }
        public bool IsVirtual { get; set; }
        public long? TeeBookingId { get; set; }
        public DateTime? TeeDate { get; set; }
    }
}

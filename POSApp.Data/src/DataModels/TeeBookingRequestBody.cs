/*
 * Request body for a tee booking with holes, players, carts, totals, slots, group members,
 * confirmation choices and optional lottery details. LotteryRequest describes a lottery entry by
 * course and by an earliest and latest start time.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeBookingRequestBody
    {
        public int Id { get; set; }
        public int Holes { get; set; }
        public int Players { get; set; }
        /// <summary>
        /// Unlike TeeBooking, the carts and both totals here are non-nullable and TeeDate is a
        /// string. Values copied from a TeeBooking therefore need a substitute for nulls and a
        /// formatted date.
        /// </summary>
        public int Carts { get; set; }
        public double CartTotal { get; set; }
        public double BookingTotal { get; set; }

        public string TeeDate { get; set; }
        public string CourseId { get; set; }
        public int? TerminalId { get; set; }
        public bool? IgnoreAvailability { get; set; }

        public string Notes { get; set; }
        public string BookingClerkName { get; set; }
        public bool SendConfirmationEmail { get; set; }
        public bool SendConfirmationText { get; set; }

        public bool CreateMultipleReservations { get; set; }

        public List<TeeBookingSlot> TeeBookingSlots { get; set; }
        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }

        public bool? IsInLotteryWaitList { get; set; }

        public LotteryRequest LotteryRequest { get; set; }
        public long? CurrentPinLockAdminUserId { get; set; }
    }

    public class LotteryRequest
    {
        public long ID{get;set;}
        public string CourseId {get;set;}
        public string EarliestStartTime {get;set;}
        public string LatestStartTime {get;set;}
        public string StartTime {get;set;}
    }
}

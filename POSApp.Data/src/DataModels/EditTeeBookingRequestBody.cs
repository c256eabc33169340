/*
 * Carries a tee booking's state for an edit: date, holes, players, total, clerk, notes, lottery
 * state, and the lists of its slots and group members.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A tee booking sent back whole with all its slots and group members when it is changed.
    /// </summary>
    public class EditTeeBookingRequestBody
    {
        public bool? IsInLotteryWaitList { get; set; }
        public LotteryRequest LotteryRequest { get; set; }
        public long ID { get; set; }
        public string CourseId { get; set; }
        public string TeeDate { get; set; }
        public int Holes { get; set; }
        public int Players { get; set; }
        public double BookingTotal { get; set; }
        public string Notes { get; set; }
        public string BookingClerkName { get; set; }
        public bool IsVirtual { get; set; }
        public bool SendConfirmationText { get; set; }
        /// <summary>
        /// IgnoreAvailability, IsInLotteryWaitList and TerminalId can be left null, unlike the
        /// plain bool and int fields, which always hold a value.
        /// </summary>
        public bool? IgnoreAvailability { get; set; }
        public int? TerminalId { get; set; }
        public List<TeeBookingSlot> TeeBookingSlots { get; set; }
        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }
    }
}

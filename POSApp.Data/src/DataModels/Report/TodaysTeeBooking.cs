using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// A tee booking of today: its group, slots and counts. TeeDate is text that DateTime.Parse
    /// reads.
    /// </summary>
    public class TodaysTeeBooking
    {
        public string TeeDate { get; set; }
        public int Players { get; set; }
        public int Holes { get; set; }
        public int Carts { get; set; }
        public List<TeeBookingSlot> TeeBookingSlots { get; set; }
        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }
    }
}

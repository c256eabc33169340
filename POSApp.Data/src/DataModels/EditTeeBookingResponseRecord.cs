/*
 * Groups booking counts by status with one tee booking, its slots and its order; each count is
 * nullable, so an absent count stays null rather than zero.
 */
using System.Collections.Generic;


namespace POSApp.Data.DataModels
{
    public class EditTeeBookingResponseRecord
    {
        public long? AllTeeBookings { get; set; }

        public long? AllReservedTeeBookings { get; set; }

        public long? AllCancelledTeeBookings { get; set; }

        public long? AllCheckedInTeeBookings { get; set; }

        public TeeBooking TeeBooking { get; set; }

        public List<TeeBookingSlot> TeeBookingSlots { get; set; }

        public CustomerOrder Order { get; set; } 
    }
}

/*
 * Response to checking in several tee bookings at once, returning the bookings together with a
 * customer order.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeBookingMultipleCheckinResponse: BaseResponseBody
    {
        public TeeBookingsRecords Record { get; set; }
    }
    public class TeeBookingsRecords
    {
        public List<TeeBooking> TeeBookings { get; set; }
        public CustomerOrder Order { get; set; }
    }
}

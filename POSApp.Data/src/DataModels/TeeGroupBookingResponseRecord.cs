/*
 * Record content: a group tee booking together with its slots as a separate list.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingResponseRecord
    {
        public TeeGroupBooking TeeGroupBooking { get; set; }

        public List<TeeGroupBookingSlot> TeeGroupBookingSlots { get; set; }
    }
}

/*
 * One tee-time window of a group booking: start and end as strings, a hole group, the parent id
 * and optional parent object, and the pricing options and check-ins tied to that window.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingSlot
    {
        public long ID { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string HoleGroup { get; set; }

        public long TeeGroupBookingId { get; set; }

        public TeeGroupBooking TeeGroupBooking { get; set; }

        public List<TeeGroupBookingPricingOption> TeeGroupBookingPricingOptions { get; set; }

        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins { get; set; }
    }
}

/*
 * Server reply whose Record holds a list named VenueCenter, with one entry per booked venue.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class VenueCenterResponseBody : BaseResponseBody
    {
        public VenueCenterRecord Record { get; set; }
    }

    public class VenueCenterRecord
    {
        public List<VenueCenter> VenueCenter { get; set; }
    }
}

/*
 * Wraps the list of EventVenue items in EventVenues.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueRecord
    {
        public List<EventVenue> EventVenues { get; set; }
    }
}

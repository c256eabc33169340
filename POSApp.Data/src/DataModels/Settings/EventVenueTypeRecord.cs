/*
 * Wraps the list of EventVenueType items in EventVenueTypes.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueTypeRecord
    {
        public List<EventVenueType> EventVenueTypes { get; set; }
    }
}

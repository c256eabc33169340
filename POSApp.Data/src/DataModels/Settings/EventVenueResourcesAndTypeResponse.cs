/*
 * Nests venue data two levels deep: the response's Record holds a list of
 * EventVenueResourcesAndTypes, each of which holds its own venues.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueResourcesAndTypeResponse : BaseResponseBody
    {
        public EventVenueResourcesAndTypeRecord Record { get; set; }
    }

    public class EventVenueResourcesAndTypeRecord
    {
        public List<EventVenueResourcesAndTypes> EventVenueResourceTypes { get; set; }
    }
}

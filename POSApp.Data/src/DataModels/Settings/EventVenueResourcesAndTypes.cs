/*
 * Groups the EventVenue resources under one venue type's id and title.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueResourcesAndTypes
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public List<EventVenue> EventVenueResources { get; set; }
    }
}

/*
 * One timeline of rack data, identified by id, with the package venues on it.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class RackLorRackRTimeline
    {
        public long TimelineId { get; set; }
        public List<PackageVenue> PackageVenues { get; set; }
    }
}

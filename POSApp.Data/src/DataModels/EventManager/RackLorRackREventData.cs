/*
 * The event part of rack data: the list of its timelines.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class RackLorRackREventData
    {
        public List<RackLorRackRTimeline> Timelines { get; set; }
    }
}

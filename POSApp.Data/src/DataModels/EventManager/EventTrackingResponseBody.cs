/*
 * Server reply whose Record lists the terminal locations an event tracks sales for, each one an
 * EventTrackingTerminalLocation.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTrackingResponseBody : BaseResponseBody
    {
        public EventTrackingData Record { get; set; }
    }

    public class EventTrackingData
    {
        public List<EventTrackingTerminalLocation> EventTrackingTerminalLocations { get; set; }
    }
}

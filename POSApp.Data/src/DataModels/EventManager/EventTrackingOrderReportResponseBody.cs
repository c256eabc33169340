using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Event tracking report: each event with the orders tracked on it.
    /// </summary>
    public class EventTrackingOrderReportResponseBody : BaseResponseBody
    {
        public EventTrackingOrderReportRecord Record { get; set; }
    }

    public class EventTrackingOrderReportRecord
    {
        public List<EventTrackingOrderReportEvent> EventsData { get; set; }
    }

    public class EventTrackingOrderReportEvent
    {
        public string FenvoriaEventType { get; set; }
        public string Title { get; set; }
        public List<EventTrackingOrderData> OrdersData { get; set; }
    }
}

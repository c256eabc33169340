using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTrackingOrderResponseBody : BaseResponseBody
    {
        public List<EventTrackingOrderData> Record { get; set; }
        /// <summary>
        /// Sum of the tracked orders as text; empty when there is none.
        /// </summary>
        public string Totals { get; set; }
    }
}

/*
 * Response whose Record carries either a collection of timeline venue links or a single one;
 * Status is a bool here, and the class does not derive from BaseResponseBody.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.EventManager
{
   public class EventTimeLineVenueScheduleResponseBody
    {
        public EventTimeLineVenueScheduleRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }

        public EventTimeLineVenueScheduleResponseBody()
        {

        }
    }

    public class EventTimeLineVenueScheduleRecord
    {
        /// <summary>
        /// Public field; Json.NET fills it just like a property.
        /// </summary>
        public ObservableCollection<EventTimeLineVenueSchedule> EventTimeLineVenueSchedules;

        public EventTimeLineVenueSchedule EventTimeLineVenueScheduleData { get; set; }
    }
}

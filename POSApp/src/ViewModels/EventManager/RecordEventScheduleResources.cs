/*
 * Response shapes for booking calls: Data holds loaded rows, EventScheduleResource the saved row.
 */
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.EventManager
{
    public class EventScheduleResourcesResponseBody : BaseResponseBody
    {
        public RecordEventScheduleResources Record { get; set; }
    }

    public class RecordEventScheduleResources
    {
        public ObservableCollection<EventScheduleResources> Data { get; set; }
        public EventScheduleResources EventScheduleResource { get; set; }
    }
}

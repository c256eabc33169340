using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A schedule of an event on the tee sheet: the hole group and times it blocks on a date.
    /// </summary>
    public class EventSchedule
    {
        public long ID { get; set; }
        public long? EventId { get; set; }
        public long? EventScheduleId { get; set; }
        public DateTime Date { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string HoleGroup { get; set; }
        public string Description { get; set; }
        public string FenvoriaEventType { get; set; }
    }
}
